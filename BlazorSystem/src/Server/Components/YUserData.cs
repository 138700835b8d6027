/*
 * Holds each user's plans (classes), consumption records and action log. The data lives in tables
 * of a DataSet obtained through GetDataSet, and in SQL reached through the static instance when
 * that instance is a YData_Sql. The host sets the delegates and calls Put(YUserDataParameters)
 * before LoadConfig, which reloads LoginUserClass from SQL and builds one PrivilegeUser per user
 * from its rows. PrivilegeUser objects receive pay, RecordConsumption and RemoveClass as
 * callbacks; the plan callbacks write to SQL and reload the in-memory table. Consumption and
 * action rows are added to the DataSet tables, while the report methods query SQL.
 */
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LANVONEX;

namespace BlazorSystem.Server.Components
{
    public class YUserData : Shared.Service.Service
    {
        /// <summary>
        /// Sets the static instance, so every YUserData in the process sees the last parent passed
        /// here.
        /// </summary>
        public void SetInstance(IUserData parent)
        {
            instance = parent;
        }

        public static IUserData instance { get; private set; }
        /// <summary>
        /// Null when the parent is not a YData_Sql; every SQL read and write below then does
        /// nothing or returns an empty result.
        /// </summary>
        static YData_Sql? sqlInstance => instance as YData_Sql;
        public string DataName => "LoginData";

        public string Tables => "ServiceConsumption,ActionLog,LoginUserClass";

        /// <summary>
        /// Evaluated on each access, so it follows whatever DataSet the delegate returns at that
        /// moment; null when no delegate is set.
        /// </summary>
        protected DataSet? DataSets
        {
            get
            {
                if (GetDataSet != null)
                {
                    return GetDataSet.Invoke();
                }
                else { return null; }

            }
        }
        public EnsureTableColumnEvent EnsureTableColumn { get; set; }
        public Func<bool>? SaveConfiguration { get; set; }
        public Func<DataSet> GetDataSet { get; set; }
        /// <summary>
        /// Declares each table's columns through the EnsureTableColumn callback, matching the
        /// columns that RecordConsumption, LogAction and AddUserClass write. An unknown table name
        /// or a missing callback does nothing.
        /// </summary>
        public void EnsureFullTable(string tableName)
        {
            if (EnsureTableColumn != null)
            {
                switch (tableName)
                {
                    case "ServiceConsumption":
                        EnsureTableColumn(tableName, "UserName", typeof(string));
                        EnsureTableColumn(tableName, "ServiceName", typeof(string));
                        EnsureTableColumn(tableName, "ModelName", typeof(string));
                        EnsureTableColumn(tableName, "UsingDate", typeof(DateTime));
                        EnsureTableColumn(tableName, "Prompt", typeof(int));
                        EnsureTableColumn(tableName, "Completion", typeof(int));
                        EnsureTableColumn(tableName, "Total", typeof(int));
                        EnsureTableColumn(tableName, "Station", typeof(string));
                        break;
                    case "ActionLog":
                        EnsureTableColumn(tableName, "UserName", typeof(string));
                        EnsureTableColumn(tableName, "ActionName", typeof(string));
                        EnsureTableColumn(tableName, "ActionBrief", typeof(string));
                        EnsureTableColumn(tableName, "ActionDate", typeof(DateTime));
                        EnsureTableColumn(tableName, "Tags", typeof(string));
                        EnsureTableColumn(tableName, "Station", typeof(string));
                        break;
                    case "LoginUserClass":
                        EnsureTableColumn(tableName, "UserName", typeof(string));
                        EnsureTableColumn(tableName, "ClassType", typeof(string));
                        EnsureTableColumn(tableName, "ExecutionString", typeof(string));
                        EnsureTableColumn(tableName, "InstanceGUID", typeof(string));
                        break;
                }


            }

        }
        public void LoadConfig(bool reload, bool isInDataSet)
        {
            try
            {
                // Nothing is loaded when the DataSet or its LoginUserClass table is missing.
                if (LoginUserClass != null)
                {
                    // Refreshed from SQL first, so the users are built from the plans the database
                    // holds now.
                    ReloadLoginUserClass();
                    // Grouping gives one PrivilegeUser per UserName holding all of that user's
                    // plan rows; for example, three rows for two users build two users, one of
                    // them with two classes.
                    var userGroups = from row in LoginUserClass.AsEnumerable()
                                     group row by row.Field<string>("UserName") into userGroup
                                     select new { UserName = userGroup.Key, Users = userGroup.ToList() };
                    foreach (var user in userGroups)
                    {
                        PrivilegeUser privilegeUser = new PrivilegeUser(user.UserName, GetFunctionList(),
                            pay, RecordConsumption, RemoveClass);

                        foreach (DataRow userRow in user.Users)
                        {
                            string ClassType = LANVONEX.工.转.ToString(userRow["ClassType"]);
                            string ExecutionString = LANVONEX.工.转.ToString(userRow["ExecutionString"]);
                            string InstanceGUID = LANVONEX.工.转.ToString(userRow["InstanceGUID"]);
                            privilegeUser.AddClass(GenerateUserClass(ClassType, ExecutionString), InstanceGUID);
                        }
                        // Users are added on each call; the set is not cleared here first.
                        privilegeUsers.Add(privilegeUser);
                    }
                }
            }
            catch (Exception ex)
            {
                LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Any value that is not a YUserDataParameters is ignored, and the previous parameters stay
        /// in place.
        /// </summary>
        public void Put(object value)
        {
            if (value is YUserDataParameters parameters)
            {
                ParameterInstance = parameters;
            }
        }
        YUserDataParameters? ParameterInstance { get; set; }
        /// <summary>
        /// Returns null when no parameters or no delegate are set; the public RecordConsumption
        /// substitutes an empty set in that case.
        /// </summary>
        private IEnumerable<AIServiceConnectionItem> GetFunctionList()
        {
            if (ParameterInstance != null && ParameterInstance.GetFunctionListEvent != null)
            {
                return ParameterInstance.GetFunctionListEvent();
            }
            return null;
        }

        /// <summary>
        /// Returns false, meaning not paid, when no pay delegate is available.
        /// </summary>
        private bool pay(string UserName, AskResult result)
        {
            return ParameterInstance != null && ParameterInstance.payEvent != null && ParameterInstance.payEvent(UserName, result);
        }

        /// <summary>
        /// Falls back to a one-row table with the plan columns and every value DBNull when the
        /// delegate is missing or returns null.
        /// </summary>
        private DataRow GetUserClassRow(string ClassName)
        {
            if (ParameterInstance != null && ParameterInstance.GetUserClassRowEvent != null)
            {
                DataRow? dataRow = ParameterInstance.GetUserClassRowEvent(ClassName);
                if (dataRow != null)
                {
                    return dataRow;
                }
            }
            DataTable tableClass =
              new DataTable()
              {
                  Columns =
              {
                    { "ClassName" ,typeof(string)},
                    { "ClassDescription" ,typeof(string) },
                    { "IsStop" ,typeof(bool)},
                    { "LimitString",typeof(string)},
                    { "PayPlan",typeof(bool)}
              }
              };
            DataRow newrow = tableClass.NewRow();
            tableClass.Rows.Add(newrow);
            return newrow;
        }

        /// <summary>
        /// A non-null table from the delegate is returned unchanged; otherwise the result is an
        /// empty table with only a ClassName column.
        /// </summary>
        private DataTable ClassFunctionTable(string ClassName)
        {
            DataTable dataTable = new DataTable();
            if (ParameterInstance != null && ParameterInstance.ClassFunctionTableEvent != null)
            {
                dataTable = ParameterInstance.ClassFunctionTableEvent(ClassName);
                if (dataTable != null)
                {
                    return dataTable;
                }
            }
            if (dataTable == null)
            {
                dataTable = new DataTable();
            }
            dataTable.Columns.Add("ClassName", typeof(string));
            return dataTable;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal: O'Neil becomes
        /// O''Neil, and null becomes "".
        /// </summary>
        private static string SqlText(string? value)
        {
            return value?.Replace("'", "''") ?? "";
        }

        protected DataTable? ServiceConsumption => DataSets?.Tables["ServiceConsumption"];
        public string RecordConsumption(string Station, string UserName, string ServiceName, string ModelName, AskResult askResult)
        {
            try
            {
                decimal priceRate = 0;
                // The price rate comes from the first connection item whose AIServicesName
                // matches, and is 0 when none does.
                var serviceItems = (GetFunctionList() ?? new HashSet<AIServiceConnectionItem>()).Where(a => a.AIServicesName == ServiceName);
                if (serviceItems.Any())
                {
                    priceRate = serviceItems.First().GetPriceRate(ModelName);
                }
                // Set before Consumpt so that the user's charge sees this rate.
                askResult.PriceRate = priceRate;
                var privilegeUser = privilegeUsers.Where(f => f.UserName == UserName);
                if (privilegeUser.Any())
                {
                    privilegeUser.First().Consumpt(ServiceName, askResult);
                }
                // The row is written only when the table exists. AcceptChanges marks it Unchanged,
                // so DataSet change tracking will not report it as added. The method returns ""
                // even on failure.
                if (ServiceConsumption != null)
                {
                    DataRow row = ServiceConsumption.NewRow();
                    row["UserName"] = UserName;
                    row["ServiceName"] = ServiceName;
                    row["ModelName"] = ModelName;
                    row["UsingDate"] = DateTime.Now;
                    row["Prompt"] = askResult.Prompt;
                    row["Completion"] = askResult.Completion;
                    row["Total"] = askResult.Total;
                    row["Station"] = Station;
                    ServiceConsumption.Rows.Add(row);
                    row.AcceptChanges();
                }

            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log($"{ex.Message}:{ex.StackTrace}");
                }
                catch { }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads from SQL, newest first, not from the in-memory table; returns an empty table when
        /// there is no SQL connection or the query fails.
        /// </summary>
        public DataTable GetConsumptionReport(string UserName)
        {
            DataTable consumptionTable = new DataTable();

            try
            {
                if (sqlInstance != null && sqlInstance.SqlConnect != null)
                {

                    string sql = $"Select * from ServiceConsumption where UserName = '{SqlText(UserName)}' Order by UsingDate Desc";
                    consumptionTable = sqlInstance.SqlConnect.Fill(sql);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            return consumptionTable;
        }


        protected DataTable? ActionLog => DataSets?.Tables["ActionLog"];
        public string LogAction(string Station, string UserName, string ActionName, string ActionBrief, List<string> Tags)
        {
            try
            {
                if (ActionLog != null)
                {
                    DataRow row = ActionLog.NewRow();
                    row["UserName"] = UserName;
                    row["ActionName"] = ActionName;
                    row["ActionBrief"] = ActionBrief;
                    row["Station"] = Station;
                    row["ActionDate"] = DateTime.Now;
                    // Tags are joined by single spaces, with no separator for empty tags:
                    // ["a","","b"] gives "a b", and null Tags give "".
                    string strTags = "";
                    if (Tags != null)
                    {
                        foreach (string tag in Tags)
                        {
                            if (!string.IsNullOrEmpty(tag) && !string.IsNullOrEmpty(strTags))
                            {
                                strTags += " ";
                            }
                            strTags += tag;
                        }
                    }
                    row["Tags"] = strTags;
                    ActionLog.Rows.Add(row);
                    row.AcceptChanges();
                    ActionLog.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log($"{ex.Message}:{ex.StackTrace}");
                }
                catch { }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as GetConsumptionReport for ActionLog, ordered by ActionDate newest first.
        /// </summary>
        public DataTable GetLogActionReport(string UserName)
        {
            DataTable actionLogTable = new DataTable();
            try
            {
                if (sqlInstance != null && sqlInstance.SqlConnect != null)
                {

                    string sql = $"Select * from ActionLog where UserName = '{SqlText(UserName)}' Order by ActionDate Desc";
                    actionLogTable = sqlInstance.SqlConnect.Fill(sql);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            return actionLogTable;
        }

        protected DataTable? LoginUserClass => DataSets?.Tables["LoginUserClass"];
        /// <summary>
        /// The plans as the database holds them now: the store may hold the rows already, so they
        /// are replaced, not doubled, and not written back.
        /// </summary>
        private void ReloadLoginUserClass()
        {
            string sql = $"Select * from LoginUserClass";
            // With no SQL instance the result is null and the in-memory table is left untouched.
            DataTable? dataTable = sqlInstance?.SqlConnect?.Fill(sql);
            if (dataTable != null && LoginUserClass != null)
            {
                LoginUserClass.Clear();
                LoginUserClass.Merge(dataTable);
            }
        }
        /// <summary>
        /// PrivilegeUser callback that stores a plan's updated ExecutionString in SQL. The Where
        /// clause matches only user and class type, so every instance of that class for the user
        /// gets the same string; the in-memory table is not reloaded here.
        /// </summary>
        private void RecordConsumption(string UserName, string ClassName, string ExecutionString)
        {
            try
            {
                string sql = $"Update LoginUserClass Set ExecutionString = '{SqlText(ExecutionString)}' Where UserName = '{SqlText(UserName)}' and ClassType = '{SqlText(ClassName)}'";
                sqlInstance?.SqlConnect?.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Deletes one plan instance, identified by user, class type and GUID, then reloads the
        /// table; returns true even when the delete throws.
        /// </summary>
        private bool RemoveClass(string UserName, string ClassName, string ClassInstanceGUID)
        {
            try
            {
                string sql = $"Delete from LoginUserClass Where UserName = '{SqlText(UserName)}' and ClassType = '{SqlText(ClassName)}' and InstanceGUID = '{SqlText(ClassInstanceGUID)}'";
                sqlInstance?.SqlConnect?.ExecuteNonQuery(sql);
                ReloadLoginUserClass();
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            return true;
        }
        /// <summary>
        /// An empty GUID is replaced by a new one. Only users already in privilegeUsers get a plan.
        /// A row is inserted only when AddClass returns a class, and it stores that class's
        /// ExecutionString rather than the argument.
        /// </summary>
        private void AddUserClass(string userName, string className, string InstanceGUID = "", string ExecutionString = "")
        {
            if (string.IsNullOrEmpty(InstanceGUID))
            {
                InstanceGUID = Guid.NewGuid().ToString();
            }
            var privilegeUser = privilegeUsers.Where(u => u.UserName == userName);
            if (privilegeUser.Any())
            {
                UserClassName? userClass = privilegeUser.First().AddClass(GenerateUserClass(className, ExecutionString), InstanceGUID);
                if (userClass != null)
                {
                    string sql = $"Insert into LoginUserClass (UserName,ClassType,ExecutionString,InstanceGUID) " +
$"values ('{SqlText(userName)}','{SqlText(className)}','{SqlText(userClass.ExecutionString)}','{SqlText(InstanceGUID)}')";
                    sqlInstance?.SqlConnect?.ExecuteNonQuery(sql);
                    ReloadLoginUserClass();
                }
            }
        }
        /// <summary>
        /// Builds a plan from its class row and function table; a non-empty ExecutionString
        /// overrides the LimitString taken from the class row, and an empty one keeps it.
        /// </summary>
        private UserClass GenerateUserClass(string className, string ExecutionString = "")
        {
            UserClass userClass = new UserClass(GetUserClassRow(className), ClassFunctionTable(className));
            if (!string.IsNullOrEmpty(ExecutionString))
            {
                userClass.LimitString = ExecutionString;
            }
            return userClass;
        }

        /// <summary>
        /// Filled by LoadConfig and AddNewUserClass; Available, RecordConsumption and AddUserClass
        /// look users up here by name and take the first match.
        /// </summary>
        private HashSet<PrivilegeUser> privilegeUsers = new HashSet<PrivilegeUser>();

        /// <summary>
        /// Adds the user to privilegeUsers before calling AddUserClass, which adds plans only to
        /// users it finds there. The first class marked DefPlan is used; with none, the name stays
        /// "" and is still passed on.
        /// </summary>
        public void AddNewUserClass(string userName)
        {
            PrivilegeUser privilegeUser = new PrivilegeUser(userName, GetFunctionList(),
                pay, RecordConsumption, RemoveClass);
            privilegeUsers.Add(privilegeUser);
            string ClassName = "";
            if(GetClasses!=null)
            {
                var classes = GetClasses().Values.Where(f => f.DefPlan);
                if(classes!=null && classes.Any())
                {
                    ClassName = classes.First().ClassName;
                }
            }
AddUserClass(userName, ClassName);
        }
        /// <summary>
        /// Adds a plan only when the key resolves to a non-empty class name; a failing lookup is
        /// logged and adds nothing.
        /// </summary>
        public void AddUserKey(string userName, string Key)
        {
            string ClassName = "";
            try
            {
                ClassName = YClassData.instance?.ConsumeKeyAndGetClass(Key, userName) ?? "";
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            if (!string.IsNullOrEmpty(ClassName))
            {
                AddUserClass(userName, ClassName);
            }
        }
        private Dictionary<string, HashSet<string>> GetOutdatedList(string userName)
        {
            Dictionary<string, HashSet<string>> servicesList = new();
            return servicesList;
        }

        private Dictionary<string, HashSet<string>> GetBuildList(string userName)
        {
            Dictionary<string, HashSet<string>> servicesList = new();
            return servicesList;
        }


        /// <summary>
        /// Set by the host; while it is null, GetAccountClasses and AddNewUserClass see no classes.
        /// </summary>
        public Func<Dictionary<string, ClassInfo>> GetClasses { get; set; }

        /// <summary>
        /// Lists the ClassInfo for each of the user's LoginUserClass rows, in row order. Class
        /// types with no ClassInfo are skipped, a failing row is logged without stopping the rest,
        /// and two rows of one class type give that class twice.
        /// </summary>
        public List<AccountClass> GetAccountClasses(string userName)
        {
            List<AccountClass> accountClasses = new List<AccountClass>();
            try
            {
                if (LoginUserClass != null)
                {
                    Dictionary<string, ClassInfo> classes = new Dictionary<string, ClassInfo>();
                    if(GetClasses!=null)
                    {
                        classes = GetClasses();
                    }
                    // DataTable.Select filter expression; doubled quotes keep a name like O'Neil
                    // inside the string literal.
                    var rows = LoginUserClass.Select("UserName='" + SqlText(userName) + "'");
                    foreach (DataRow row in rows)
                    {
                        try
                        {
                            var ClassType = LANVONEX.工.转.ToString(row["ClassType"]);
                            var matchingClasses = classes.Where(item => item.Key == ClassType);
                            if (matchingClasses.Any())
                            {
                                accountClasses.Add(new AccountClass(matchingClasses.First().Value));
                            }
                        }
                        catch (Exception ex)
                        {
                            LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            return accountClasses;
        }

        /// <summary>
        /// False when the user was never loaded or added; otherwise the first matching user's
        /// HasPrivilege decides.
        /// </summary>
        public bool Available(string UserName, string Function)
        {
            var privilegeUsers = this.privilegeUsers.Where(f => f.UserName == UserName);
            return privilegeUsers.Any() && privilegeUsers.First().HasPrivilege(Function);
        }
    }
    /// <summary>
    /// Delegates the host passes through Put. Any of them may be null, and YUserData then falls
    /// back to a null function list, not paid, a blank class row or a ClassName-only table.
    /// </summary>
    public class YUserDataParameters
    {
        public Func<IEnumerable<AIServiceConnectionItem>> GetFunctionListEvent;
        public Func<string, AskResult, bool> payEvent;

        public Func<string, DataRow> GetUserClassRowEvent;

        public Func<string, DataTable> ClassFunctionTableEvent;
    }
}
