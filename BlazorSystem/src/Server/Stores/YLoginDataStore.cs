/*
 * Connects YLoginData to MariaDB. The constructor gives the service this store's column check,
 * data set and save, then registers the store as the service's instance. It calls no
 * LoadConfiguration of its own. Each account, token and settings member forwards unchanged to the
 * service.
 */
using System.Data;
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.DTO.Base;
using BlazorSystem.Shared.DTO.Login;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// The accounts and tokens of YLoginData in MariaDB.
    /// </summary>
    public class YLoginDataStore : ServiceStore, IYLoginData
    {
        private readonly YLoginData service;

        public YLoginDataStore(YLoginData service, StoreSettings db) : base(db, service.DataName, service.Tables, service.EnsureFullTable)
        {
            this.service = service;
            service.EnsureTableColumn = EnsureColumn;
            service.GetDataSet = GetDataSet;
            service.SaveConfiguration = Save;
            service.SetInstance(this);
        }

        public string AddUser(string Station, string UserName, string Password, string Mail, string Phone, string NickName, string RegisterKey) => service.AddUser(Station, UserName, Password, Mail, Phone, NickName, RegisterKey);
        public string FindUser(string Mail, string Phone) => service.FindUser(Mail, Phone);
        public string FindUser(string UserName) => service.FindUser(UserName);
        /// <summary>
        /// This overload returns a string and takes an optional user GUID; the overload below has
        /// no GUID and returns the login response asynchronously.
        /// </summary>
        public string CheckLogin(string UserName, string Password, string Station, string UserGUID = "") => service.CheckLogin(UserName, Password, Station, UserGUID);
        public Task<Response<LoginResponse>> CheckLogin(string UserName, string Password, string Station) => service.CheckLogin(UserName, Password, Station);
        public string Logout(string UserGUID) => service.Logout(UserGUID);
        public string ChangePassword(string UserName, string Mail, string Phone, string oldPass, string newPass) => service.ChangePassword(UserName, Mail, Phone, oldPass, newPass);
        public string ChangeSecureInfo(string UserName, string Mail, string Phone, string oldPass) => service.ChangeSecureInfo(UserName, Mail, Phone, oldPass);
        /// <summary>
        /// AIController treats the result as a user name and an expiry time: a token is accepted
        /// only when the key equals the Y-Username header and the value is later than the current
        /// time.
        /// </summary>
        public KeyValuePair<string, DateTime> CheckAuthGUID(string Station, string GUID) => service.CheckAuthGUID(Station, GUID);
        /// <summary>
        /// UserGUID may be null and defaults to "", and both are passed through to the service as
        /// given.
        /// </summary>
        public string MakeNewAuthGUID(string Station, string UserName, string? UserGUID = "") => service.MakeNewAuthGUID(Station, UserName, UserGUID);
        public string SaveSettings(string Station, string? UserGUID, Dictionary<string, string> Settings) => service.SaveSettings(Station, UserGUID, Settings);
        /// <summary>
        /// AIController overwrites "model", and "Limit" when a positive limit is given, on the
        /// dictionary returned here before passing it on to the AI call.
        /// </summary>
        public Dictionary<string, string> GetSettings(string UserName) => service.GetSettings(UserName);
        public DataTable GetLoggedDevices(string UserName) => service.GetLoggedDevices(UserName);
    }
}
