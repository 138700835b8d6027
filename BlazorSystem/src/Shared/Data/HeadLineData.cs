/*
 * Keeps headline entries in the HeadLines table and maps them to HeadLine objects. HeadLineData
 * declares the table's columns through EnsureTableColumn and reads every row sorted by Sequence.
 * It inserts, updates or deletes single rows through sqlInstance.SqlConnect, passing Content as a
 * parameter and writing Sequence, ExpireTime and the id into the SQL text. HeadLine holds one
 * row's values, reads or writes only the columns a table has, and offers a shortened Breif text.
 */
using System.Data;
using System;
using System.Collections.Generic;
using LANVONEX;
using static LANVONEX.工;
using System.Data.Common;
using System.Globalization;
namespace BlazorSystem.Shared.Data
{
    public class HeadLineData : CoreData.CoreData<IHeadLineData>, IHeadLineData, Service.Service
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
                return "HeadLines";
            }
        }
        public override void EnsureFullTable(string tableName)
        {
            if (EnsureTableColumn != null && tableName == "HeadLines")
            {
                EnsureTableColumn(tableName, "Content", typeof(YLongString));
                EnsureTableColumn(tableName, "Sequence", typeof(int));
                EnsureTableColumn(tableName, "ExpireTime", typeof(DateTime));
            }

        }

        /// <summary>
        /// Loads all rows with no filter, sorts the view by Sequence ascending, and copies the
        /// sorted view into a new table before building the set. With no connection the set is
        /// empty.
        /// </summary>
        public HashSet<HeadLine> GetHeadLines(bool All)
        {
            var lines = new HashSet<HeadLine>();

            if (sqlInstance != null && sqlInstance.SqlConnect != null)
            {
                var SQLSTRING = $"SELECT * FROM {Tables.Split(',')[0]} ";

                var table = sqlInstance.SqlConnect?.Fill(SQLSTRING) ?? new();
                table.DefaultView.Sort = "Sequence ASC";
                lines = HeadLine.fromDataTable(table.DefaultView.ToTable().Copy());
            }

            return lines;
        }

        /// <summary>
        /// The id column name comes from sqlInstance.DB_InnerID for this table, and the int is
        /// written into the SQL text.
        /// </summary>
        public void DeleteHeadLine(int HeadLineID)
        {
            if (sqlInstance != null)
            {
                var SQLSTRING = $"Delete from {Tables.Split(',')[0]} where {sqlInstance.DB_InnerID(Tables.Split(',')[0])} = {HeadLineID}";
                sqlInstance.SqlConnect?.ExecuteNonQuery(SQLSTRING);
            }
        }

        public int PutHeadLine(string Content, int Sequence, DateTime ExpireTime)
        {
            if (sqlInstance != null && sqlInstance.SqlConnect != null)
            {
                // ExpireTime is inlined in the yyyy-MM-dd HH:mm:ss form, whatever the culture, as
                // ChangeHeadLine does.
                var SQLSTRING = $"Insert into {Tables.Split(',')[0]} (Content,Sequence,ExpireTime) Values (@Content,{Sequence},'{ExpireTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}')";
                // Any exception from the insert is swallowed, and the method returns -1 whether or
                // not the row was added.
                try
                {
                    using (var cmd = sqlInstance.SqlConnect.GetCommand())
                    {
                        cmd.CommandText = SQLSTRING;
                        var param = cmd.CreateParameter();
                        param.ParameterName = "@Content";
                        param.Value = Content;
                        param.DbType = DbType.String;
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception e)
                {
                }
            }
            return -1;
        }

        /// <summary>
        /// Unlike in PutHeadLine, errors here are not caught and reach the caller.
        /// </summary>
        public void ChangeHeadLine(int HeadLineID, string Content, int Sequence, DateTime ExpireTime)
        {
            if (sqlInstance != null && sqlInstance.SqlConnect != null)
            {
                var SQLSTRING = $"Update {Tables.Split(',')[0]} Set Content = @Content, Sequence = {Sequence}, ExpireTime = '{ExpireTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}' where {sqlInstance.DB_InnerID(Tables.Split(',')[0])} = {HeadLineID}";
                using (var cmd = sqlInstance.SqlConnect.GetCommand())
                {
                    cmd.CommandText = SQLSTRING;
                    var param = cmd.CreateParameter();
                    param.ParameterName = "Content";
                    param.Value = Content;
                    param.DbType = DbType.String;
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
    public class HeadLine
    {
        public int ID { get; set; } = -1;
        public string Content { get; set; } = "";
        public int Sequence { get; set; } = -1;
        public DateTime ExpireTime { get; set; } = DateTime.MinValue;
        /// <summary>
        /// Columns missing from the row keep the defaults: ID and Sequence -1, ExpireTime
        /// DateTime.MinValue.
        /// </summary>
        public HeadLine(DataRow row)
        {
            if (row != null)
            {
                if (row.Table.Columns.Contains("HeadLines_YDataID")) ID = 转.ToInt(row["HeadLines_YDataID"]);
                if (row.Table.Columns.Contains("Content")) Content = 转.ToString(row["Content"]);
                if (row.Table.Columns.Contains("Sequence")) Sequence = 转.ToInt(row["Sequence"]);
                if (row.Table.Columns.Contains("ExpireTime")) ExpireTime = 转.ToDateTime(row["ExpireTime"]);
            }
        }

        public HeadLine() { }

        /// <summary>
        /// Content longer than 50 characters is cut to its first 50 plus "...", so 60 characters
        /// give 53. Content of 50 characters or fewer is returned whole.
        /// </summary>
        public string Breif
        {
            get
            {
                if (Content.Length > 50)
                {
                    return Content.Substring(0, 50) + "...";
                }
                return Content;
            }
        }
        public void ToDataRow(DataRow row)
        {
            if (row != null)
            {
                if (row.Table.Columns.Contains("HeadLines_YDataID")) row["HeadLines_YDataID"] = ID;
                if (row.Table.Columns.Contains("Content")) row["Content"] = Content;
                if (row.Table.Columns.Contains("Sequence")) row["Sequence"] = Sequence;
                if (row.Table.Columns.Contains("ExpireTime")) row["ExpireTime"] = ExpireTime;
                // The Breif column receives the full Content, not the shortened Breif text.
                if (row.Table.Columns.Contains("Breif")) row["Breif"] = Content;
            }
        }

        /// <summary>
        /// Adds a Breif column next to the four stored ones and makes one row per headline.
        /// </summary>
        public static DataTable toDataTable(HashSet<HeadLine> lines)
        {
            var dt = new DataTable();
            dt.Columns.Add("HeadLines_YDataID", typeof(int));
            dt.Columns.Add("Content", typeof(string));
            dt.Columns.Add("Sequence", typeof(int));
            dt.Columns.Add("ExpireTime", typeof(DateTime));
            dt.Columns.Add("Breif", typeof(string));

            foreach (HeadLine line in lines)
            {
                var row = dt.NewRow();
                line.ToDataRow(row);
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// A null table gives an empty set. Each row becomes a separate HeadLine, because equality
        /// is by reference.
        /// </summary>
        public static HashSet<HeadLine> fromDataTable(DataTable dt)
        {
            var lines = new HashSet<HeadLine>();
            if (dt != null)
                foreach (DataRow row in dt.Rows)
                {
                    var line = new HeadLine(row);
                    lines.Add(line);
                }
            return lines;
        }
    }
}
