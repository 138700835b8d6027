/*
 * Drives the server's AI endpoints over HTTP as a signed-in client of the shared ServerFixture
 * server, then checks the replies and the charges and log entries the server records. The plan and
 * supplier tests call the services directly. SignIn registers and logs in a user and sets the
 * headers each request carries, and Call sends a GET or a JSON POST and parses the answer. One
 * test starts separate server processes on one database prefix, to check that spent quota outlives
 * a restart.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.DTO;
using BlazorSystem.Shared.DTO.Base;
using BlazorSystem.Shared.DTO.Login;
using BlazorSystem.Shared.DTO.Translate;
using BlazorSystem.Shared.Service;
using LANVONEX;
using Newtonsoft.Json;
using Xunit;

[Collection("Server")]
public class AITests
{
    private readonly ServerFixture server;
    public AITests(ServerFixture server) { this.server = server; }

    /// <summary>
    /// Sent in the Y-ServiceName header and used by the plan checks below.
    /// </summary>
    const string Service = "通用翻译";

    /// <summary>A new user, signed in on "pc1": an HttpClient sending what ApiClient sends.</summary>
    static HttpClient SignIn(string address, string user, string token = null)
    {
        // The password is sent as its MD5 hex, both when registering and when logging in.
        var password = 工应.WebAPI.getMd5("pw");
        // The result of Register is not checked, so signing the same user in again, as after a
        // restart, still goes on to log in.
        ServerFixture.Post(address, "/Register", new[] { user, password, user + "@mail", "1" });
        var login = JsonConvert.DeserializeObject<Response<LoginResponse>>(ServerFixture.Post(address, "/Login/v2", new LoginRequest { UserName = user, Password = password, Station = "pc1" }));
        var client = new HttpClient { BaseAddress = new Uri(address) };
        // A given token replaces the login token; WrongTokenIsRefused passes one the server does
        // not accept.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token ?? login.result.Token);
        // The user and service names are percent-escaped, because header values must be ASCII and
        // the service name is Chinese.
        client.DefaultRequestHeaders.Add("Y-Username", Uri.EscapeDataString(user));
        client.DefaultRequestHeaders.Add("Y-Station", "pc1");
        client.DefaultRequestHeaders.Add("Y-ServiceName", Uri.EscapeDataString(Service));
        client.DefaultRequestHeaders.Add("Y-Model", "chat-fast");
        return client;
    }

    static JsonAnswer<T> Call<T>(HttpClient client, string path, object body = null)
    {
        // With no body the call is a GET, otherwise a JSON POST; .Result blocks until the answer
        // arrives.
        var response = body == null ? client.GetAsync(path).Result
            : client.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
        return JsonConvert.DeserializeObject<JsonAnswer<T>>(response.Content.ReadAsStringAsync().Result);
    }

    static JsonAnswer<AskResult> Dialog(HttpClient client, string text) =>
        Call<AskResult>(client, "/AI/v2/TranslateDialog", new DialogTranslateRequest { Message = text, TargetLanguage = "English", Background = "test" });

    [Fact]
    public void DialogTranslationIsComputedChargedAndRecorded()
    {
        var answer = Dialog(SignIn(server.Address, "dan"), "你好，世界");
        Assert.Equal(0, answer.state);
        // The expected translation puts the target language in brackets before the source text.
        Assert.Equal("[English] 你好，世界", answer.data.Message);
        Assert.True(answer.data.Total > answer.data.Completion && answer.data.Completion > 0);
        var report = YUserData.instance.GetConsumptionReport("dan");
        // The user's first consumption row must carry the same total that the answer reported.
        Assert.Equal(answer.data.Total, (int)report.Rows[0]["Total"]);
        Assert.Equal("TranslateDialog", YUserData.instance.GetLogActionReport("dan").Rows[0]["ActionName"]);
    }

    [Fact]
    public void BatchOfMissionsComesBackWithTheSameIds()
    {
        var request = new DBTranslateRequest
        {
            Sources = new[] { 3, 5, 8 }.Select(id => new RequestMission { 任务ID = id, 最大字数限制 = 20, 待翻译文本 = "文本" + id }).ToArray(),
            TranslateTypeID = TranslateType.c2f.ToString(),
            TargetLanguage = "English",
            MoreInfo = "",
        };
        var answer = Call<AskResult<ResponseMission[]>>(SignIn(server.Address, "flo"), "/AI/v2/TranslateDb", request);
        Assert.Equal(0, answer.state);
        Assert.Equal(new[] { "3:[English] 文本3", "5:[English] 文本5", "8:[English] 文本8" }, answer.data.Data.Select(m => m.任务ID + ":" + m.翻译结果));
    }

    [Fact]
    public void WrongTokenIsRefused()
    {
        var answer = Dialog(SignIn(server.Address, "gus", "not-a-token"), "你好");
        Assert.NotEqual(0, answer.state);
        Assert.Equal("登录信息已过期，请重新登录", answer.message);
    }

    [Fact]
    public void ServiceListShowsOnlyWhatThePlanGrantsAndSpentPlansRefuse()
    {
        var infos = ServiceMgr.Instance.GetService<AIServiceinfos>();
        // Adds a service that the user's plan does not include; the service list below must still
        // show only the granted service.
        var id = infos.PostAIService("绘图", "ChatCompletions", "accessaddress=http://127.0.0.1:9/v1;modellist=painter/绘图/0/true/false", "不在套餐内", true, "", false);
        ServiceMgr.Instance.GetService<AIServiceConnection>().RegisterAIService(infos.GetAIServices().FirstOrDefault(s => s.ID == id) ?? new AIService { ID = id, ServiceName = "绘图", AIName = "ChatCompletions" });
        var client = SignIn(server.Address, "hal");
        // A new user starts with one plan.
        Assert.Single(YUserData.instance.GetAccountClasses("hal"));
        var services = Call<Dictionary<string, string>>(client, "/AI/v2/Services");
        Assert.Equal(0, services.state);
        // Each key is parsed with ServiceInfo to get the service name.
        Assert.Equal(new[] { Service }, services.data.Keys.Select(k => new BlazorSystem.Shared.Models.ServiceInfo(k).Name));
        Assert.Contains("chat-fast", services.data.Values.Single());

        // A dialog of exactly Quota characters still succeeds; after it the next dialog is
        // refused, the service list is empty and the user has no plan left.
        Assert.Equal(0, Dialog(client, new string('字', ServerFixture.Quota)).state);
        var refused = Dialog(client, "你好");
        Assert.NotEqual(0, refused.state);
        Assert.Empty(Call<Dictionary<string, string>>(client, "/AI/v2/Services").data);
        Assert.Empty(YUserData.instance.GetAccountClasses("hal"));
    }

    /// <summary>A plan made and saved as the server's start makes its default plan.</summary>
    [Fact]
    public void APlanNamedWithAnApostropheIsSavedAndGrants()
    {
        var classes = ServiceMgr.Instance.GetService<YClassData>();
        var row = classes.UserClass.NewRow();
        // The apostrophe in the name checks that saving and looking up the plan handle a quote
        // character.
        row["ClassName"] = "Ann's plan";
        classes.UserClass.Rows.Add(row);
        row.AcceptChanges();
        var detail = classes.GetDetail(row);
        foreach (System.Data.DataRow function in detail.dtFunctions.Rows)
            function["Allow"] = 1;
        classes.SetDetail(detail);
        Assert.True(classes.GetUserClass("Ann's plan").HasFunction(Service));
        Assert.True(classes.FetchClasses()["Ann's plan"].Functions[Service].Allow);
    }

    [Fact]
    public void ASupplierWithoutItsOwnAskOrDrawAnswersAtOnce()
    {
        // With no connection and the base supplier type, Ask and Draw must each finish within 5
        // seconds and report failure.
        var item = new AIServiceConnectionItem(new AIService { ServiceName = Service }, null, typeof(AIServiceSupplier));
        foreach (var task in new[] { item.Ask("joe", new Dictionary<string, string>(), new List<string>()), item.Draw("joe", new Dictionary<string, string>(), new List<string>()) })
            Assert.True(task.Wait(5000) && !task.Result.Success);
    }

    [Fact]
    public void SpentQuotaStaysSpentAcrossARestart()
    {
        var prefix = TestDb.NewPrefix();
        var address = "http://127.0.0.1:" + ServerFixture.FreePort();
        // Each dialog sends a third of the quota: one before the restart and one after it succeed,
        // and the third is refused only if the charge from before the restart was kept.
        var text = new string('字', ServerFixture.Quota / 3);
        using (StartServer(address, prefix))
            Assert.Equal(0, Dialog(SignIn(address, "ivy"), text).state);
        using (StartServer(address, prefix))
        {
            var client = SignIn(address, "ivy");
            Assert.Equal(0, Dialog(client, text).state);
            Assert.NotEqual(0, Dialog(client, text).state);
        }
    }

    /// <summary>The server program in a process of its own, stopped when disposed.</summary>
    IDisposable StartServer(string address, string prefix)
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BlazorSystem.Server.exe");
        // Runs the server executable under mono with the fixture's arguments, each one quoted with
        // its inner quotes escaped.
        var start = new ProcessStartInfo("mono", $"\"{exe}\" " + string.Join(" ", server.Arguments(address, prefix).Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        var process = Process.Start(start);
        // Polls TryConnection every 300 ms for up to 60 seconds; the exception filter lets the
        // error escape once the time is up or the process has exited.
        var ready = DateTime.Now.AddSeconds(60);
        using (var client = new HttpClient())
            while (true)
            {
                try { client.GetStringAsync(address + "/TryConnection").Wait(); break; }
                catch when (DateTime.Now < ready && !process.HasExited) { Thread.Sleep(300); }
            }
        return new Stopper(process);
    }

    class Stopper : IDisposable
    {
        private readonly Process process;
        public Stopper(Process process) { this.process = process; }
        /// <summary>
        /// WaitForExit after Kill makes sure the process is gone before the next server starts on
        /// the same address and prefix.
        /// </summary>
        public void Dispose() { process.Kill(); process.WaitForExit(); }
    }
}
