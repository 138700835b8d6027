/*
 * Serves user-class data from a DataSet supplied by the GetDataSet delegate, whose tables are read
 * by position: 0 as UserClass, 1 as ClassFunctions and 2 as ClassKeys. Every property read calls
 * the delegate again, so the delegate decides whether callers share one DataSet. GetDetail builds
 * an editable YClassDataDetail over a class row, and SetDetail writes its function and key copies
 * back by replacing that class's rows. FetchClasses, GetFunctions, GetUserClass and GetClassRow
 * read permissions, and ConsumeKeyAndGetClass marks an unused key with a user and returns the
 * key's class.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using LANVONEX;

namespace BlazorSystem.Server.Components
{
    public class YClassData : BlazorSystem.Shared.Service.Service
    {
        /// <summary>
        /// This is an object method that sets a static member, so the last YClassData to call it
        /// decides the instance that all objects see.
        /// </summary>
        public void SetInstance(IYClassData parent)
        {
            instance = parent;
        }

        public new static IYClassData instance { get; private set; }
        /// <summary>
        /// Yields null whenever instance is not a YData_Sql.
        /// </summary>
        static YData_Sql sqlInstance { get => instance as YData_Sql; }

        public string DataName => "LoginData";

        /// <summary>
        /// The names appear in the same order as the indexes 0, 1 and 2 that the table properties
        /// below use.
        /// </summary>
        public string Tables { get; } = $"UserClass,ClassFunctions,ClassKeys";  // 并用 , 分隔

        public event Func<DataTable>? GetFullFunctionTable;

        /// <summary>
        /// Invokes GetDataSet on every read; when no delegate is set, the result is null and the
        /// table properties fall back as shown below.
        /// </summary>
        protected DataSet? DataSets => GetDataSet?.Invoke();

        /// <summary>
        /// UserClass never returns null: with no DataSet it is an empty table without columns, so a
        /// ClassName filter on it throws. ClassFunctions and ClassKeys return null in that case,
        /// and a DataSet with fewer than three tables makes the index throw.
        /// </summary>
        public DataTable UserClass => DataSets?.Tables[0] ?? new DataTable();
        protected DataTable? ClassFunctions => DataSets?.Tables[1];
        protected DataTable? ClassKeys => DataSets?.Tables[2];

        public Shared.Data.EnsureTableColumnEvent EnsureTableColumn { get; set; }
        public Func<bool> SaveConfiguration { get; set; }
        public Func<DataSet> GetDataSet { get; set; }

        /// <summary>
        /// Asks the EnsureTableColumn callback for each expected column and its type; an unknown
        /// table name or a missing callback does nothing. The flags are int columns here, while
        /// YClassDataDetail's blank row uses bool for the same names.
        /// </summary>
        public void EnsureFullTable(string tableName)
        {
            if (EnsureTableColumn == null)
                return;

            switch (tableName)
            {
                case "UserClass":
                    EnsureTableColumn(tableName, "ClassName", typeof(string));
                    EnsureTableColumn(tableName, "ClassDescription", typeof(string));
                    EnsureTableColumn(tableName, "IsStop", typeof(int));
                    EnsureTableColumn(tableName, "LimitString", typeof(string));
                    EnsureTableColumn(tableName, "PayPlan", typeof(int));
                    EnsureTableColumn(tableName, "DefPlan", typeof(int));
                    break;
                case "ClassFunctions":
                    EnsureTableColumn(tableName, "ClassName", typeof(string));
                    EnsureTableColumn(tableName, "FunctionName", typeof(string));
                    EnsureTableColumn(tableName, "Allow", typeof(int));
                    break;
                case "ClassKeys":
                    EnsureTableColumn(tableName, "ClassName", typeof(string));
                    EnsureTableColumn(tableName, "KeyUser", typeof(string));
                    EnsureTableColumn(tableName, "KeyUsedTime", typeof(DateTime));
                    EnsureTableColumn(tableName, "KeyName", typeof(string));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// GetFullFunctionTable is an event, so when several handlers are attached only the last
        /// handler's table is used. The live UserClass, ClassFunctions and ClassKeys tables are
        /// passed on, and YClassDataDetail may add rows to them.
        /// </summary>
        public YClassDataDetail GetDetail(DataRow row)
        {
            DataTable fullfunctionTable = null;
            if (GetFullFunctionTable != null)
            {
                fullfunctionTable = GetFullFunctionTable();
            }
            return new YClassDataDetail(row, UserClass, ClassFunctions, ClassKeys, fullfunctionTable);
        }

        /// <summary>
        /// Copies a detail's function and key tables into the shared tables under the detail's
        /// current ClassName. AcceptChanges on coreRow first commits the edits already made in that
        /// row.
        /// </summary>
        public void SetDetail(YClassDataDetail detail)
        {
            if (detail != null)
                detail.coreRow.AcceptChanges();

            try
            {
                string ClassName = "";
                if (detail != null && ClassFunctions != null && ClassKeys != null)
                {
                    ClassName = 工.转.ToString(detail.coreRow["ClassName"]);

                    // SetSubDetail replaces rather than merges: it removes every target row with
                    // this ClassName, then appends a copy of each source row. It returns true in
                    // every case, and the callers ignore the result.
                    Func<DataTable, DataTable, bool> SetSubDetail = (from, to) =>
                    {
                        try
                        {
                            if (to != null)
                            {
                                // Rows.Remove takes rows out of the collection instead of marking
                                // them Deleted, and each added row is accepted below, so the table
                                // ends with no pending changes for this class.
                                to.AcceptChanges();
                                var delrows = to.Select($"ClassName='{ClassName.Replace("'", "''")}'");
                                if (delrows != null && delrows.Length > 0)
                                {
                                    foreach (var row in delrows)
                                    {
                                        try
                                        {
                                            to.Rows.Remove(row);
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                                        }
                                    }
                                }
                                // The inner id column name comes from instance. Each copied row
                                // gets 0 in that column, so no copy keeps the source row's id
                                // value.
                                var innerid = instance?.DB_InnerID(to.TableName) ?? "";
                                foreach (DataRow sourceRow in from.Rows)
                                {
                                    DataRow row = to.NewRow();

                                    try
                                    {
                                        // Values are copied by position, so from and to must list
                                        // their columns in the same order. A failed copy is
                                        // logged, and the row is still added with its id and
                                        // ClassName set.
                                        row.ItemArray = sourceRow.ItemArray.ToArray();
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                                    }
                                    row[innerid] = 0;
                                    row["ClassName"] = ClassName;
                                    to.Rows.Add(row);
                                    row.AcceptChanges();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        }
                        return true;
                    };
                    SetSubDetail(detail.dtFunctions, ClassFunctions);
                    SetSubDetail(detail.dtKeys, ClassKeys);

                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Groups ClassFunctions rows by class. The first row seen for a class creates its
        /// ClassInfo, taking description, PayPlan and DefPlan from the first matching UserClass row
        /// or using defaults if there is none. The first row seen for each function name fixes its
        /// Allow, and later duplicates are skipped. Classes with no function rows are left out, and
        /// a row that throws is logged and skipped.
        /// </summary>
        public Dictionary<string, Shared.Models.ClassInfo> FetchClasses()
        {
            var classes = new Dictionary<string, Shared.Models.ClassInfo>();
            try
            {
                if (ClassFunctions != null && UserClass != null)
                {
                    foreach (DataRow row in ClassFunctions.Rows)
                    {
                        try
                        {
                            string ClassName = 工.转.ToString(row["ClassName"]);
                            string ClassDescription = "";
                            bool PayPlan = false;
                            bool DefPlan = false;
                            if (UserClass != null)
                            {
                                var classRows = UserClass.Select($"ClassName='{ClassName.Replace("'", "''")}'");
                                if (classRows != null && classRows.Length > 0)
                                {
                                    ClassDescription = 工.转.ToString(classRows[0]["ClassDescription"]);
                                    PayPlan = 工.转.ToBool(classRows[0]["PayPlan"]);
                                    DefPlan = 工.转.ToBool(classRows[0]["DefPlan"]);
                                }
                            }


                            string functionName = 工.转.ToString(row["FunctionName"]);
                            bool allow = 工.转.ToBool(row["Allow"]);

                            if (!classes.ContainsKey(ClassName))
                            {
                                classes.Add(ClassName, new Shared.Models.ClassInfo());
                                classes[ClassName].ClassName = ClassName;
                                classes[ClassName].ClassDescription = ClassDescription;
                                classes[ClassName].PayPlan = PayPlan;
                                classes[ClassName].DefPlan = DefPlan;
                            }
                            if (!classes[ClassName].Functions.ContainsKey(functionName))
                            {
                                classes[ClassName].Functions.Add(functionName, new Shared.Models.FunctionInfo());
                                classes[ClassName].Functions[functionName].FunctionName = functionName;
                                classes[ClassName].Functions[functionName].Allow = allow;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            return classes;
        }



        /// <summary>
        /// Takes the first key row with this KeyName whose KeyUser is null or empty, writes
        /// UserName and the local time into it, and returns its ClassName. AcceptChanges commits
        /// the edit immediately. An unknown or already used key leaves the result as an empty
        /// string; for example, key A'B is searched as KeyName='A''B'.
        /// </summary>
        public string ConsumeKeyAndGetClass(string Key, string UserName)
        {
            string ClassName = "";
            try
            {
                var safeKey = Key?.Replace("'", "''");
                var keyRows = ClassKeys?.Select($"KeyName='{safeKey}' and ISNULL(KeyUser,'') = ''");
                if (keyRows != null && keyRows.Length > 0)
                {
                    ClassName = keyRows[0]["ClassName"]?.ToString() ?? "";
                    keyRows[0].BeginEdit();
                    keyRows[0]["KeyUser"] = UserName;
                    keyRows[0]["KeyUsedTime"] = DateTime.Now;
                    keyRows[0].AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            return ClassName;

        }

        /// <summary>
        /// Returns one object for each row of the class, including denied functions, whereas
        /// UserClass keeps only allowed ones. ClassFunctions does not override equality, so the
        /// HashSet keeps duplicate rows as separate entries. Building the objects from live rows
        /// can add columns to the shared table.
        /// </summary>
        public HashSet<BlazorSystem.Server.Components.ClassFunctions> GetFunctions(string ClassName)
        {
            HashSet<ClassFunctions> functions = new HashSet<ClassFunctions>();

            try
            {
                if (ClassFunctions != null)
                {
                    var rows = ClassFunctions.Select($"ClassName='{ClassName?.Replace("'", "''")}'");
                    foreach (var row in rows)
                    {
                        ClassFunctions item = new ClassFunctions(row);
                        functions.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }
            return functions;
        }

        /// <summary>
        /// Works on copies: a separate copy of the class row and a copy of the whole ClassFunctions
        /// table, so the column additions made while building ClassFunctions objects never reach
        /// the shared tables. Returns null when the class or the table is missing, or when anything
        /// throws.
        /// </summary>
        public UserClass? GetUserClass(string ClassName)
        {
            UserClass? userClass = null;

            try
            {
                var classRow = GetClassRow(ClassName);
                var ClassFunctionTable = GetClassFunctionTable();

                if (classRow != null && ClassFunctionTable != null)
                {
                    userClass = new UserClass(classRow, ClassFunctionTable);
                }
            }
            catch (Exception)
            {
            }
            return userClass;
        }


        public DataTable? GetClassFunctionTable()
        {
            return ClassFunctions?.Copy();
        }

        /// <summary>
        /// When several rows share the name, the first match is taken and copied by
        /// 工.数据.安全复制DataRow为独行DataRow. Any exception, such as a missing ClassName column, returns
        /// null.
        /// </summary>
        public DataRow? GetClassRow(string ClassName)
        {
            DataRow? classRow = null;

            try
            {
                var matchingRows = UserClass.Select($"ClassName = '{ClassName?.Replace("'", "''")}'");

                if (matchingRows != null && matchingRows.Length > 0)
                {
                    classRow = 工.数据.安全复制DataRow为独行DataRow(matchingRows[0]);
                }
            }
            catch (Exception)
            {
            }

            return classRow;
        }


    }
}
