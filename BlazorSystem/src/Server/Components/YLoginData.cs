/*
 * Keeps user accounts and sign-in tokens in two tables of a DataSet supplied through the
 * GetDataSet callback, and answers account, login, settings and payment requests with result
 * strings. Account methods filter the user table with quote-escaped Select expressions while
 * holding a lock on that table, and several of them persist their edits through SaveConfiguration
 * when it is set. A password sign-in calls MakeNewAuthGUID, which trims the user's older tokens
 * and adds a token row valid for 14 days; later calls find that token by its code and station. The
 * static instance set by SetInstance is shared by every object of this class and is used for
 * readiness and, when it is a YData_Sql, for a direct SQL query. Most errors are caught, logged
 * and turned into a generic message rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using LANVONEX;
using BlazorSystem.Shared.Service;
using BlazorSystem.Shared.Data;
using BlazorSystem.Shared;
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.DTO.Login;
using System.Security.AccessControl;
using BlazorSystem.Shared.DTO.Base;

namespace BlazorSystem.Server.Components
{
    /// <summary>
    /// Holds no table data itself: every table access goes through GetDataSet, so that callback
    /// must be assigned before the account methods are used. AddUser, ChangePassword and
    /// ChangeSecureInfo return an empty string on success and a message otherwise.
    /// </summary>
    public class YLoginData : Service
    {
        /// <summary>
        /// 翻译设定
        /// </summary>
        /// <param name="Setting"></param>
        /// <returns></returns>
        public delegate string TranslateSettingEvent(string Setting);
        /// <summary>
        /// Stores the backend in a static property, so the latest call from any YLoginData object
        /// replaces it for all of them.
        /// </summary>
        public void SetInstance(IYLoginData parent) { instance = parent; }
        public static IYLoginData instance { get; private set; }
        /// <summary>
        /// Null when no instance is set or when it is not a YData_Sql; GetLoggedDevices then
        /// returns an empty table.
        /// </summary>
        static YData_Sql sqlInstance
        {
            get
            {
                return instance as YData_Sql;
            }
        }
        public string DataName { get { return "LoginData"; } }
        /// <summary>
        /// The token methods fetch the token table by the second comma-separated name.
        /// LoginDataTable and LoginAuthCodeList fetch tables by position, so the DataSet must hold
        /// the user table first and the token table second.
        /// </summary>
        public string Tables { get { return "LoginDataTable,LoginAuthCodeList"; } }

        /// <summary>
        /// Invokes GetDataSet on every access rather than caching it, so each read sees whatever
        /// DataSet the callback currently returns. The result is null when no callback is set.
        /// </summary>
        protected DataSet? DataSets
        {
            get
            {
                if (GetDataSet != null) return GetDataSet();
                return null;
            }
        }
        public EnsureTableColumnEvent EnsureTableColumn { get; set; }
        public Func<bool>? SaveConfiguration { get; set; }
        public Func<DataSet>? GetDataSet { get; set; }

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted literal of a filter
        /// expression; for example it's becomes it''s. A null value yields null, which string
        /// concatenation then turns into an empty literal.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value?.Replace("'", "''");
        }
        #region 系统表结构确保
        /// <summary>
        /// Passes each expected column name and type for the two known tables to EnsureTableColumn.
        /// Any other table name, or an unset callback, does nothing. Columns read and written
        /// elsewhere in this class, such as Think, Limit, Paid and ExpireTime, are among those
        /// listed here.
        /// </summary>
        public void EnsureFullTable(string tableName)
        {
            if (EnsureTableColumn != null)
            {
                switch (tableName)
                {
                    case "LoginAuthCodeList":
                        EnsureTableColumn?.Invoke(tableName, "UserName", typeof(string));
                        EnsureTableColumn?.Invoke(tableName, "AuthCode", typeof(string));//身份验证代码
                        EnsureTableColumn?.Invoke(tableName, "ExpireTime", typeof(DateTime));//过期时间
                        EnsureTableColumn?.Invoke(tableName, "Station", typeof(string));//站点
                        break;
                    case "LoginDataTable":
                        EnsureTableColumn?.Invoke(tableName, "UserName", typeof(string));
                        EnsureTableColumn?.Invoke(tableName, "Password", typeof(string));
                        EnsureTableColumn?.Invoke(tableName, "Mail", typeof(string));
                        EnsureTableColumn?.Invoke(tableName, "Phone", typeof(string));
                        EnsureTableColumn?.Invoke(tableName, "Think", typeof(string));
                        EnsureTableColumn?.Invoke(tableName, "Limit", typeof(string));
                        EnsureTableColumn?.Invoke(tableName, "Paid", typeof(decimal));
                        EnsureTableColumn?.Invoke(tableName, "NickName", typeof(string));
                        EnsureTableColumn?.Invoke(tableName, "CreateDate", typeof(DateTime));
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
        /// <summary>
        /// Reads the first table of the DataSet, or null when no DataSet is available.
        /// </summary>
        protected DataTable LoginDataTable
        {
            get
            {
                return DataSets?.Tables[0];
            }
        }
        /// <summary>
        /// Reads the second table by position, while the sign-in methods reach the same table by
        /// name through Tables.
        /// </summary>
        protected DataTable LoginAuthCodeList
        {
            get
            {
                return DataSets?.Tables[1];
            }
        }
        /// <summary>
        /// False when no backend instance has been set.
        /// </summary>
        public bool ConnectReady { get { return instance?.ConnectionReady ?? false; } }

        /// <summary>
        /// Charges the user by multiplying the Total entry of ask.OtherInfo by ask.PriceRate and
        /// subtracting the product from Paid. For example, a Total of 100 at a rate of 0.8 takes 80
        /// off a balance of 500, leaving 420. Returns true only when the user row is found and the
        /// update and save steps finish without an exception; a missing user or any exception
        /// returns false.
        /// </summary>
        public bool Pay(string UserName, AskResult ask)
        {
            bool ret = false;
            try
            {
                if (DataSets != null && LoginDataTable != null)
                {
                    // The lock is on the table object that the other account methods also lock, so
                    // a balance update cannot interleave with account edits on the same table.
                    lock (LoginDataTable)
                    {
                        DataRow[] set = LoginDataTable.Select("UserName = '" + EscapeFilterValue(UserName) + "'");
                        if (set != null && set.Length > 0)
                        {
                            decimal total = LANVONEX.工.转.ToDecimal(ask.OtherInfo["Total"]);
                            decimal rate = ask.PriceRate;
                            total = total * rate;
                            decimal paid = LANVONEX.工.转.ToDecimal(set[0]["Paid"]);
                            set[0]["Paid"] = paid - total;
                            // Commits the change in the table before the save callback runs, so
                            // the saved state includes the new balance.
                            LoginDataTable.AcceptChanges();
                            if (SaveConfiguration != null)
                            {
                                SaveConfiguration();
                            }
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
            }
            return ret;
        }
        /// <summary>
        /// Returns an empty string when the account is added, a user-exists message when the name
        /// is taken, and the generic server error message on any exception. Only name, nickname,
        /// password, mail, phone and creation time are set; Think, Limit and Paid start empty.
        /// </summary>
        public string AddUser(string Station, string UserName, string Password, string Mail, string Phone, string NickName, string RegisterKey)
        {
            string ret = string.Empty;
            try
            {
                // A missing table is raised as an exception so that the catch below turns it into
                // the generic error message.
                if (LoginDataTable == null) throw new Exception("未找到用户表");
                lock (LoginDataTable)
                {
                    DataRow[] set = LoginDataTable.Select("UserName = '" + EscapeFilterValue(UserName) + "'");
                    // The duplicate check is by UserName only, so an existing mail or phone on
                    // another account does not block this registration.
                    if (set.Length > 0)
                    {
                        ret = "用户已存在";
                        return ret;
                    }
                    DataRow dr = LoginDataTable.NewRow();
                    dr["UserName"] = UserName;
                    dr["NickName"] = NickName;
                    dr["Password"] = Password;
                    dr["Mail"] = Mail;
                    dr["Phone"] = Phone;
                    dr["CreateDate"] = DateTime.Now;
                    LoginDataTable.Rows.Add(dr);
                    LoginDataTable.AcceptChanges();
                    // YUserData is called only after the row is committed. When its instance is
                    // unset, the account is still created. RegisterKey is passed on only when it
                    // is non-empty.
                    if (YUserData.instance != null)
                    {
                        YUserData.instance.AddUserClass(UserName);
                        if (!string.IsNullOrEmpty(RegisterKey))
                            YUserData.instance.AddUserKey(UserName, RegisterKey);
                    }
                    if (SaveConfiguration != null)
                    {
                        SaveConfiguration();
                    }
                    ret = "";
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
                ret = "服务器内部错误。";
            }
            return ret;
        }
        /// <summary>
        /// Builds an AND filter from whichever of Mail and Phone are given; for example, both given
        /// yields Mail = 'x' and Phone = 'y'. Returns the first matching row's user name after a
        /// result prefix, or a not-found message.
        /// </summary>
        public string FindUser(string Mail, string Phone)
        {
            string ret = string.Empty;
            try
            {
                string filter = string.Empty;
                if (!string.IsNullOrEmpty(Mail))
                {
                    if (!string.IsNullOrEmpty(filter)) filter += " and ";
                    filter += " Mail = '" + EscapeFilterValue(Mail) + "'";
                }
                if (!string.IsNullOrEmpty(Phone))
                {
                    if (!string.IsNullOrEmpty(filter)) filter += " and ";
                    filter += "Phone = '" + EscapeFilterValue(Phone) + "'";
                }
                if (LoginDataTable == null) throw new Exception("未找到用户表");
                lock (LoginDataTable)
                {
                    DataRow[] set = LoginDataTable.Select(filter);
                    if (set.Length > 0)
                    {
                        ret = "结果:" + LANVONEX.工.转.ToString(set[0]["UserName"]);
                    }
                    else
                        ret = "没找到用户";
                }
            }
            catch (Exception ex)
            {

                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
                ret = "服务器内部错误。";
            }
            return ret;
        }
        /// <summary>
        /// Returns one of two fixed markers for found and not found, or the generic error message;
        /// no field of the row is returned.
        /// </summary>
        public string FindUser(string UserName)
        {
            string ret = string.Empty;
            try
            {
                string filter = string.Empty;
                filter += "UserName = '" + EscapeFilterValue(UserName) + "'";
                if (LoginDataTable == null) throw new Exception("未找到用户表");
                lock (LoginDataTable)
                {
                    DataRow[] set = LoginDataTable.Select(filter);
                    if (set.Length > 0)
                    {
                        ret = "有";
                    }
                    else
                        ret = "无";
                }
            }
            catch (Exception ex)
            {

                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
                ret = "服务器内部错误。";
            }
            return ret;
        }
        /// <summary>
        /// Returns the stored mail of the user, or an empty string when the user is missing or the
        /// lookup fails.
        /// </summary>
        public string FindUserEmail(string UserName)
        {
            string ret = string.Empty;
            try
            {
                string filter = string.Empty;
                filter += "UserName = '" + EscapeFilterValue(UserName) + "'";
                if (LoginDataTable == null) throw new Exception("未找到用户表");
                lock (LoginDataTable)
                {
                    DataRow[] set = LoginDataTable.Select(filter);
                    if (set.Length > 0)
                    {
                        ret = LANVONEX.工.转.ToString(set[0]["Mail"]);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
            }
            return ret;
        }
        /// <summary>
        /// Signs in either by token or by password. With an empty UserName and a given UserGUID,
        /// the token is checked and the account's Think and Limit are returned. Otherwise the name
        /// and password are matched and a token is issued for UserGUID. Replies are plus-separated
        /// strings starting with a result marker; failures are plain messages.
        /// </summary>
        public string CheckLogin(string UserName, string Password, string Station, string UserGUID = "")
        {
            string ret = string.Empty;
            try
            {
                // The token path is taken only when no user name is given; a non-empty UserName
                // always goes through the password check.
                if (string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(UserGUID))
                {
                    DataRow[] set = null;
                    string filter = string.Empty;
                    // The token must match both its code and the station it was issued for, so a
                    // token issued on one station is rejected from another.
                    filter += $" AuthCode = '{EscapeFilterValue(UserGUID)}' And Station = '{EscapeFilterValue(Station)}'";
                    // Stays DateTime.MinValue when no token matches, and the expiry check below
                    // then treats the sign-in as expired.
                    DateTime expire = new();
                    try
                    {
                        // Reads the token table by name and without a lock. Lookup errors are
                        // swallowed, which leaves UserName empty and so produces the expired
                        // message.
                        set = DataSets.Tables[Tables.Split(',')[1]].Select(filter);
                        if (set != null && set.Length > 0)
                        {
                            UserName = LANVONEX.工.转.ToString(set[0]["UserName"]);
                            expire = LANVONEX.工.转.ToDateTime(set[0]["ExpireTime"]);
                        }
                    }
                    catch
                    {
                        
                    }

                    if (string.IsNullOrEmpty(UserName) || LANVONEX.工.转.ToDateTime(expire) < DateTime.Now)
                    {
                        ret = "登录信息已过期，请重新登录";
                    }
                    else
                    {
                        string Think = string.Empty;
                        string Limit = string.Empty;
                        filter = " UserName = '" + EscapeFilterValue(UserName) + "'";
                        if (LoginDataTable == null) throw new Exception("未找到用户表");
                        lock (LoginDataTable)
                        {
                            DataRow[] sets = LoginDataTable.Select(filter);
                            if (sets.Length > 0)
                            {
                                Think = LANVONEX.工.转.ToString(sets[0]["Think"]);
                                if (!string.IsNullOrEmpty(Think))
                                {
                                    // A stored zero is reported as an empty field.
                                    if (LANVONEX.工.转.ToInt(Think) == 0) Think = "";
                                }
                                Limit = LANVONEX.工.转.ToString(sets[0]["Limit"]);
                                if (!string.IsNullOrEmpty(Limit))
                                {
                                    if (LANVONEX.工.转.ToInt(Limit) == 0) Limit = "";
                                }
                            }
                        }
                        // For user u1 with Think 0 and Limit 5, the reply ends with +u1++5,
                        // because the zero Think became empty.
                        ret = $"结果+登录成功+{expire.ToString("yyyy-MM-dd HH:mm:ss")}+{UserName}+{Think}+{Limit}";
                    }

                    
                }
                else
                {
                    string filter = string.Empty;
                    // The login text may match UserName, Mail or Phone, and the password must
                    // match as well.
                    filter += " (UserName = '" + EscapeFilterValue(UserName) + "' OR Mail = '" + EscapeFilterValue(UserName) + "' OR Phone = '" + EscapeFilterValue(UserName) + "')";
                    filter += " and ";
                    filter += "Password = '" + EscapeFilterValue(Password) + "'";
                    if (LoginDataTable == null) throw new Exception("未找到用户表");
                    lock (LoginDataTable)
                    {
                        DataRow[] set = LoginDataTable.Select(filter);
                        if (set.Length == 0)
                        {
                            ret = "用户名或密码错误";
                        }
                        else
                        {
                            // A password sign-in needs the caller's GUID, which becomes the new
                            // token's AuthCode.
                            if (string.IsNullOrEmpty(UserGUID))
                            {
                                ret = "Cannot access without GUID";
                            }
                            else
                            {
                                // The account's UserName from the row replaces the typed login, so
                                // a mail or phone login still issues the token under the account
                                // name.
                                UserName = LANVONEX.工.转.ToString(set[0]["UserName"]);
                                // UserGUID is non-empty here, so MakeNewAuthGUID returns only the
                                // expiry text without the GUID prefix. The token table is locked
                                // inside that call while the user table lock is still held.
                                string expireTime = MakeNewAuthGUID(Station, UserName, UserGUID);//刷新凭证
                                ret = "结果+登录成功+" + expireTime + "+" + UserName;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
                ret = "服务器内部错误。";
            }
            return ret;
        }
        /// <summary>
        /// Removes every token row with the given code, on any station, directly from the table.
        /// Returns an empty string whether or not a row matched; an empty code does nothing.
        /// </summary>
        public string Logout(string UserGUID)
        {
            string ret = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(UserGUID))//从缓存的登录列表效验身份
                {
                    DataRow[] set = null;
                    string filter = string.Empty;
                    filter += " AuthCode = '" + EscapeFilterValue(UserGUID) + "'";
                    try
                    {
                        // The token table is locked as MakeNewAuthGUID locks it while a sign-in changes it.
                        var table = DataSets.Tables[Tables.Split(',')[1]];
                        lock (table)
                        {
                            set = table.Select(filter);
                            if (set != null && set.Length > 0)
                            {
                                foreach (var item in set)
                                {
                                    table.Rows.Remove(item);
                                }
                            }
                        }
                    }
                    catch
                    {
                        //ignore
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
                ret = "服务器内部错误。";
            }
            return ret;
        }
        /// <summary>
        /// When several handlers are attached, invoking the event returns the value of the last
        /// one.
        /// </summary>
        public event TranslateSettingEvent TranslateSetting;
        /// <summary>
        /// Checks the token for the station, then copies any changed NickName, Think or Limit
        /// values from Settings into the user row. Returns a readable change log, the expired
        /// message, or the generic error message.
        /// </summary>
        public string SaveSettings(string Station, string UserGUID, Dictionary<string, string> Settings)
        {
            // Returned unchanged when UserGUID is empty.
            string ret = "通讯错误";
            try
            {
                if (!string.IsNullOrEmpty(UserGUID))
                {
                    string UserName = "";
                    DataRow[] set = null;
                    string filter = string.Empty;
                    filter += $" AuthCode = '{EscapeFilterValue(UserGUID)}' And Station = '{EscapeFilterValue(Station)}'";
                    // Stays DateTime.MinValue when no token matches, so the check below reports
                    // the sign-in as expired.
                    DateTime expire = new();
                    try
                    {
                        set = DataSets.Tables[Tables.Split(',')[1]].Select(filter);
                        if (set != null && set.Length > 0)
                        {
                            UserName = LANVONEX.工.转.ToString(set[0]["UserName"]);
                            expire = LANVONEX.工.转.ToDateTime(set[0]["ExpireTime"]);
                        }
                    }
                    catch
                    {
                        //ignore
                    }
                    if (string.IsNullOrEmpty(UserName) || LANVONEX.工.转.ToDateTime(expire) < DateTime.Now)
                    {
                        ret = "登录信息已过期，请重新登录";
                    }
                    else
                    {
                        filter = " UserName = '" + EscapeFilterValue(UserName) + "'";
                        // The log starts with a non-empty prefix, so every recorded change is
                        // preceded by a comma. When nothing changes, only the bare prefix is
                        // returned.
                        string changeLog = UserName + "修改了设置";
                        if (LoginDataTable == null) throw new Exception("未找到用户表");
                        lock (LoginDataTable)
                        {
                            DataRow[] sets = LoginDataTable.Select(filter);
                            if (sets != null && sets.Length > 0)
                            {
                                foreach (DataColumn column in sets[0].Table.Columns)
                                {
                                    switch (column.ColumnName)
                                    {
                                        // Only the personal settings: mail and phone change with the password (ChangeSecureInfo), the balance by payment.
                                        case "NickName":
                                        case "Think":
                                        case "Limit":
                                            {
                                                // Columns whose name is not a key in Settings keep
                                                // their stored value.
                                                if (Settings.ContainsKey(column.ColumnName))
                                                {
                                                    string oldValue = LANVONEX.工.转.ToString(sets[0][column]);
                                                    string newValue = Settings[column.ColumnName];
                                                    // Compares the stored value as text with the new
                                                    // text, so only real changes are written and logged.
                                                    if (oldValue != newValue)
                                                    {
                                                        sets[0][column] = newValue;
                                                        string settingLabel = column.ColumnName;
                                                        if (TranslateSetting != null)
                                                        {
                                                            // Uses the translated label in the log when a
                                                            // handler is attached; otherwise the raw column name
                                                            // is kept.
                                                            settingLabel = TranslateSetting(column.ColumnName);
                                                        }
                                                        if (!string.IsNullOrEmpty(changeLog))
                                                        {
                                                            changeLog += ",";
                                                        }
                                                        // For example, changing NickName from A to B appends
                                                        // the column label followed by the old and new
                                                        // values, A and B.
                                                        changeLog += $"{settingLabel}从{oldValue}改为{newValue}";
                                                    }
                                                }
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                LoginDataTable?.AcceptChanges();
                            }
                        }
                        // Returns the log even when the user row was not found; in that case it is
                        // just the prefix.
                        return changeLog;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
                ret = "服务器内部错误。";
            }
            return ret;
        }
        /// <summary>
        /// Returns seven fields of the user row as strings, with CreateDate formatted as yyyy-MM-dd
        /// HH:mm:ss; Password is left out. An unknown user or any error gives an empty dictionary.
        /// </summary>
        public Dictionary<string, string?> GetSettings(string UserName)
        {
            Dictionary<string, string?> ret = new();
            try
            {
                string filter = " UserName = '" + EscapeFilterValue(UserName) + "'";
                if (LoginDataTable == null) throw new Exception("未找到用户表");
                lock (LoginDataTable)
                {
                    DataRow[] sets = LoginDataTable.Select(filter);
                    if (sets.Length > 0)
                    {
                        ret["NickName"] = LANVONEX.工.转.ToString(sets[0]["NickName"]);
                        ret["Phone"] = LANVONEX.工.转.ToString(sets[0]["Phone"]);
                        ret["Mail"] = LANVONEX.工.转.ToString(sets[0]["Mail"]);
                        ret["Think"] = LANVONEX.工.转.ToString(sets[0]["Think"]);
                        ret["Limit"] = LANVONEX.工.转.ToString(sets[0]["Limit"]);
                        ret["Paid"] = LANVONEX.工.转.ToString(sets[0]["Paid"]);
                        ret["CreateDate"] = LANVONEX.工.转.ToDateTime(sets[0]["CreateDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
            }
            return ret;
        }
        /// <summary>
        /// Requires UserName and the old password to match, plus Mail and Phone when they are
        /// given, so an empty Mail or Phone is not checked. Returns an empty string on success and
        /// a failure message when no row matches.
        /// </summary>
        public string ChangePassword(string UserName, string Mail, string Phone, string oldPass, string newPass)
        {
            string ret = string.Empty;
            try
            {
                string filter = string.Empty;


                filter += " UserName = '" + EscapeFilterValue(UserName) + "'";
                filter += " and ";
                filter += "Password = '" + EscapeFilterValue(oldPass) + "'";
                if (!string.IsNullOrEmpty(Mail))
                {
                    if (!string.IsNullOrEmpty(filter)) filter += " and ";
                    filter += " Mail = '" + EscapeFilterValue(Mail) + "'";
                }
                if (!string.IsNullOrEmpty(Phone))
                {
                    if (!string.IsNullOrEmpty(filter)) filter += " and ";
                    filter += "Phone = '" + EscapeFilterValue(Phone) + "'";
                }
                if (LoginDataTable == null) throw new Exception("未找到用户表");
                lock (LoginDataTable)
                {
                    DataRow[] set = LoginDataTable.Select(filter);
                    if (set.Length > 0)
                    {
                        set[0]["Password"] = newPass;
                        // Commits just this row before the save callback persists the table.
                        set[0].AcceptChanges();
                        if (SaveConfiguration != null)
                        {
                            SaveConfiguration();
                        }
                        ret = "";
                    }
                    else
                        ret = "密码修改失败，用户信息错误";
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
                ret = "服务器内部错误。";
            }
            return ret;
        }
        /// <summary>
        /// Replaces the mail and/or phone of the account after checking its name and current
        /// password. Returns an empty string on success.
        /// </summary>
        public string ChangeSecureInfo(string UserName, string Mail, string Phone, string oldPass)
        {
            string ret = string.Empty;
            try
            {
                string filter = string.Empty;


                filter += " UserName = '" + EscapeFilterValue(UserName) + "'";
                filter += " and ";
                filter += "Password = '" + EscapeFilterValue(oldPass) + "'";

                if (LoginDataTable == null) throw new Exception("未找到用户表");
                lock (LoginDataTable)
                {
                    DataRow[] set = LoginDataTable.Select(filter);
                    if (set.Length > 0)
                    {
                        // Empty values keep the stored mail or phone, so either one can be changed
                        // alone.
                        if (!string.IsNullOrEmpty(Mail))
                        {
                            set[0]["Mail"] = Mail;
                        }
                        if (!string.IsNullOrEmpty(Phone))
                        {
                            set[0]["Phone"] = Phone;
                        }
                        set[0].AcceptChanges();
                        if (SaveConfiguration != null)
                        {
                            SaveConfiguration();
                        }
                        ret = "";
                    }
                    else
                        ret = "修改失败，用户信息错误";
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
                ret = "服务器内部错误。";
            }
            return ret;
        }
        /// <summary>
        /// Returns the user name and expiry of the token matching both the code and the station.
        /// When none matches or the lookup fails, it returns an empty name with DateTime.MinValue.
        /// It does not compare the expiry with the current time; that is left to the caller.
        /// </summary>
        public KeyValuePair<string, DateTime> CheckAuthGUID(string Station, string GUID)
        {
            string UserName = string.Empty;
            DateTime ExpireTime = new();
            try
            {
                string filter = $" AuthCode = '{EscapeFilterValue(GUID)}' And Station = '{EscapeFilterValue(Station)}'";
                DataRow[] set = DataSets.Tables[Tables.Split(',')[1]].Select(filter);
                if (set != null && set.Length > 0)
                {
                    UserName = LANVONEX.工.转.ToString(set[0]["UserName"]);
                    ExpireTime = LANVONEX.工.转.ToDateTime(set[0]["ExpireTime"]);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {

                }
            }
            return new KeyValuePair<string, DateTime>(UserName, ExpireTime);
        }

        /// <summary>
        /// 更新过期时间
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="UserGUID"></param>
        /// <returns></returns>
        public string MakeNewAuthGUID(string Station, string UserName, string UserGUID = "")
        {
            // Trims this user's tokens, then adds a new token row. Returns guid|expiry when it
            // made the GUID itself, or just the expiry when one was passed in.
            string ret = string.Empty;
            string filter = string.Empty;
            // Throws when the token table is missing, and callers catch the exception as their own
            // error.
            var table = DataSets?.Tables[Tables.Split(',')[1]];
            if (table == null) throw new Exception("令牌获取失败");
            // All three steps run under one lock on the token table, which Logout also takes, so
            // trimming and inserting cannot interleave with a removal.
            lock (table)
            {
                try
                {
                    filter = $" UserName = '{EscapeFilterValue(UserName)}'  And Station = '{EscapeFilterValue(Station)}'";
                    // Before the new token is added, removes the first matching row in each round
                    // until fewer than ten tokens remain for this user and station. For example,
                    // 12 rows lose 3, and the count is 10 once the new token is in.
                    while (true)
                    {
                        DataRow[] sets = table.Select(filter);
                        if (sets == null || sets.Length < 10) break;
                        table.Rows.Remove(sets[0]);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while trimming is logged and the method goes on to the later
                    // steps.
                    LANVONEX.工.Log(ex);
                }
                try
                {
                    filter = " UserName = '" + EscapeFilterValue(UserName) + "' ";
                    DataRow[] set = table.Select(filter);
                    if (set != null)
                    {
                        // Groups the user's tokens by station in order of first appearance, so the
                        // last group belongs to the station that first appears latest in the
                        // selected rows.
                        var grouped = set.GroupBy(r => new { Station = r["Station"].ToString() });
                        // When this station already has tokens, whole station groups are removed
                        // from the end while more than three stations remain.
                        if (grouped.Where(g => g.Key.Station == Station).Any() && grouped.Count() > 3)
                        {
                            do
                            {
                                var lastStationGroup = grouped.LastOrDefault();
                                if (lastStationGroup != null && lastStationGroup.Key.Station != Station)
                                {
                                    foreach (DataRow row in lastStationGroup)
                                    {
                                        table.Rows.Remove(row);
                                    }
                                    // Reselects and regroups after each removal so the next count
                                    // sees the shrunken table.
                                    set = table.Select(filter);
                                    grouped = set.GroupBy(r => new { Station = r["Station"].ToString() });
                                }
                            } while (grouped.Count() > 3);
                        }
                        else if (!grouped.Where(g => g.Key.Station == Station).Any() && grouped.Count() >= 3)
                        {
                            // For a station new to this user, whole station groups are removed
                            // from the end until fewer than three remain, leaving room for this
                            // one. For example, with stations A, B and C and a new D, C is removed
                            // and D then joins A and B.
                            do
                            {
                                var lastStationGroup = grouped.LastOrDefault();
                                if (lastStationGroup != null)
                                {
                                    foreach (DataRow row in lastStationGroup)
                                    {
                                        table.Rows.Remove(row);
                                    }
                                    set = table.Select(filter);
                                    grouped = set.GroupBy(r => new { Station = r["Station"].ToString() });
                                }
                            } while (grouped.Count() >= 3);
                        }
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    // Each token is valid for 14 days from the moment it is issued.
                    DateTime time = DateTime.Now.AddDays(14);
                    string guid = UserGUID;
                    // A GUID is generated only when the caller passes none.
                    if (string.IsNullOrEmpty(guid)) guid = Guid.NewGuid().ToString();
                    DataRow row = table.NewRow();
                    row["UserName"] = UserName;
                    row["AuthCode"] = guid;
                    row["Station"] = Station;
                    row["ExpireTime"] = time;
                    table.Rows.Add(row);
                    table.AcceptChanges();
                    // The GUID and a bar separator lead the reply only when this method made the
                    // GUID; if this step fails, the method returns an empty string.
                    if (string.IsNullOrEmpty(UserGUID))
                        ret = $"{guid}|";
                    ret += time.ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception ex)
                {
                    try
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    }
                    catch
                    {

                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Queries the LoginAuthCodeList table through the SQL backend rather than the in-memory
        /// DataSet. Returns an empty table when the backend is not a YData_Sql, has no connection,
        /// or the query fails.
        /// </summary>
        public DataTable GetLoggedDevices(string UserName)
        {
            DataTable ret = new DataTable();
            try
            {
                if (sqlInstance != null && sqlInstance.SqlConnect != null)
                {
                    // Applies the same quote doubling used for filters to the SQL string literal.
                    string sql = "Select * from LoginAuthCodeList where UserName = '" + EscapeFilterValue(UserName) + "'";
                    ret = sqlInstance.SqlConnect.Fill(sql);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            return ret;
        }
        
        /// <summary>
        /// A three-argument call binds to this overload rather than the string-returning one,
        /// because C# prefers the candidate that needs no default argument. It reuses the password
        /// path but returns a LoginResponse with the user name, expiry and token.
        /// </summary>
        public async Task<Response<LoginResponse>> CheckLogin(string UserName, string Password, string Station)
        {
            Response<LoginResponse> response = new();
            // The work runs on a thread-pool task that is awaited, so the caller's thread does not
            // block on the lock below.
            await Task.Run(() =>
            {
                try
                {
                    string ret = string.Empty;
                    // A fresh GUID is made for every call and becomes the token.
                    string UserGUID = Guid.NewGuid().ToString();
                    string filter = string.Empty;
                    filter += " (UserName = '" + EscapeFilterValue(UserName) + $"' OR Mail = '{EscapeFilterValue(UserName)}' OR Phone = '{EscapeFilterValue(UserName)}')";
                    filter += " and ";
                    filter += "Password = '" + EscapeFilterValue(Password) + "'";
                    if (LoginDataTable == null) throw new Exception("未找到用户表");
                    lock (LoginDataTable)
                    {
                        DataRow[] set = LoginDataTable.Select(filter);
                        if (set.Length == 0)
                        {
                            ret = "用户名或密码错误";
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(UserGUID))
                            {
                                ret = "Cannot access without GUID";
                            }
                            else
                            {
                                UserName = LANVONEX.工.转.ToString(set[0]["UserName"]);
                                // The GUID is passed in, so MakeNewAuthGUID returns only the
                                // expiry text, and element 0 after splitting on the bar is that
                                // text.
                                string[] expireParts = MakeNewAuthGUID(Station, UserName, UserGUID).Split('|');//刷新凭证
                                LoginResponse res = new LoginResponse
                                {
                                    UserName = UserName,
                                    ExpireTime = LANVONEX.工.ToDateTime(expireParts[0]),
                                    Token = UserGUID
                                };
                                response.Ok(res);
                            }
                        }
                    }
                    // A failed sign-in leaves the response without Ok and carries the failure
                    // message.
                    if (!string.IsNullOrEmpty(ret))
                    {
                        response.message = ret;
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    }
                    catch
                    {

                    }
                    // Unlike the string overload, this appends the exception text to the error
                    // message.
                    response.message = "服务器内部错误:" + ex.Message;
                }
            });
            return response;
        }
    }
}
