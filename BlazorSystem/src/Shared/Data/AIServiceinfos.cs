/*
 * Stores AI service records in the AIServices table and maps them to AIService objects.
 * EnsureFullTable declares the table's columns through the EnsureTableColumn callback.
 * GetAIServices reads the whole table once into AIServiceCache and turns each row into an
 * AIService. DeleteAIService, PutAIService and UpdateAIService write straight to the database
 * through sqlInstance.SqlConnect. The cache is filled on the first call that finds a connection
 * and is reused afterwards, and none of the write methods here reset it. AIService carries one
 * row's values and converts between DataRow, DataTable and HashSet form, reading or writing only
 * the columns a given table actually has.
 */
using System.Data;
using System;
using System.Collections.Generic;
using LANVONEX;
using static LANVONEX.工;
using System.Data.Common;

namespace BlazorSystem.Shared.Data
{
    public class AIServiceinfos : CoreData.CoreData<IAIServiceinfos>, IAIServiceinfos, Service.Service
    {
        public override string DataName
        {
            get
            {
                return "LoginData";
            }
        }
        public override string Tables
        {
            get
            {
                return "AIServices";
            }
        }
        /// <summary>
        /// Acts only when the EnsureTableColumn callback is set and the name is exactly
        /// "AIServices"; any other table name is ignored. The two long text columns use
        /// YMediumString, and the rest are plain string or bool.
        /// </summary>
        public override void EnsureFullTable(string tableName)
        {
            if (EnsureTableColumn != null && tableName == "AIServices")
            {
                EnsureTableColumn(tableName, "ServiceName", typeof(string));
                EnsureTableColumn(tableName, "AIName", typeof(string));
                EnsureTableColumn(tableName, "AIString", typeof(YMediumString));
                EnsureTableColumn(tableName, "Description", typeof(YMediumString));
                EnsureTableColumn(tableName, "PoliticalSafe", typeof(bool));
                EnsureTableColumn(tableName, "Warnning", typeof(string));
                EnsureTableColumn(tableName, "DefaultPromptAI", typeof(bool));
            }


        }

        /// <summary>
        /// Holds the raw table from the first read; null until then. It stays set for the object's
        /// life, so later calls to GetAIServices do not go back to the database.
        /// </summary>
        private DataTable AIServiceCache { get; set; }

        public HashSet<AIService> GetAIServices()
        {
            var defaults = new HashSet<AIService>();

            // The query runs only while the cache is empty and a connection exists. If Fill yields
            // null, an empty DataTable is cached instead, so an empty result is kept as well and
            // not retried.
            if (AIServiceCache is null && sqlInstance != null && sqlInstance.SqlConnect != null)
            {
                // Tables holds one name, so Split(',')[0] is just "AIServices"; the query selects
                // every row and column.
                var SQLSTRING = $"SELECT * FROM {Tables.Split(',')[0]} ";

                var services = sqlInstance.SqlConnect?.Fill(SQLSTRING) ?? new();

                AIServiceCache = services;
            }

            if (AIServiceCache != null)
            {
                // A fresh set of new AIService objects is built from the cached table on every
                // call, so callers can change those objects without changing the cache. If no
                // connection was ever found, the empty set created above is returned.
                defaults = AIService.fromDataTable(AIServiceCache);
            }

            return defaults;
        }

        /// <summary>
        /// Removes the row whose id column, as named by sqlInstance.DB_InnerID for this table,
        /// equals the given value. The int is written into the SQL text directly, and nothing runs
        /// when the connection is null.
        /// </summary>
        public void DeleteAIService(int AIServices_YDataID)
        {
            if (sqlInstance != null)
            {
                var SQLSTRING = $"Delete from {Tables.Split(',')[0]} where {sqlInstance.DB_InnerID(Tables.Split(',')[0])} = {AIServices_YDataID}";
                sqlInstance.SqlConnect?.ExecuteNonQuery(SQLSTRING);
            }
        }
        public DbCommand PutAIService(string ServiceName, string AIName, string AIString, string Description, bool PoliticalSafe, string Warnning, bool DefaultPromptAI)
        {
            if (sqlInstance != null && sqlInstance.SqlConnect != null)
            {
                // The text fields go as parameters, while the two bools are written into the SQL
                // text as the integers 转.ToInt returns for them.
                var SQLSTRING = $"Insert into {Tables.Split(',')[0]} (ServiceName,AIName,AIString,Description,PoliticalSafe,Warnning,DefaultPromptAI) Values (@ServiceName,@AIName,@AIString,@Description,{转.ToInt(PoliticalSafe)},@Warnning,{转.ToInt(DefaultPromptAI)})";

                var cmd = sqlInstance.SqlConnect.GetCommand();

                cmd.CommandText = SQLSTRING;

                // ServiceName, AIName and Warnning send "" for null; AIString and Description are
                // passed as given.
                var para = cmd.CreateParameter();
                para.ParameterName = "@ServiceName";
                para.Value = ServiceName ?? "";
                para.DbType = DbType.String;
                cmd.Parameters.Add(para);

                para = cmd.CreateParameter();
                para.ParameterName = "@AIName";
                para.Value = AIName ?? "";
                para.DbType = DbType.String;
                cmd.Parameters.Add(para);

                para = cmd.CreateParameter();
                para.ParameterName = "@AIString";
                para.Value = AIString;
                para.DbType = DbType.String;
                cmd.Parameters.Add(para);

                para = cmd.CreateParameter();
                para.ParameterName = "@Description";
                para.Value = Description;
                para.DbType = DbType.String;
                cmd.Parameters.Add(para);

                para = cmd.CreateParameter();
                para.ParameterName = "@Warnning";
                para.Value = Warnning ?? "";
                para.DbType = DbType.String;
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQuery();

                // The command is returned after it has run and is not disposed here, so disposing
                // it falls to the caller. The method returns null when there is no connection.
                return cmd;
            }
            else return null;
        }


        /// <summary>
        /// Overwrites every stored field of the row whose id column equals AIServices_YDataID.
        /// Values are bound as in PutAIService, but here the using block disposes the command.
        /// </summary>
        public void UpdateAIService(int AIServices_YDataID, string ServiceName, string AIName, string AIString, string Description, bool PoliticalSafe, string Warnning, bool DefaultPromptAI)
        {
            if (sqlInstance != null && sqlInstance.SqlConnect != null)
            {
                var SQLSTRING = $"Update {Tables.Split(',')[0]} Set ServiceName = @ServiceName, AIName = @AIName,AIString=@AIString,Description=@Description,PoliticalSafe={转.ToInt(PoliticalSafe)},Warnning=@Warnning,DefaultPromptAI={转.ToInt(DefaultPromptAI)}  where {sqlInstance.DB_InnerID(Tables.Split(',')[0])} = {AIServices_YDataID}";

                using(var cmd=sqlInstance.SqlConnect.GetCommand())
                {
                    cmd.CommandText = SQLSTRING;

                    var para = cmd.CreateParameter();
                    para.ParameterName = "ServiceName";
                    para.Value = ServiceName ?? "";
                    para.DbType = DbType.String;
                    cmd.Parameters.Add(para);

                    para = cmd.CreateParameter();
                    para.ParameterName = "AIName";
                    para.Value = AIName ?? "";
                    para.DbType = DbType.String;
                    cmd.Parameters.Add(para);

                    para = cmd.CreateParameter();
                    para.ParameterName = "AIString";
                    para.Value = AIString;
                    para.DbType = DbType.String;
                    cmd.Parameters.Add(para);

                    para = cmd.CreateParameter();
                    para.ParameterName = "Description";
                    para.Value = Description;
                    para.DbType = DbType.String;
                    cmd.Parameters.Add(para);

                    para = cmd.CreateParameter();
                    para.ParameterName = "Warnning";
                    para.Value = Warnning ?? "";
                    para.DbType = DbType.String;
                    cmd.Parameters.Add(para);

                    cmd.ExecuteNonQuery();
                }
            }
        }

        public int PostAIService(string ServiceName, string AIName, string AIString, string Description, bool PoliticalSafe, string Warnning, bool DefaultPromptAI)
        {
            // Hands the insert on to sqlInstance when that object itself implements
            // IAIServiceinfos and passes its result back. Otherwise, including when sqlInstance is
            // null, the result is -1.
            if (sqlInstance != null && sqlInstance is IAIServiceinfos store)
            {
                return store.PostAIService(ServiceName, AIName, AIString, Description, PoliticalSafe, Warnning, DefaultPromptAI);
            }
            return -1;
        }
    }
    public class AIService
    {
        public int ID { get; set; } = -1;
        public string ServiceName { get; set; } = "";
        public string AIName { get; set; } = "";
        public string AIString { get; set; } = "";
        public string Description { get; set; } = "";
        public string Warnning { get; set; } = "";

        /// <summary>
        /// Copies each value only when the row's table has that column, so a partial table leaves
        /// the other properties at their defaults (ID -1, empty strings, false). A null row leaves
        /// all of them at their defaults.
        /// </summary>
        public AIService(DataRow row)
        {
            if (row != null)
            {
                if (row.Table.Columns.Contains("AIServices_YDataID")) ID = 转.ToInt(row["AIServices_YDataID"]);
                if (row.Table.Columns.Contains("ServiceName")) ServiceName = 转.ToString(row["ServiceName"]);
                if (row.Table.Columns.Contains("AIName")) AIName = 转.ToString(row["AIName"]);
                if (row.Table.Columns.Contains("AIString")) AIString = 转.ToString(row["AIString"]);               
                if (row.Table.Columns.Contains("Description")) Description = 转.ToString(row["Description"]);


                if (row.Table.Columns.Contains("PoliticalSafe")) PoliticalSafe = 转.ToBool(row["PoliticalSafe"]);
                if (row.Table.Columns.Contains("Warnning")) Warnning = 转.ToString(row["Warnning"]);
                if (row.Table.Columns.Contains("DefaultPromptAI")) DefaultPromptAI = 转.ToBool(row["DefaultPromptAI"]);
            }
        }

        public AIService() { }

        public bool PoliticalSafe { get; set; }

        public bool DefaultPromptAI { get; set; }

        /// <summary>
        /// Writes each property into the row only if the row's table has that column; other columns
        /// are left as they were.
        /// </summary>
        public void ToDataRow(DataRow row)
        {
            if (row != null)
            {
                if (row.Table.Columns.Contains("AIServices_YDataID")) row["AIServices_YDataID"] = ID;
                if (row.Table.Columns.Contains("ServiceName")) row["ServiceName"] = ServiceName;
                if (row.Table.Columns.Contains("AIName")) row["AIName"] = AIName;
                if (row.Table.Columns.Contains("AIString")) row["AIString"] = AIString;
                if (row.Table.Columns.Contains("Description")) row["Description"] = Description;


                if(row.Table.Columns.Contains("PoliticalSafe")) row["PoliticalSafe"] = PoliticalSafe;
                if(row.Table.Columns.Contains("Warnning")) row["Warnning"] = Warnning;
                if (row.Table.Columns.Contains("DefaultPromptAI")) row["DefaultPromptAI"] = DefaultPromptAI;
            }
        }

        /// <summary>
        /// Builds a new one-row table with all eight columns, fills it, and returns that row, which
        /// stays attached to the new table.
        /// </summary>
        public DataRow ToDataRow()
        {
            var dt = new DataTable()
            {
                Columns = { { "AIServices_YDataID", typeof(int) },
                { "ServiceName", typeof(string) }, { "AIName", typeof(string) }, { "AIString", typeof(string) }
                , { "Description", typeof(string) },  { "PoliticalSafe", typeof(bool) }, { "Warnning", typeof(string) }, { "DefaultPromptAI", typeof(bool) } }
            };

            var row = dt.NewRow();
            ToDataRow(row);

            dt.Rows.Add(row);

            return row;

        }

        /// <summary>
        /// The column names and types match those of ToDataRow(), and each service in the set
        /// becomes one row in the set's enumeration order.
        /// </summary>
        public static DataTable ToDataTable(HashSet<AIService> services)
        {
            var dt = new DataTable();
            dt.Columns.Add("AIServices_YDataID", typeof(int));
            dt.Columns.Add("ServiceName", typeof(string));
            dt.Columns.Add("AIName", typeof(string));
            dt.Columns.Add("AIString", typeof(string));            
            dt.Columns.Add("Description", typeof(string));

            dt.Columns.Add("PoliticalSafe", typeof(bool));
            dt.Columns.Add("Warnning", typeof(string));
            dt.Columns.Add("DefaultPromptAI", typeof(bool));

            foreach (var service in services)
            {
                var row = dt.NewRow();
                service.ToDataRow(row);
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// Makes one AIService per row. AIService keeps default reference equality, so rows with
        /// equal values still give separate entries in the set. A null table gives an empty set.
        /// </summary>
        public static HashSet<AIService> fromDataTable(DataTable dt)
        {
            var services = new HashSet<AIService>();
            if (dt != null)
                foreach (DataRow row in dt.Rows)
                {
                    var service = new AIService(row);
                    services.Add(service);
                }
            return services;
        }
    }

}
