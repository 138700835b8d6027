/*
 * Ties the YData cache to a SQL server. The constructor stores the server settings, subscribes the
 * class's own table and column handlers and calls MakeConnection. The LoadConfiguration override
 * runs at most one load at a time, calls the overridable database and table hooks, then hands over
 * to the base load, whose EnsureFullTable step adds an integer ID column to every table. For
 * CachedData tables, the row events keep a pending entry per row in RowChangeRecord: an Add or
 * Change marker or delete SQL. When a row's changes are accepted, the matching statement, built by
 * the overridable generators, is sent through SqlConnect. GetValueString turns values into SQL
 * literals for those generators.
 */
namespace LANVONEX
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// 用于管理 与SQL结合的数据缓存类。
    /// </summary>
    public abstract class YData_Sql : YData
    {
        /// <summary>
        /// 构造函数，可定制数据库服务器名/端口/账号/密码/数据表前缀
        /// </summary>
        /// <param name="DbServer_IP">数据库服务器IP地址</param>
        /// <param name="DbServer_Port">数据库服务器端口</param>
        /// <param name="DbServer_User">数据库服务器操作权限账户</param>
        /// <param name="DbServer_Password">数据库服务器账户密码</param>
        /// <param name="DBServer_Prefix">服务器前缀(数据库服务器对应的数据库库名)</param>
        public YData_Sql(string DbServer_IP, string DbServer_Port, string DbServer_User, string DbServer_Password, string DBServer_Prefix)
        {
            // MakeConnection sets this to true; the base version does so without contacting any
            // server.
            this.ConnectionReady = false;

            // The custom event accessors ignore duplicates, so each handler is registered once per
            // instance.
            this.AddColumnAfter += YData_Sql_AddColumnAfter;
            this.UpdateColumnAfter += YData_Sql_UpdateColumnAfter;
            this.AddTableAfter += YData_Sql_AddTableAfter;


            DBPrefix = DBServer_Prefix;
            // The settings stay readable to subclasses through protected properties; DatabaseName
            // joins the prefix and DataName, e.g. prefix Shop with the default DataName Data gives
            // Shop_Data.
            IP = DbServer_IP;
            Port = DbServer_Port;
            User = DbServer_User;
            Password = DbServer_Password;

            // MakeConnection is virtual and called from the base constructor, so an override runs
            // before the derived constructor body; it gets an empty database name.
            this.MakeConnection(DbServer_IP, DbServer_Port, DbServer_User, DbServer_Password, "");
        }


        /// <summary>
        /// 数据管理方式，建议的模型：存储数据是半自动替换，即服务端数据，每隔固定时间替换一次本地数据集，这样做的目的是加快数据的使用
        /// 如果特定场景需要数据无延时操作，则由数据管理方式为客户端数据模式
        /// 存储数据默认为客户端数据模式 
        /// </summary>
        public virtual YDataSql_Type ManageType { get { return YDataSql_Type.CachedData; } }

        /// <summary>
        /// 加载标志，防止多次运行加载
        /// </summary>
        private bool AutoLoaded = false;
        /// <summary>
        /// 状态锁死，防止多次执行
        /// </summary>
        private int SessionLock = 0;


        /// <summary>
        /// 连接是否正常
        /// </summary>
        public bool ConnectionReady { get; set; }

        /// <summary>
        /// 数据库服务器的IP
        /// </summary>
        protected string IP { get; private set; }
        /// <summary>
        /// 数据库服务器的服务端口
        /// </summary>
        protected string Port { get; private set; }
        /// <summary>
        /// 数据库服务器的用户名
        /// </summary>
        protected string User { get; private set; }
        /// <summary>
        /// 数据库服务器的密码
        /// </summary>
        protected string Password { get; private set; }
        /// <summary>
        /// 前缀，数据库名称前缀部分为共享内容
        /// </summary>
        protected string DBPrefix { get; private set; }



        /// <summary>
        /// 数据库名，仅从MySQL服务器读取，用于区分各个配置
        /// </summary>
        public string DatabaseName { get { return DBPrefix + "_" + DataName; } }

       
        /// <summary>
        /// 内置的数据库ID
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public virtual string DB_InnerID(string tableName) { return tableName + "_YDataID"; }
        
        

        /// <summary>
        /// 创建数据库连接，当数据库连接与数据库服务器建立时执行，所有的数据操作均建立在数据库连接上
        /// </summary>
        /// <param name="DbServer_IP">数据库服务器IP地址</param>
        /// <param name="DbServer_Port">数据库服务器端口</param>
        /// <param name="DbServer_User">数据库服务器操作权限账户</param>
        /// <param name="DbServer_Password">数据库服务器账户密码</param>
        /// <param name="DBServer_DBName">数据库名</param>
        protected virtual void MakeConnection(string DbServer_IP, string DbServer_Port, string DbServer_User, string DbServer_Password, string DBServer_DBName)
        {
            ConnectionReady = true;
        }

        #region 表变化事件

        /// <summary>
        /// Only CachedData tables get row tracking; ServerData tables, or a null table, are left
        /// without handlers.
        /// </summary>
        protected virtual void YData_Sql_AddTableAfter(string tableName, ref DataTable table)
        {
            try
            {
                if (table == null)
                    return;

                if (ManageType != YDataSql_Type.CachedData)
                    return;
                table.RowChanged += Table_RowChanged;
                table.RowDeleting += Table_RowDeleting;
            }
            catch (Exception e)
            {
                try { Logger.Instance.Log(e.Message + ":" + e.StackTrace); } catch { }
            }
        }
        /// <summary>
        /// 记录变动以及对应的SQL指令
        /// </summary>
        Dictionary<DataRow, string> RowChangeRecord = new Dictionary<DataRow, string>();
        /// <summary>
        /// RowChangeRecord maps each row to "Add", "Change" or the delete statement built for it;
        /// entries are sent and removed on commit.
        /// </summary>
        private void Table_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            try
            {
                string tableName = e.Row.Table.TableName;
                string primaryKey = DB_InnerID(tableName);
                string sql = "";
                // RowDeleting runs before the row is marked deleted, while its current values can
                // still be read, which is why the delete SQL is built here rather than on commit.
                switch (e.Row.RowState)
                {
                    case DataRowState.Unchanged:
                        sql = GenerateDeleteSql(tableName, primaryKey, e.Row);

                        if (!RowChangeRecord.ContainsKey(e.Row))
                        {
                            RowChangeRecord.Add(e.Row, sql);
                        }
                        else
                        {
                            if (RowChangeRecord[e.Row] != sql)
                                RowChangeRecord[e.Row] = sql;
                        }
                        break;
                    // A modified row's delete is stored the same way and waits for the commit.
                    case DataRowState.Modified:
                        sql = GenerateDeleteSql(tableName, primaryKey, e.Row);
                        RowChangeRecord[e.Row] = sql;
                        break;
                    case DataRowState.Deleted:

                        var id = 工.转.ToInt(e.Row[primaryKey]);
                        break;

                }
            }
            catch (Exception eb)
            {
                try { Logger.Instance.Log(eb.Message + ":" + eb.StackTrace); } catch { }
            }
        }

        /// <summary>
        /// Commit actions, raised when changes are accepted, send the pending work; Add actions
        /// only record it; Rollback drops it. Other actions, such as a plain field Change, are not
        /// handled here.
        /// </summary>
        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            try
            {
                string tableName = e.Row.Table.TableName;
                string primaryKey = DB_InnerID(tableName);
                string sql = "";
                switch (e.Action)
                {
                    case DataRowAction.Commit:

                        // After a deleted row is accepted it is Detached, and its stored delete
                        // statement is sent; a row with no stored entry sends nothing.
                        if (e.Row.RowState == DataRowState.Detached)//延后执行删除操作
                        {
                            if (RowChangeRecord.ContainsKey(e.Row))
                            {
                                sql = RowChangeRecord[e.Row];
                                if (SqlConnect != null)
                                {
                                    SqlConnect.ExecuteNonQuery(sql);
                                }
                                RowChangeRecord.Remove(e.Row);
                            }
                        }

                        if (e.Row.RowState == DataRowState.Unchanged)
                        {
                            if (RowChangeRecord.ContainsKey(e.Row))//延后执行插入/修改操作
                            {

                                // The pending entry decides the statement: "Add" inserts, "Change"
                                // updates, and anything else, such as stored delete SQL, is run as
                                // it stands.
                                var pendingAction = RowChangeRecord[e.Row];
                                switch (pendingAction)
                                {
                                    case "Add":
                                        // A row that already has a nonzero ID is not inserted
                                        // again, but its entry is still removed below.
                                        if (工.转.ToInt(e.Row[primaryKey]) != 0)
                                        {
                                            break;
                                        }

                                        sql = GenerateInsertSql(tableName, primaryKey, e.Row);

                                        if (SqlConnect != null)
                                        {
                                            // The row's ID becomes whatever the insert statement's
                                            // scalar result converts to through 工.转.ToInt.
                                            var newId = 工.转.ToInt(SqlConnect.Scalar(sql));
                                            e.Row[primaryKey] = newId;
                                        }


                                        break;
                                    case "Change":
                                        sql = GenerateUpdateSql(tableName, primaryKey, e.Row);
                                        if (SqlConnect != null)
                                        {
                                            SqlConnect.ExecuteNonQuery(sql);
                                        }
                                        break;
                                    default:
                                        sql = pendingAction;
                                        if (SqlConnect != null)
                                        {
                                            SqlConnect.ExecuteNonQuery(sql);
                                        }
                                        break;
                                }

                                // When SqlConnect is null the statement is not sent, yet the entry
                                // is removed all the same.
                                RowChangeRecord.Remove(e.Row);
                            }
                            else
                            {
                                // A committed row with no entry gets an update. For example, an
                                // Added row that arrived with ID 5 was never recorded, so its
                                // commit lands here rather than in the insert.
                                sql = GenerateUpdateSql(tableName, primaryKey, e.Row);

                                if (SqlConnect != null)
                                {
                                    SqlConnect.ExecuteNonQuery(sql);
                                }
                            }
                        }
                        break;
                    // Rejected changes send nothing, so whatever was stored for the row is dropped.
                    case DataRowAction.Rollback:
                        RowChangeRecord.Remove(e.Row);
                        break;
                    case DataRowAction.Add:

                        switch (e.Row.RowState)
                        {
                            case DataRowState.Added:
                                // A nonzero ID leaves the row unrecorded; a zero ID marks it "Add"
                                // for insertion at commit.
                                if (工.转.ToInt(e.Row[primaryKey]) != 0)
                                {
                                    break;
                                }
                                else
                                {
                                    if (!RowChangeRecord.ContainsKey(e.Row))
                                    {
                                        RowChangeRecord.Add(e.Row, "Add");
                                    }
                                    else
                                    {
                                        if (RowChangeRecord[e.Row] != "Add")
                                            RowChangeRecord[e.Row] = "Add";
                                    }


                                }
                                break;
                            // A Modified row under an Add action is marked "Change", replacing any
                            // earlier marker.
                            case DataRowState.Modified:
                                if (!RowChangeRecord.ContainsKey(e.Row))
                                {
                                    RowChangeRecord.Add(e.Row, "Change");
                                }
                                else
                                {
                                    if (RowChangeRecord[e.Row] != "Change")
                                        RowChangeRecord[e.Row] = "Change";
                                }
                                break;
                        }
                        break;
                }
            }
            catch (Exception ew)
            {
                try { Logger.Instance.Log(ew.Message + ":" + ew.StackTrace); } catch { }
            }
        }

        /// <summary>
        /// The three generators return an empty string here; unless a subclass overrides them, that
        /// empty text is what reaches Scalar or ExecuteNonQuery.
        /// </summary>
        protected virtual string GenerateUpdateSql(string tableName, string primaryKey, DataRow row)
        {
            return "";
        }
        protected virtual string GenerateDeleteSql(string tableName, string primaryKey, DataRow row)
        {
            return "";
        }
        protected virtual string GenerateInsertSql(string tableName, string primaryKey, DataRow row)
        {
            return "";
        }
        #endregion

        #region 验证版事件
        /// <summary>
        /// Both column hooks are empty and are subscribed in the constructor; subclasses override
        /// them to react to EnsureTableColumn.
        /// </summary>
        protected virtual void YData_Sql_UpdateColumnAfter(string tableName, string ColumnName, Type dataType)
        {

        }
        protected virtual void YData_Sql_AddColumnAfter(string tableName, string ColumnName, Type dataType)
        {
           
        }

        #endregion

        #region 载入方法体验证部分

        /// <summary>
        ///关键性的底层方法，用于检查并创建数据库
        /// </summary>
        protected virtual void YData_Sql_CheckDatabase()
        {
        }
        /// <summary>
        ///关键性的底层方法，用于检查并创建指定数据表
        /// </summary>
        protected virtual void YData_Sql_LoadTablesFromSql(string[] TableNames)
        {
            
        }
        #endregion

        /// <summary>
        /// 服务器连接
        /// </summary>
        public virtual 连接 SqlConnect { get; protected set; }

        /// <summary>
        /// 加载指定的配置文件，使其放置在DataSets内部
        /// 多线程操作中如果存在同期操作进程则停止本次加载，直接返回，等待先前的操作完成
        /// </summary>
        /// <param name="Reload">强制重载（有必要才操作，没必要不操作）</param>
        /// <param name="IsInDataSet">是否被定位到DataSets中(本类中无差别)</param>
        public override void LoadConfiguration(bool Reload = false, bool IsInDataSet = false)
        {
            //保证重载有效，如果不重载检查本服务管理的表是否移动到DataSets
            //如果DataSets中已经有相应的表，就不执行加载操作，如果是重载则不跳过。
            if(!Reload || !AutoLoaded)
            {
                // The early return applies unless both Reload and AutoLoaded are true. The first
                // call with Reload still returns when the cache already holds tables, and a call
                // from the DataSets getter passes because its new set is empty.
                if (_dataSets != null && _dataSets.Tables.Count > 0)
                    return;
            }
            // SessionLock makes a concurrent or nested call return at once instead of waiting, so
            // a caller may continue before the tables are loaded; the lock is reset after the base
            // load.
            AutoLoaded = true;

            //是否锁定，如果被上一级已经占用了，就不需要重复执行加载方法了
            if (System.Threading.Interlocked.Exchange(ref SessionLock, 1) == 1)
                return;

            //数据库世界
            #region 确保数据库/用户数据表已经存在
            try
            {
                // The database check runs on ordinary loads only; a forced reload skips it.
                if (!Reload)
                {
                    YData_Sql_CheckDatabase();
                }

            }
            catch(Exception e)
            {
                Logger.Instance.Log("YData_Sql_CheckDatabase:" + e.Message + ":" + e.StackTrace);
            }
            
            #endregion
            //表确保存在
            #region 确保内嵌的数据表已经存在
            try
            {
                // A forced reload starts from an empty set, so the tables are read again.
                if (Reload)
                    _dataSets = new DataSet();
                // The hook gets the raw comma-split names, the same list the base load walks.
                var tables= Tables.Split(',');
                YData_Sql_LoadTablesFromSql(tables);
            }
            catch(Exception e)
            {
                Logger.Instance.Log("YData_Sql_LoadTablesFromSql:" + e.Message + ":" + e.StackTrace);
            }
            #endregion
            //连接到YData世界
            #region 数据转移到YData域
            try
            {
                // Reload is passed as false so the base does not clear the set again. When this
                // load began with no cache, the base's first DataSets read builds one and calls
                // back here, and the SessionLock check ends that nested call.
                base.LoadConfiguration(false,IsInDataSet);
            }
            catch(Exception e)
            {
                Logger.Instance.Log("YData_Sql_LoadTablesFromSql:"+e.Message+":"+e.StackTrace);
            }
            #endregion
            //复位解锁
            SessionLock = 0;
        }


        /// <summary>
        /// Every table gets an int column named after it, e.g. Users gets Users_YDataID. It is
        /// added directly, so no column handlers fire; DB_InnerID is virtual, so a subclass can
        /// rename it.
        /// </summary>
        protected override void EnsureFullTable(string tableName)
        {
            if (!DataSets.Tables[tableName].Columns.Contains(DB_InnerID(tableName)))//主键必须要有YDataID
            {
                DataSets.Tables[tableName].Columns.Add(DB_InnerID(tableName), typeof(int));
            }
            base.EnsureFullTable(tableName);
        }

        /// <summary>
        /// Builds a SQL literal: null and DBNull give NULL, true gives 1, and 3.5 gives 3.5
        /// whatever the current culture.
        /// </summary>
        protected virtual string GetValueString(object value)
        {
            if (value == null || value is DBNull)
            {
                return "NULL";
            }

            // Only values whose exact type is string or DateTime are quoted; every other type goes
            // to the invariant-culture branch.
            Type type = value.GetType();
            if (type == typeof(string) || type == typeof(DateTime))
            {
                // Backslashes are doubled and single quotes doubled, e.g. O'Brien\x becomes
                // 'O''Brien\\x'. A date is written as yyyy-MM-ddTHH:mm:ss in any culture.
                var text = (value is DateTime time ? time.ToString("s", System.Globalization.CultureInfo.InvariantCulture) : value.ToString()).Replace("\\", "\\\\").Replace("'", "''");
                return $"'{text}'";
            }
            else if (type == typeof(bool))
            {
                return (bool)value ? "1" : "0";
            }
            else
            {
                // Other types are written in the invariant culture, so numbers keep a dot for
                // decimals.
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
