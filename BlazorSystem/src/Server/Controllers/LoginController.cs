using BlazorSystem.Server.Components;
using BlazorSystem.Shared.DTO.Base;
using BlazorSystem.Shared.DTO.Login;
using Microsoft.AspNetCore.Mvc;

namespace BlazorSystem.Server.Controllers
{
    /// <summary>
    /// Connection test, registration and sign-in, as the client's LoginForm and RegisterForm call
    /// them.
    /// </summary>
    public class LoginController : Controller
    {
        [HttpGet("/TryConnection")]
        public string TryConnection()
        {
            return typeof(LoginController).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// The body is [user name, MD5 of the password, mail, phone].
        /// </summary>
        [HttpPost("/Register")]
        public string Register([FromBody] string[] parameters)
        {
            var result = YLoginData.instance.AddUser("", parameters[0], parameters[1], parameters[2], parameters[3], parameters[0], "");
            return string.IsNullOrEmpty(result) ? "注册成功" : result;
        }

        [HttpPost("/Login/v2")]
        public Task<Response<LoginResponse>> Login([FromBody] LoginRequest request)
        {
            return YLoginData.instance.CheckLogin(request.UserName, request.Password, request.Station);
        }
    }
}
