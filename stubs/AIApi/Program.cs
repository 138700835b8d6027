// Stand-in for the outside AI API, which cannot be had here: a small HTTP program on 127.0.0.1
// answering the OpenAI-style calls the server's supplier makes. Each answer is computed from the
// request: the last user message "translated" by marking it with the target language that the
// system message names (目标语言：…), a batch of missions answered with each mission's id and its
// marked text, token counts taken from the lengths; an image call answers a link made from its
// prompt. It is not the real service and makes no claim to translate.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AIApi
{
    public static class Program
    {
        /// <summary>
        /// mono AIApi.exe [--urls http://127.0.0.1:5101/] [--key KEY]
        /// </summary>
        public static void Main(string[] args)
        {
            var urls = "http://127.0.0.1:5101/";
            string key = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--urls") urls = args[i + 1];
                if (args[i] == "--key") key = args[i + 1];
            }
            Start(urls, key);
            Console.WriteLine("AI API stand-in listening on " + urls);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on the prefix (e.g. http://127.0.0.1:5101/) until the listener is stopped; a
        /// non-empty key must come as the bearer token.
        /// </summary>
        public static HttpListener Start(string prefix, string key)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Answer(context, key));
                    }
                    catch (HttpListenerException) { }
                    catch (ObjectDisposedException) { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, string key)
        {
            var status = 200;
            JObject answer;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var path = context.Request.Url.AbsolutePath;
                if (!string.IsNullOrEmpty(key) && context.Request.Headers["Authorization"] != "Bearer " + key)
                {
                    status = 401;
                    answer = Error("invalid api key");
                }
                else if (context.Request.HttpMethod == "POST" && path.EndsWith("/chat/completions"))
                    answer = Chat(JObject.Parse(body));
                else if (context.Request.HttpMethod == "POST" && path.EndsWith("/images/generations"))
                    answer = Image(JObject.Parse(body), context.Request.Url);
                else
                {
                    status = 404;
                    answer = Error("no such call: " + path);
                }
            }
            catch (Exception e)
            {
                status = 400;
                answer = Error(e.Message);
            }
            var bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static JObject Error(string message) => new JObject { ["error"] = new JObject { ["message"] = message } };

        private static JObject Chat(JObject request)
        {
            var messages = (JArray)request["messages"];
            var system = string.Join("\n", messages.Where(m => (string)m["role"] == "system").Select(m => (string)m["content"]));
            var language = system.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("目标语言："))?.Substring("目标语言：".Length) ?? "";
            var text = (string)messages.Last(m => (string)m["role"] == "user")["content"];
            string content;
            try
            {
                var missions = JArray.Parse(text);
                content = new JArray(missions.Select(m => new JObject { ["任务ID"] = m["任务ID"], ["翻译结果"] = Mark(language, (string)m["待翻译文本"]) })).ToString(Formatting.None);
            }
            catch (JsonReaderException)
            {
                content = Mark(language, text);
            }
            var prompt = messages.Sum(m => ((string)m["content"] ?? "").Length);
            return new JObject
            {
                ["id"] = "chat-" + Guid.NewGuid().ToString("N"),
                ["object"] = "chat.completion",
                ["model"] = request["model"],
                ["choices"] = new JArray(new JObject
                {
                    ["index"] = 0,
                    ["message"] = new JObject { ["role"] = "assistant", ["content"] = content },
                    ["finish_reason"] = "stop",
                }),
                ["usage"] = new JObject { ["prompt_tokens"] = prompt, ["completion_tokens"] = content.Length, ["total_tokens"] = prompt + content.Length },
            };
        }

        private static string Mark(string language, string text) => $"[{language}] {text}";

        private static JObject Image(JObject request, Uri url)
        {
            string hash;
            using (var md5 = MD5.Create())
                hash = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes((string)request["prompt"] ?? "")).Select(b => b.ToString("x2")));
            return new JObject
            {
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["data"] = new JArray(new JObject { ["url"] = $"{url.Scheme}://{url.Authority}/images/{hash}.png" }),
            };
        }
    }
}
