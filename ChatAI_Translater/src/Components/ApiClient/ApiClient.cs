/*
 * Sends translation and service-list requests to an AI backend over HTTP and unwraps its JSON
 * replies. The two translate methods serialize a request object with Newtonsoft.Json and POST it,
 * while GetServiceModelsAsync issues a GET. All three attach the bearer token and the URL-encoded
 * user and station headers, taken from the fields set in the constructor. Each then checks the
 * HTTP status, deserializes a JsonAnswer envelope and returns its data only when state is 0. No
 * call depends on another, and any failure reaches the caller as an Exception whose message has a
 * Chinese prefix.
 */
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.DTO;
using BlazorSystem.Shared.DTO.Translate;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Text;
using System.Web;

namespace ChatAI_Translater.Components.ApiClient
{
    /// <summary>
    /// Each call builds its own HttpClient carrying the bearer token and the Y- identity headers.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// The four fields are set once in the constructor and only read afterwards, so every call
        /// on one instance sends the same identity.
        /// </summary>
        private readonly string _baseUrl;
        private readonly string _bearerToken;
        private readonly string _username;
        private readonly string _station;

        /// <summary>
        /// A null baseUrl throws NullReferenceException here from TrimEnd. The token, username and
        /// station are stored unchecked and are first used when each call sets its headers.
        /// </summary>
        public ApiClient(string baseUrl, string bearerToken, string username, string station)
        {
            // Request paths start with '/', so they resolve from the host root. Any path segment
            // in baseUrl is not kept.
            _baseUrl = baseUrl.TrimEnd('/');
            _bearerToken = bearerToken;
            _username = username;
            _station = station;
        }

        /// <summary>
        /// 请求翻译对话模式
        /// </summary>
        /// <param name="Message">待翻译消息</param>
        /// <param name="TargetLanguage">要翻译到的语言</param>
        /// <param name="Background">背景资料</param>
        /// <returns>AI回复的数据包</returns>
        /// <exception cref="Exception">捕获的异常</exception>
        public async Task<AskResult> TranslateDialogAsync(string Message, string TargetLanguage, string Background, string ServiceName, string Model)
        {
            // Everything inside, including serialization and parsing _baseUrl into a Uri, runs
            // under the two catch blocks below, so any failure reaches the caller as a plain
            // Exception.
            try
            {
                // 创建请求数据
                var translateRequest = new DialogTranslateRequest
                {
                    Background = Background,
                    Message = Message,
                    TargetLanguage = TargetLanguage
                };

                // 序列化请求数据
                string jsonContent = JsonConvert.SerializeObject(translateRequest);

                // The headers are set on DefaultRequestHeaders of this client alone, so they apply
                // only to the one request it sends before disposal.
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(_baseUrl);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _bearerToken);
                    // Header values are URL-encoded so non-ASCII names can be sent. Spaces become
                    // '+', and the server has to decode them.
                    client.DefaultRequestHeaders.Add("Y-Username", HttpUtility.UrlEncode(_username));
                    client.DefaultRequestHeaders.Add("Y-Station", HttpUtility.UrlEncode(_station));
                    // ServiceName and Model are passed in per call, so one ApiClient can target
                    // different services and models. GetServiceModelsAsync sends neither header.
                    client.DefaultRequestHeaders.Add("Y-ServiceName", HttpUtility.UrlEncode(ServiceName));
                    client.DefaultRequestHeaders.Add("Y-Model", HttpUtility.UrlEncode(Model));

                    // The body is the serialized DialogTranslateRequest with Background, Message
                    // and TargetLanguage, sent as UTF-8 JSON.
                    var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync("/AI/v2/TranslateDialog", content);
                    // A non-2xx status throws HttpRequestException, which is rewrapped below.
                    response.EnsureSuccessStatusCode();

                    // The body is read as text first. If it is not valid JSON for the envelope,
                    // DeserializeObject throws and the general catch wraps that error.
                    string responseString = await response.Content.ReadAsStringAsync();
                    // JsonAnswer wraps the payload with a state code and a message, and only its
                    // data part leaves this method.
                    var answer = JsonConvert.DeserializeObject<JsonAnswer<AskResult>>(responseString);

                    // Only state 0 counts as success. A null or empty body also fails.
                    if (answer == null || answer.state != 0)
                    {
                        throw new Exception($"API 调用失败: {answer?.message ?? "返回结果为空"}");
                    }

                    // data is returned without a null check, so a state-0 answer with no data
                    // gives the caller null.
                    return answer.data;
                }
            }
            catch (HttpRequestException ex)
            {
                // Only the message is kept; the inner exception and its stack trace are dropped.
                throw new Exception($"HTTP 请求失败: {ex.Message}");
            }
            catch (Exception ex)
            {
                // This also catches the exception thrown above. Its text becomes "请求发生异常: API
                // 调用失败: …".
                throw new Exception($"请求发生异常: {ex.Message}");
            }
        }

        /// <summary>
        /// AI数据库模式翻译（专门用于翻译数据库）
        /// </summary>
        /// <param name="requestMissions">翻译任务</param>
        /// <param name="TargetLanguage">目的语言</param>
        /// <param name="MoreInfo">更多信息</param>
        /// <param name="translateType">翻译类型</param>
        /// <returns>翻译后的任务</returns>
        /// <exception cref="Exception">引发的错误</exception>
        public async Task<AskResult<ResponseMission[]>> TranslateDbAsync(RequestMission[] requestMissions, string TargetLanguage, string MoreInfo, TranslateType translateType, string ServiceName, string Model)
        {
            // translateType goes into TranslateTypeID as its enum member name through ToString,
            // not as a number.
            try
            {
                // 创建请求数据
                var request = new DBTranslateRequest
                {
                    Sources = requestMissions,
                    TranslateTypeID = translateType.ToString(),
                    MoreInfo = MoreInfo,
                    TargetLanguage = TargetLanguage
                };

                // 序列化请求数据
                string jsonContent = JsonConvert.SerializeObject(request);

                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(_baseUrl);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _bearerToken);
                    client.DefaultRequestHeaders.Add("Y-Username", HttpUtility.UrlEncode(_username));
                    client.DefaultRequestHeaders.Add("Y-Station", HttpUtility.UrlEncode(_station));
                    client.DefaultRequestHeaders.Add("Y-ServiceName", HttpUtility.UrlEncode(ServiceName));
                    client.DefaultRequestHeaders.Add("Y-Model", HttpUtility.UrlEncode(Model));

                    var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
                    // Sources carries the whole requestMissions array in one request, and the
                    // answer wraps an array of ResponseMission inside AskResult.
                    HttpResponseMessage response = await client.PostAsync("/AI/v2/TranslateDb", content);
                    response.EnsureSuccessStatusCode();

                    string responseString = await response.Content.ReadAsStringAsync();
                    var answer = JsonConvert.DeserializeObject<JsonAnswer<AskResult<ResponseMission[]>>>(responseString);

                    if (answer == null || answer.state != 0)
                    {
                        throw new Exception($"API 调用失败: {answer?.message ?? "返回结果为空"}");
                    }

                    // Same state check as TranslateDialogAsync. Callers receive only wrapped
                    // Exception messages.
                    return answer.data;
                }
            }
            catch (HttpRequestException ex)
            {
                throw new Exception($"HTTP 请求失败: {ex.Message}");
            }
            catch (Exception ex)
            {
                throw new Exception($"请求发生异常: {ex.Message}");
            }
        }

        /// <summary>
        /// 获取当前用户可用的服务与模型
        /// </summary>
        /// <returns>服务与模型字典（服务信息字符串，模型字符串）</returns>
        /// <exception cref="Exception">引发的错误</exception>
        public async Task<Dictionary<string, string>> GetServiceModelsAsync()
        {
            // Unlike the two translate calls, this one sends no body and no Y-ServiceName or
            // Y-Model headers, only the user and station identity.
            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(_baseUrl);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _bearerToken);
                    client.DefaultRequestHeaders.Add("Y-Username", HttpUtility.UrlEncode(_username));
                    client.DefaultRequestHeaders.Add("Y-Station", HttpUtility.UrlEncode(_station));

                    // This is a GET request. The same status check, envelope check and error
                    // wrapping as in the POST methods follow.
                    HttpResponseMessage response = await client.GetAsync("/AI/v2/Services");
                    response.EnsureSuccessStatusCode();

                    string responseString = await response.Content.ReadAsStringAsync();
                    var answer = JsonConvert.DeserializeObject<JsonAnswer<Dictionary<string, string>>>(responseString);

                    if (answer == null || answer.state != 0)
                    {
                        throw new Exception($"API 调用失败: {answer?.message ?? "返回结果为空"}");
                    }

                    // The map's keys and values are passed on as they were deserialized, with no
                    // filtering here.
                    return answer.data;
                }
            }
            catch (HttpRequestException ex)
            {
                throw new Exception($"HTTP 请求失败: {ex.Message}");
            }
            catch (Exception ex)
            {
                // Every failure ends as a bare Exception, including the HttpRequestException path
                // above, so callers can tell failure kinds apart only by the message prefix.
                throw new Exception($"请求发生异常: {ex.Message}");
            }
        }
    }
}
