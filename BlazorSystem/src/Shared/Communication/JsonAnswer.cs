using System;
using System.Collections.Generic;
using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Communication
{
    /// <summary>
    /// The defaults are 1024×768.
    /// </summary>
    public class ScreenSize
    {
        public ScreenSize()
        {
            //默认4:3
            this.width = 1024;
            this.height = 768;
        }
        /// <summary>
        /// 缓冲宽度
        /// </summary>
        public int width { get; set; }

        /// <summary>
        /// 缓冲高度
        /// </summary>
        public int height { get; set; }
    }

    /// <summary>
    /// Reply envelope whose message can be escaped so that JSON punctuation survives being
    /// embedded.
    /// </summary>
    public class JsonAnswer
    {
        /// <summary>
        /// This guards against double encoding or decoding; each of EncodeMessage and DecodeMessage
        /// only works when the state is the opposite one. It travels with the answer, so the
        /// receiver can decode it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        bool Encoded = false;
        public JsonAnswer(string state, string message, string data, bool EncodeMessage = false)
        {
            this.state = state;
            this.message = message;
            this.data = data;
            if (EncodeMessage) this.EncodeMessage();
        }
        public string state { get; set; }
        public string message { get; set; }
        public string data { get; set; }
        /// <summary>
        /// This fixed suffix makes the placeholders unlikely to clash with real text; both sides
        /// must use the same value.
        /// </summary>
        string tag { get { return "20240307-0645"; } }

        /// <summary>
        /// A null message throws inside, and that exception is swallowed, yet the message is still
        /// marked as encoded.
        /// </summary>
        public void EncodeMessage()
        {
            if (!Encoded)
            {
                try
                {
                    message = message.Replace(":", $"<冒号{tag}>");
                    message = message.Replace("\"", $"<引号{tag}>");
                    message = message.Replace("{", $"<正花括号{tag}>");
                    message = message.Replace("}", $"<反花括号{tag}>");
                    message = message.Replace("[", $"<正方括号{tag}>");
                    message = message.Replace("]", $"<反方括号{tag}>");
                }
                catch (Exception)
                {
                }
                Encoded = true;
            }
        }
        public void DecodeMessage()
        {
            if (Encoded)
            {
                try
                {
                    message = message.Replace($"<冒号{tag}>", ":");
                    message = message.Replace($"<引号{tag}>", "\"");
                    message = message.Replace($"<正花括号{tag}>", "{");
                    message = message.Replace($"<反花括号{tag}>", "}");
                    message = message.Replace($"<正方括号{tag}>", "[");
                    message = message.Replace($"<反方括号{tag}>", "]");
                }
                catch (Exception)
                {
                }
                Encoded = false;
            }
        }
    }

    public class JsonAsk
    {
        public JsonAsk(Dictionary<string, string> parameters, string message, string data)
        {
            this.message = message;
            this.parameters = parameters;
            this.data = data;
        }
        /// <summary>
        /// 公共数据
        /// </summary>
        public Dictionary<string, string> parameters { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string message { get; set; }
        /// <summary>
        ///      仅在消息word模式下，
        ///      消息base64 的具体数据
        /// </summary>
        public string data { get; set; }
    }
    /// <summary>
    /// Typed reply envelope with a numeric state.
    /// </summary>
    public class JsonAnswer<T>
    {
        public JsonAnswer(int state, string message, T data)
        {
            this.state = state;
            this.message = message;
            this.data = data;
        }
        public int state { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
