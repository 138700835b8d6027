using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.Models;
using BlazorSystem.Shared.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LANVONEX;
using static LANVONEX.工;

namespace BlazorSystem.Shared.Data
{
    /// <summary>
    /// Data-access object for articles (PostBook) and reply links (PostRelates). All SQL runs
    /// through the shared static instance, which must be a YData_Sql; otherwise every call does
    /// nothing.
    /// </summary>
    public class PostBookData : BlazorSystem.Shared.Service.Service, IPostBookData
    {
        public void SetInstance(IPostBookData parent)
        {
            instance = parent;
        }

        /// <summary>
        /// Static, so the last SetInstance call rebinds every PostBookData object in the process.
        /// </summary>
        public static IPostBookData instance { get; private set; }

        static YData_Sql? sqlInstance { get { return instance as YData_Sql; } }

        public string DataName { get { return "LoginData"; } }
        public string Tables { get { return "PostBook,PostRelates"; } }

        protected System.Data.DataSet? DataSets
        {
            get
            {
                if (GetDataSet != null) return GetDataSet();
                return null;
            }
        }

        public EnsureTableColumnEvent? EnsureTableColumn { get; set; }

        public Func<bool>? SaveConfiguration { get; set; }

        public Func<System.Data.DataSet>? GetDataSet { get; set; }

        /// <summary>
        /// Only the two table names in Tables get columns; any other name is ignored, as is any
        /// call before EnsureTableColumn is set.
        /// </summary>
        public void EnsureFullTable(string tableName)
        {
            if (EnsureTableColumn != null)
            {
                switch (tableName)
                {
                    case "PostBook":
                        EnsureTableColumn(tableName, "PosterEmail", typeof(string));
                        EnsureTableColumn(tableName, "Title", typeof(LANVONEX.YMediumString));
                        EnsureTableColumn(tableName, "Content", typeof(LANVONEX.YLongString));
                        EnsureTableColumn(tableName, "CreateTime", typeof(DateTime));
                        EnsureTableColumn(tableName, "ChangeTime", typeof(DateTime));
                        break;

                    case "PostRelates":
                        EnsureTableColumn(tableName, "ParentID", typeof(int));
                        EnsureTableColumn(tableName, "ReplyID", typeof(int));
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Every parameter is typed as a string, and null becomes "". If the connection cannot make
        /// a parameter, it is silently left out, and the SQL then fails on the missing placeholder.
        /// </summary>
        static void AddParameter(System.Data.Common.DbCommand dbCmd, string name, string? value)
        {
            var p = sqlInstance?.SqlConnect?.GetParameter();
            if (p != null)
            {
                p.ParameterName = name;
                p.Value = value ?? "";
                p.DbType = System.Data.DbType.String;
                dbCmd.Parameters.Add(p);
            }
        }

        /// <summary>
        /// An empty ID inserts a new row; any other ID updates the row with that inner ID. It
        /// returns true even when no SQL ran because the connection was missing.
        /// </summary>
        public bool Post(string ID, string PosterEmail, string Title, string Content)
        {
            try
            {
                if (sqlInstance != null && sqlInstance.SqlConnect != null)
                {
                    DateTime TimeNow = System.DateTime.Now;
                    string ExecString = "";
                    // An insert sets only CreateTime and an update sets only ChangeTime, so on a
                    // new row ChangeTime stays unset.
                    if (string.IsNullOrEmpty(ID))
                        ExecString = $"Insert into PostBook (PosterEmail,Title,Content,CreateTime) Values " +
                            $"(@PosterEmail,@Title,@Content,@Time)";
                    else ExecString = $"Update PostBook Set Title = @Title, Content = @Content, ChangeTime = @Time where {sqlInstance.DB_InnerID("PostBook")} = @ID ";
                    using (var dbCmd = sqlInstance.SqlConnect.GetCommand())
                    {
                        if (dbCmd != null)
                        {
                            dbCmd.CommandText = ExecString;
                            dbCmd.Parameters.Clear();
                            // PosterEmail is bound only on insert, because an update never changes
                            // the poster.
                            if (string.IsNullOrEmpty(ID)) AddParameter(dbCmd, "PosterEmail", PosterEmail);
                            AddParameter(dbCmd, "Title", Title);
                            AddParameter(dbCmd, "Content", Content);
                            // The time is sent as text, e.g. "2024-03-07 06:45:00", and the
                            // database converts it to DateTime.
                            AddParameter(dbCmd, "Time", TimeNow.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                            if (!string.IsNullOrEmpty(ID)) AddParameter(dbCmd, "ID", ID);
                            dbCmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty ID does nothing and returns true. The PostBook row goes with the PostRelates
        /// rows pointing at it.
        /// </summary>
        public bool Delete(string ID)
        {
            try
            {
                if (sqlInstance != null && sqlInstance.SqlConnect != null && !string.IsNullOrEmpty(ID))
                {
                    string ExecString = $"Delete from PostBook where {sqlInstance.DB_InnerID("PostBook")} = @ID; Delete from PostRelates where ParentID = @ID or ReplyID = @ID";
                    using (var dbCmd = sqlInstance.SqlConnect.GetCommand())
                    {
                        if (dbCmd != null)
                        {
                            dbCmd.CommandText = ExecString;
                            dbCmd.Parameters.Clear();
                            AddParameter(dbCmd, "ID", ID);
                            dbCmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// With no ID, it returns all posts by PosterEmail. With an ID, it returns the replies
        /// linked to that parent through PostRelates. Each row carries Qty, its own reply count,
        /// which is null when it has none. On any error it returns an empty set.
        /// </summary>
        public HashSet<BlazorSystem.Shared.Models.PostBook> Get(string ID, string PosterEmail)
        {
            HashSet<BlazorSystem.Shared.Models.PostBook> result = new HashSet<BlazorSystem.Shared.Models.PostBook>();
            try
            {
                if (sqlInstance != null && sqlInstance.SqlConnect != null)
                {
                    string ExecString = "";
                    string SubQueryString = "Select p.*,r.Qty " +
                        "from PostBook p Left join (Select ParentID,Count(*) Qty from PostRelates Group by ParentID) r " +
                        "on p." + sqlInstance.DB_InnerID("PostBook") + " = r.ParentID ";
                    if (string.IsNullOrEmpty(ID)) ExecString = $"Select p.* from ({SubQueryString}) p " +
                                    $"where p.PosterEmail = @PosterEmail ";
                    else ExecString = $"Select p.* from PostRelates r " +
                            $"left join ({SubQueryString}) p " +
                            $"on r.ReplyID = p.{sqlInstance.DB_InnerID("PostBook")} " +
                                $"where r.ParentID = @ID ";
                    System.Data.DataTable? table = null;
                    using (var dbCmd = sqlInstance.SqlConnect.GetCommand())
                    {
                        if (dbCmd != null)
                        {
                            dbCmd.CommandText = ExecString;
                            dbCmd.Parameters.Clear();
                            if (string.IsNullOrEmpty(ID)) AddParameter(dbCmd, "PosterEmail", PosterEmail);
                            else AddParameter(dbCmd, "ID", ID);
                            table = new System.Data.DataTable();
                            using (var reader = dbCmd.ExecuteReader())
                                table.Load(reader);
                        }
                    }
                    if (table != null && table.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dataRow in table.Rows)
                        {
                            result.Add(new BlazorSystem.Shared.Models.PostBook(dataRow));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }

            return result;
        }

    }
}
