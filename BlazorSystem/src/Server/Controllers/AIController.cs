using System.Web;
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.DTO;
using BlazorSystem.Shared.DTO.Translate;
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Service;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace BlazorSystem.Server.Controllers
{
    /// <summary>
    /// The AI calls of the client's ApiClient: the bearer token and the URL-encoded Y-Username,
    /// Y-Station, Y-ServiceName and Y-Model headers say who asks what of which service.
    /// </summary>
    public class AIController : Controller
    {
        private static AIServiceConnection AI => ServiceMgr.Instance.GetService<AIServiceConnection>();

        private string Header(string name) => HttpUtility.UrlDecode(Request.Headers[name].ToString());

        /// <summary>
        /// The user whose token this is on this station, or "" when the token is unknown or
        /// expired or belongs to someone else.
        /// </summary>
        private string SignedInUser()
        {
            var token = Request.Headers["Authorization"].ToString();
            token = token.StartsWith("Bearer ") ? token.Substring("Bearer ".Length) : "";
            var user = Header("Y-Username");
            var auth = YLoginData.instance.CheckAuthGUID(Header("Y-Station"), token);
            return !string.IsNullOrEmpty(user) && auth.Key == user && auth.Value > DateTime.Now ? user : "";
        }

        /// <summary>
        /// Asks the service after checking the token and the user's right to it; a good answer is
        /// charged and recorded, and the action logged. Returns the answer, or the reason it failed.
        /// </summary>
        private async Task<JsonAnswer<AskResult>> Ask(string action, List<AskPrompt> prompts, int limit = -1)
        {
            var user = SignedInUser();
            if (string.IsNullOrEmpty(user))
                return new JsonAnswer<AskResult>(1, "登录信息已过期，请重新登录", null);
            var station = Header("Y-Station");
            var service = Header("Y-ServiceName");
            var model = Header("Y-Model");
            var userData = ServiceMgr.Instance.GetService<YUserData>();
            if (!userData.Available(user, service))
                return new JsonAnswer<AskResult>(2, "未开通服务或额度已用完", null);

            var settings = YLoginData.instance.GetSettings(user);
            settings["model"] = model;
            if (limit > 0)
                settings["Limit"] = limit.ToString();
            var result = await AI.Ask(service, user, settings, new List<string> { "<Type240306/>", JsonConvert.SerializeObject(prompts) });
            if (!result.Success)
                return new JsonAnswer<AskResult>(3, result.Message, null);
            YUserData.instance.RecordConsumption(station, user, service, model, result);
            YUserData.instance.LogAction(station, user, action, $"{service}/{model}", new List<string> { service, model });
            return new JsonAnswer<AskResult>(0, "", result);
        }

        [HttpPost("/AI/v2/TranslateDialog")]
        public Task<JsonAnswer<AskResult>> TranslateDialog([FromBody] DialogTranslateRequest request)
        {
            var system = "你是一名翻译。把用户的消息翻译成目标语言，只回复译文。\n" +
                $"目标语言：{request.TargetLanguage}\n" +
                $"背景资料：{request.Background}";
            return Ask("TranslateDialog", new List<AskPrompt>
            {
                new AskPrompt { Role = "system", Prompt = system },
                new AskPrompt { Role = "user", Prompt = request.Message ?? "" },
            });
        }

        [HttpPost("/AI/v2/TranslateDb")]
        public async Task<JsonAnswer<AskResult<ResponseMission[]>>> TranslateDb([FromBody] DBTranslateRequest request)
        {
            var system = "你是一名翻译。用户发来一个JSON数组，每项是一个任务：任务ID、待翻译文本、最大字数限制。" +
                "把每项的待翻译文本翻译成目标语言，译文不超过该项的最大字数限制。\n" +
                $"目标语言：{request.TargetLanguage}\n" +
                $"待翻译文本的范围：{request.TranslateType.GetDescription()}\n" +
                $"更多信息：{request.MoreInfo}\n" +
                $"只回复一个JSON数组，共{request.GroupCount}项，每项为{{\"任务ID\":任务ID,\"翻译结果\":\"译文\"}}。";
            // Each answer holds at most its limit of characters; a character is taken as up to
            // two tokens.
            var answer = await Ask("TranslateDb", new List<AskPrompt>
            {
                new AskPrompt { Role = "system", Prompt = system },
                new AskPrompt { Role = "user", Prompt = request.JsonSources },
            }, request.ColumnMaxToken * request.GroupCount * 2);
            return new JsonAnswer<AskResult<ResponseMission[]>>(answer.state, answer.message, answer.data == null ? null : new AskResult<ResponseMission[]>(answer.data));
        }

        /// <summary>
        /// The services the user may use, each with its models: key the service's description
        /// (as ServiceInfo reads it), value its model string (as ModelInfo reads it).
        /// </summary>
        [HttpGet("/AI/v2/Services")]
        public async Task<JsonAnswer<Dictionary<string, string>>> Services()
        {
            var user = SignedInUser();
            if (string.IsNullOrEmpty(user))
                return new JsonAnswer<Dictionary<string, string>>(1, "登录信息已过期，请重新登录", null);
            var services = new Dictionary<string, string>();
            foreach (var service in ServiceInfo.GetServiceInfoList(AI.GetServicesList(user)).Where(s => !string.IsNullOrEmpty(s.GetSourceString())))
                services[service.GetSourceString()] = await AI.GetModelList(user, service.Name);
            return new JsonAnswer<Dictionary<string, string>>(0, "", services);
        }
    }
}
