/*
 * Holds one chat exchange and a display view of it. MessageRecord keeps ask, answer, role, image
 * URLs and a string dictionary of extra info, and its constructors copy that dictionary entry by
 * entry. MessageRecords4Show wraps a copy of a record and turns ask and answer into HTML-escaped,
 * line-limited text with <br> breaks, plus Prompt, Completion and Total read from info.
 */
namespace BlazorSystem.Shared
{
    public class MessageRecord
    {
        public string PostImageUrl { get; set; } = "";
        public string DownloadImageUrl { get; set;} = "";
        public string Role { get; set; } = "";
        /// <summary>
        /// infos must not be null, since iterating it throws.
        /// </summary>
        public MessageRecord(string guid, string ask, string answer,  Dictionary<string, string> infos)
        {
            GUID = guid;
            Ask = ask;
            Answer = answer;
            if(info == null) info = new Dictionary<string, string>();
            foreach (KeyValuePair<string,string> kvp in infos)
            {
                info.Add(kvp.Key, kvp.Value);
            }

        }

        public MessageRecord()
        {
            GUID = "";
            Ask = "";
            Answer = "";
            if (info == null) info = new Dictionary<string, string>();
        }
        public string GUID { get; set; }
        public string Ask { get; set; }
        public string Answer { get; set; }
        public bool IsImage { get; set; } = false;
        public Dictionary<string,string>info { get; set; }

        /// <summary>
        /// Copies into a new info dictionary, so later changes to either record's info do not reach
        /// the other.
        /// </summary>
        public MessageRecord(MessageRecord from)
        {
            GUID = from.GUID;
            Ask = from.Ask;
            Answer = from.Answer;
            PostImageUrl = from.PostImageUrl;
            DownloadImageUrl = from.DownloadImageUrl;
            Role = from.Role;
            IsImage = from.IsImage;
            if (info == null) info = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in from.info)
            {
                info.Add(kvp.Key, kvp.Value);
            }

        }
    }

    public class MessageRecords4Show
    {
        /// <summary>
        /// Works on a copy, so editing record through this view leaves the caller's record alone.
        /// </summary>
        public MessageRecords4Show(MessageRecord r)
        {
            record = new MessageRecord(r);
        }

        public MessageRecord record { get; private set; }

        public string Ask
        {
            get
            {
                string str = record.Ask;
                // Only '\n' counts as a break here. Text of more than three lines is cut to its
                // first five, or six once an empty line is met among them.
                string[] ls = str.Split('\n');
                if (ls.Length > 3)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    for (int lineLimit = 5, i = 0; i < lineLimit && i < ls.Length; i++)
                    {
                        if (string.IsNullOrEmpty(ls[i]))
                        {
                            // Example: "a\n\nb\nc\nd\ne\nf" meets the empty second line, raises
                            // the limit to 6 and keeps a, "", b, c, d and e, each followed by
                            // "\n".
                            lineLimit = 6;
                        }
                        sb.Append(ls[i] + "\n");
                    }
                    str = sb.ToString();
                }

                // '&' is escaped first so the entities added next are not escaped twice. Then
                // "\r\n" becomes "\n\n" and collapses to one <br>; the collapse is a single pass,
                // so three newlines give two <br>.
                str = str.Replace("&", "&amp;")
                   .Replace("<", "&lt;")
                   .Replace(">", "&gt;")
                   .Replace("\"", "&quot;")
                   .Replace("'", "&#39;")
                   .Replace("\r", "\n")
                   .Replace("\n\n", "\n")
                   .Replace("\n", "<br>");
                return str;
            }
        }
        public string Answer
        {
            get
            {
                // Same cut and escaping as Ask.
                string str = record.Answer;
                string[] ls = str.Split('\n');
                if (ls.Length > 3)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    for (int lineLimit = 5, i = 0; i < lineLimit && i < ls.Length; i++)
                    {
                        if (string.IsNullOrEmpty(ls[i]))
                        {
                            lineLimit = 6;
                        }
                        sb.Append(ls[i] + "\n");
                    }
                    str = sb.ToString();
                }

                str = str.Replace("&", "&amp;")
                   .Replace("<", "&lt;")
                   .Replace(">", "&gt;")
                   .Replace("\"", "&quot;")
                   .Replace("'", "&#39;")
                   .Replace("\r","\n")
                   .Replace("\n\n", "\n")
                   .Replace("\n","<br>");
                return str;
            }
        }

        public string Prompt
        {
            get
            {
                // A missing key yields "" instead of throwing.
                if (!record.info.ContainsKey("Prompt")) return "";

                return record.info["Prompt"];
            }
        }
        public string Completion
        {
            get
            {
                if (!record.info.ContainsKey("Completion")) return "";

                return record.info["Completion"];
            }
        }
        public string Total
        {
            get
            {
                if (!record.info.ContainsKey("Total")) return "";

                return record.info["Total"];
            }
        }
        public string GUID { get { return record.GUID; } }
        public string Role { get { return record.Role; } }
        public int RowNo { get; set; } = 0;
    }

    public class WeatherForecast
    {
        public DateTime Date { get; set; }

        public int TemperatureC { get; set; }

        public string? Summary { get; set; }

        /// <summary>
        /// Example: 20 °C gives 20 / 0.5556 ≈ 35.997, truncated to 35, so 67.
        /// </summary>
        public int TemperatureF => 32 + (int)(TemperatureC / 0.5556);
    }
}
