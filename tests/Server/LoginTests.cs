/*
 * Exercises registration, sign-in, account lookup, settings and tokens against the in-process
 * server that ServerFixture starts once for the "Server" collection. Requests go over HTTP through
 * Register and Login, while checks call YLoginData.instance directly, since the host runs in the
 * same process. All tests share one database, so each registers its own user name.
 */
using System.Data;
using System.Net.Http;
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Service;
using BlazorSystem.Shared.DTO.Base;
using BlazorSystem.Shared.DTO.Login;
using LANVONEX;
using Newtonsoft.Json;
using Xunit;

[Collection("Server")]
public class LoginTests
{
    private readonly ServerFixture server;
    public LoginTests(ServerFixture server) { this.server = server; }

    /// <summary>
    /// Passwords are hashed with 工应.WebAPI.getMd5 before sending, so registration, login and
    /// ChangePassword all compare the same digest.
    /// </summary>
    static string Md5(string text) => 工应.WebAPI.getMd5(text);

    string Register(string user, string password) => server.Post("/Register", new[] { user, Md5(password), user + "@mail", "138" + user.Length });

    /// <summary>
    /// Tokens are bound to the station given here; callers that omit it sign in as "pc1".
    /// </summary>
    Response<LoginResponse> Login(string user, string password, string station = "pc1") =>
        JsonConvert.DeserializeObject<Response<LoginResponse>>(server.Post("/Login/v2", new LoginRequest { UserName = user, Password = Md5(password), Station = station }));

    [Fact]
    public void RegisterThenSignIn()
    {
        using (var client = new HttpClient())
            Assert.NotEmpty(client.GetStringAsync(server.Address + "/TryConnection").Result);
        Assert.Contains("成功", Register("amy", "pw-amy"));
        var login = Login("amy", "pw-amy");
        Assert.Equal(0, login.status);
        Assert.Equal("amy", login.result.UserName);
        Assert.True(login.result.ExpireTime > DateTime.Now);
        // The token is accepted together with the station it was issued for and resolves to the
        // user name.
        Assert.Equal("amy", YLoginData.instance.CheckAuthGUID("pc1", login.result.Token).Key);
    }

    [Fact]
    public void WrongPasswordEmptyNameAndSecondRegistrationAreRefused()
    {
        Register("bob", "pw-bob");
        // A wrong password and an empty name get the same status and message, so the reply does
        // not tell which part was wrong.
        foreach (var refused in new[] { Login("bob", "wrong"), Login("", "pw-bob") })
        {
            Assert.NotEqual(0, refused.status);
            Assert.Equal("用户名或密码错误", refused.message);
        }
        Assert.Equal("用户已存在", Register("bob", "other"));
    }

    [Fact]
    public void FindUserAndChangePassword()
    {
        Register("cy", "old-pw");
        var data = YLoginData.instance;
        Assert.Equal("有", data.FindUser("cy"));
        Assert.Equal("无", data.FindUser("nobody"));
        // Given the mail and an empty second argument, the lookup returns the account's name
        // behind the "结果:" prefix.
        Assert.Equal("结果:cy", data.FindUser("cy@mail", ""));
        // ChangePassword reports refusal with a non-empty text and success with an empty one; here
        // the old digest does not match.
        Assert.NotEqual("", data.ChangePassword("cy", "", "", Md5("not-it"), Md5("new-pw")));
        Assert.Equal("", data.ChangePassword("cy", "cy@mail", "", Md5("old-pw"), Md5("new-pw")));
        Assert.NotEqual(0, Login("cy", "old-pw").status);
        Assert.Equal(0, Login("cy", "new-pw").status);
    }

    [Fact]
    public void SettingsSavedWithTheTokenAreReadBack()
    {
        Register("dee", "pw");
        var token = Login("dee", "pw", "desk").result.Token;
        var data = YLoginData.instance;
        Assert.Equal("登录信息已过期，请重新登录", data.SaveSettings("desk", "not-a-token", new Dictionary<string, string> { ["NickName"] = "x" }));
        var before = data.GetSettings("dee");
        // Password, Paid and Mail are sent too; the final login with "pw" shows the password key
        // was not applied either.
        var change = data.SaveSettings("desk", token, new Dictionary<string, string> { ["NickName"] = "Dee D", ["Think"] = "70", ["Password"] = "ignored", ["Paid"] = "1000", ["Mail"] = "new@mail" });
        Assert.Contains("Dee D", change);
        var settings = data.GetSettings("dee");
        Assert.Equal("Dee D", settings["NickName"]);
        Assert.Equal("70", settings["Think"]);
        // The balance is not the user's to set, nor the mail without the password.
        Assert.Equal((before["Paid"], before["Mail"]), (settings["Paid"], settings["Mail"]));
        Assert.True(ServiceMgr.Instance.GetService<YLoginData>().Pay("dee", new AskResult("", true, new Dictionary<string, string>()) { Total = 100, PriceRate = 0.5m }));
        // Pay charged Total × PriceRate, 100 × 0.5 = 50, so the new user's balance reads -50.
        Assert.Equal(-50m, 工.转.ToDecimal(data.GetSettings("dee")["Paid"]));
        Assert.Equal(0, Login("dee", "pw").status);
    }

    [Fact]
    public void TokensAreCheckedListedAndLoggedOut()
    {
        Register("eve", "pw");
        var data = YLoginData.instance;
        // Eleven logins from one station: the eleventh and tenth tokens stay valid while the first
        // is pushed out.
        var tokens = Enumerable.Range(0, 11).Select(i => Login("eve", "pw", "laptop").result.Token).ToList();
        Assert.Equal("eve", data.CheckAuthGUID("laptop", tokens[10]).Key);
        // A station keeps its newest tokens: the oldest goes first.
        Assert.Equal("eve", data.CheckAuthGUID("laptop", tokens[9]).Key);
        Assert.Equal("", data.CheckAuthGUID("laptop", tokens[0]).Key);
        Assert.Equal("", data.CheckAuthGUID("phone", tokens[10]).Key);

        var phone = Login("eve", "pw", "phone").result.Token;
        // Several rows can share a station, so stations are made distinct and sorted before
        // comparing.
        var devices = data.GetLoggedDevices("eve").AsEnumerable().Select(r => r.Field<string>("Station")).Distinct().OrderBy(s => s);
        Assert.Equal(new[] { "laptop", "phone" }, devices);

        // Logging out one token leaves the same user's other station signed in.
        data.Logout(phone);
        Assert.Equal("", data.CheckAuthGUID("phone", phone).Key);
        Assert.Equal("eve", data.CheckAuthGUID("laptop", tokens[10]).Key);
    }
}
