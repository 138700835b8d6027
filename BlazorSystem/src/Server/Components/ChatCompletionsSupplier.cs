/*
 * Ask and Draw each run on the thread pool, turn the user's settings into chat info, build a JSON
 * body and post it through Call. They then map the JSON answer onto an AskResult. Any exception on
 * that path becomes an AskResult whose text is the exception message and whose success flag is
 * false, so callers get a result rather than an exception. That covers a failed status, a body
 * that is not JSON and a missing field. Call opens its own HttpClient for each request and
 * disposes it when the request ends.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using BlazorSystem.Shared.Communication;
using Newtonsoft.Json.Linq;

namespace BlazorSystem.Server.Components
{
    /// <summary>
    /// Supplier for an OpenAI-style API: chat completions and image generations at the service's
    /// accessaddress, with its key as the bearer token. The model comes from the user's settings
    /// ("model", else the first of the list), Think (0-100) is the temperature in percent and Limit
    /// the most tokens of the answer; the token usage goes back into OtherInfo.
    /// </summary>
    public class ChatCompletionsSupplier : AIServiceSupplier
    {
        public override string AIServicesSupplierName => "ChatCompletions";

        /// <summary>
        /// Posts the body as UTF-8 JSON to the access address joined with the path, authorised with
        /// Key as the bearer token, and returns the parsed reply. On a non-success status it throws
        /// with the body's error.message, or with the status reason phrase when the body has none.
        /// </summary>
        private async Task<JObject> Call(string path, JObject body)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Key);
                var content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(AccessAddress.TrimEnd('/') + "/" + path, content);
                // The body is parsed before the status is checked so that the error message can be
                // read from a failed reply; a reply that is not JSON makes Parse throw before the
                // status is looked at.
                var answer = JObject.Parse(await response.Content.ReadAsStringAsync());
                if (!response.IsSuccessStatusCode)
                    throw new Exception((string)answer["error"]?["message"] ?? response.ReasonPhrase);
                return answer;
            }
        }

        /// <summary>
        /// A null or empty model falls back to GetFirstModel; any other value is sent unchanged.
        /// </summary>
        private string Model(string model) => string.IsNullOrEmpty(model) ? GetFirstModel() : model;

        public override Task<AskResult> Ask(string UserName, Dictionary<string, string> UserSettings, List<string> data)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var chatInfo = UserSettings.ToChatInfo();
                    // Each fetched message keeps its own role and its text goes into "content", in
                    // the order FetchChatMessage returns them.
                    var messages = new JArray(data.FetchChatMessage().Select(p => new JObject { ["role"] = p.Role, ["content"] = p.Prompt }));
                    // Think is scaled to a fraction: a Think of 70 gives 70 / 100.0 = 0.7, and 0
                    // gives 0.0.
                    var answer = await Call("chat/completions", new JObject
                    {
                        ["model"] = Model(chatInfo.model),
                        ["messages"] = messages,
                        ["temperature"] = chatInfo.Think / 100.0,
                        ["max_tokens"] = chatInfo.Limit,
                    });
                    // Only the first choice is read; an empty choices array throws, and the call
                    // is then reported as failed.
                    var result = new AskResult((string)answer["choices"][0]["message"]["content"], true, new Dictionary<string, string>());
                    // The usage block is read by an explicit cast, so a reply that lacks it or any
                    // of its three counts throws. The call is then returned as failed even though
                    // the answer text was received.
                    result.Prompt = (int)answer["usage"]["prompt_tokens"];
                    result.Completion = (int)answer["usage"]["completion_tokens"];
                    result.Total = (int)answer["usage"]["total_tokens"];
                    return result;
                }
                catch (Exception ex)
                {
                    return new AskResult(ex.Message, false, new Dictionary<string, string>());
                }
            });
        }

        /// <summary>
        /// Sends every fetched prompt as one text and asks for a single image (n = 1). The result
        /// carries the prompt that was sent as its text and the first returned URL as ImageUrl; no
        /// token counts are set.
        /// </summary>
        public override Task<AskResult> Draw(string UserName, Dictionary<string, string> UserSettings, List<string> data)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var chatInfo = UserSettings.ToChatInfo();
                    // Prompts are joined by newlines: "a cat" and "in the snow" become "a cat\nin
                    // the snow".
                    var prompt = string.Join("\n", data.FetchChatMessage(true).Select(p => p.Prompt));
                    var answer = await Call("images/generations", new JObject { ["model"] = Model(chatInfo.model), ["prompt"] = prompt, ["n"] = 1 });
                    var result = new AskResult(prompt, true, new Dictionary<string, string>());
                    result.ImageUrl = (string)answer["data"][0]["url"];
                    return result;
                }
                catch (Exception ex)
                {
                    return new AskResult(ex.Message, false, new Dictionary<string, string>());
                }
            });
        }
    }
}
