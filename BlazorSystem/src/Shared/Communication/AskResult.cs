using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Communication
{
    /// <summary>
    /// Result of one AI call. The token counts and the image link are stored as strings in
    /// OtherInfo, so they travel through JSON inside that dictionary and not as fields of their
    /// own.
    /// </summary>
    public class AskResult
    {
        public Dictionary<string, string> OtherInfo { get; private set; } = new Dictionary<string, string>();
        public AskResult() { }
        /// <summary>
        /// Uses the caller's dictionary itself, so later changes on either side affect both.
        /// </summary>
        public AskResult(string message, bool success, Dictionary<string, string> otherInfo)
        {
            Message = message;
            Success = success;
            OtherInfo = otherInfo;
        }

        public decimal PriceRate { get; set; }

        public string Message { get; set; }
        public bool Success { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public int Prompt
        {
            get
            {
                if (!OtherInfo.ContainsKey("Prompt"))
                    return 0;
                else return OtherInfo["Prompt"].ToInt();
            }
            set
            {
                if (OtherInfo.ContainsKey("Prompt"))
                    OtherInfo["Prompt"] = value.ToString();
                else OtherInfo.Add("Prompt", value.ToString());
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public int Completion
        {
            get
            {
                if (!OtherInfo.ContainsKey("Completion"))
                    return 0;
                else return OtherInfo["Completion"].ToInt();
            }
            set
            {
                if (OtherInfo.ContainsKey("Completion"))
                    OtherInfo["Completion"] = value.ToString();
                else OtherInfo.Add("Completion", value.ToString());
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public int Total
        {
            get
            {
                if (!OtherInfo.ContainsKey("Total"))
                    return 0;
                else return OtherInfo["Total"].ToInt();
            }
            set
            {
                if (OtherInfo.ContainsKey("Total"))
                    OtherInfo["Total"] = value.ToString();
                else OtherInfo.Add("Total", value.ToString());
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public string ImageUrl
        {
            get
            {
                if (!OtherInfo.ContainsKey("ImageUrl"))
                    return "";
                else return OtherInfo["ImageUrl"];
            }
            set
            {
                if (OtherInfo.ContainsKey("ImageUrl"))
                    OtherInfo["ImageUrl"] = value;
                else OtherInfo.Add("ImageUrl", value);
            }
        }
    }

    /// <summary>
    /// Result whose Message also holds JSON that is parsed into Data.
    /// </summary>
    public class AskResult<T> : AskResult where T : class
    {
        public AskResult() { }
        public AskResult(AskResult ask) : base(ask.Message, ask.Success, ask.OtherInfo)
        {
            Fill(ask.Message);
            this.Success = ask.Success;
        }
        public AskResult(string message, bool success, Dictionary<string, string> otherInfo) : base(message, success, otherInfo)
        {
            Fill(message);
        }

        /// <summary>
        /// Strips a surrounding ``` fence, or ```json fence, before parsing. For example,
        /// "```json{...}```" becomes "{...}" (7 characters cut at the start, 3 at the end). If
        /// parsing fails, Data is left as it was.
        /// </summary>
        public void Fill(string message)
        {
            try
            {
                string Jsonstr = message;
                if (message.StartsWith("```") && message.EndsWith("```"))
                {
                    if (message.StartsWith("```json"))
                        Jsonstr = message.Substring(7, message.Length - 10);
                    else
                        Jsonstr = message.Substring(3, message.Length - 6);
                }
                this.Data = JsonConvert.DeserializeObject<T>(Jsonstr);
            }
            catch (Exception)
            {
            }
        }

        public T? Data { get; set; }
    }
}
