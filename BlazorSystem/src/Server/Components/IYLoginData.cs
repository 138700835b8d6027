using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LANVONEX;
using BlazorSystem.Shared.DTO.Base;
using BlazorSystem.Shared.DTO.Login;
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Communication;
using System.Data;

namespace BlazorSystem.Server.Components
{
    /// <summary>
    /// User accounts, login sessions, station tokens and settings. Most methods return status
    /// strings.
    /// </summary>
    public interface IYLoginData
    {
        /// <summary>
        /// 增加新用户并返回用户GUID，GUID为“userName;userID”
        /// </summary>
        string AddUser(string Station, string UserName, string Password, string Mail, string Phone, string NickName, string RegisterKey);
        /// <summary>
        /// 返回用户信息，用户名为“userName;userID”，失败返回/空字符串
        /// </summary>
        string FindUser(string Mail, string Phone);
        /// <summary>
        /// 找到用户，返回用户GUID，GUID为“userName;userID”
        /// </summary>
        string FindUser(string UserName);
        /// <summary>
        /// 登录并返回用户GUID，GUID为“userName;userID”
        /// </summary>
        string CheckLogin(string UserName, string Password, string Station, string UserGUID = "");
        /// <summary>
        /// Async overload; it has no UserGUID argument, unlike the string version.
        /// </summary>
        Task<BlazorSystem.Shared.DTO.Base.Response<BlazorSystem.Shared.DTO.Login.LoginResponse>> CheckLogin(string UserName, string Password, string Station);
        /// <summary>
        /// UserGUID中录入了UserName和userID，但是只是判断userID存在即可。
        /// </summary>
        string Logout(string UserGUID);
        /// <summary>
        /// 修改用户密码
        /// </summary>
        string ChangePassword(string UserName, string Mail, string Phone, string oldPass, string newPass);
        /// <summary>
        /// 修改用户的密承被找回凭据
        /// </summary>
        string ChangeSecureInfo(string UserName, string Mail, string Phone, string oldPass);
        /// <summary>
        /// 检查用户Stion口令，口令KeyValue指Guid，口令Key指过期时间。
        /// </summary>
        KeyValuePair<string, DateTime> CheckAuthGUID(string Station, string GUID);
        /// <summary>
        /// 制作用户Stion口令
        /// </summary>
        string MakeNewAuthGUID(string Station, string UserName, string? UserGUID = "");
        /// <summary>
        /// 保存个性化设置
        /// </summary>
        string SaveSettings(string Station, string? UserGUID, Dictionary<string, string> Settings);
        /// <summary>
        /// 返回用户信息
        /// </summary>
        Dictionary<string, string> GetSettings(string UserName);

        /// <summary>
        /// False when the store cannot be reached.
        /// </summary>
        bool ConnectionReady { get; }
        /// <summary>
        /// 查询用户登录过的设备
        /// </summary>
        /// <param name="UserName">用户账户</param>
        /// <returns>
        /// 表格
        /// 用户账户：表格不传
        /// 用户名：UserName
        /// 登录流水ID：YDataID
        ///设备名（根据机器码提供）：DeviceName
        ///最近登录时间：LastLogin
        ///登录设备字符串（机器码）：Station */
        /// </returns>
        DataTable GetLoggedDevices(string UserName);
    }
}
