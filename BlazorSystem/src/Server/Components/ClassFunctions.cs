/*
 * Converts one class-to-function permission between a DataRow with ClassName, FunctionName and
 * Allow columns and a plain object, in both directions. The row constructor first adds any of
 * those three columns that the row's table lacks and then reads their values. ToDataRow runs the
 * same column check on the target table before it creates, fills and appends a new row.
 */
using LANVONEX;

namespace BlazorSystem.Server.Components
{
    public class ClassFunctions
    {
        public string ClassName { get; set; } = "";
        public string FunctionName { get; set; } = "";
        public ClassFunctions()
        {

        }
        /// <summary>
        /// Adding a missing column changes the source row's own table, so every row in that table
        /// gains the column, with DBNull as its value. Any exception is logged and leaves the
        /// property defaults in place.
        /// </summary>
        public ClassFunctions(System.Data.DataRow row)
        {
            try
            {
                var dt = row.Table;
                if (!dt.Columns.Contains("ClassName"))
                {
                    dt.Columns.Add("ClassName", typeof(string));
                }
                if (!dt.Columns.Contains("FunctionName"))
                {
                    dt.Columns.Add("FunctionName", typeof(string));
                }
                if (!dt.Columns.Contains("Allow"))
                {
                    dt.Columns.Add("Allow", typeof(bool));
                }
                ClassName = 工.转.ToString(row["ClassName"]);
                FunctionName = 工.转.ToString(row["FunctionName"]);
                Allow = 工.转.ToBool(row["Allow"]);
            }
            catch (Exception ex)
            {

                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
            }

        }

        public bool Allow { get; set; }

        /// <summary>
        /// With no table given, a new one is built, so the returned row sits alone in a private
        /// table. With a table given, the row is appended to it, and the table may gain columns
        /// first.
        /// </summary>
        public System.Data.DataRow? ToDataRow(System.Data.DataTable parentTable = null)
        {
            System.Data.DataRow row = null;

            if (parentTable == null)
            {
                parentTable = new System.Data.DataTable();
            }
            if (!parentTable.Columns.Contains("ClassName"))
            {
                parentTable.Columns.Add("ClassName", typeof(string));
            }
            if (!parentTable.Columns.Contains("FunctionName"))
            {
                parentTable.Columns.Add("FunctionName", typeof(string));
            }
            if (!parentTable.Columns.Contains("Allow"))
            {
                parentTable.Columns.Add("Allow", typeof(bool));

            }
            row = parentTable.NewRow();
            row["ClassName"] = ClassName;
            row["FunctionName"] = FunctionName;
            row["Allow"] = Allow;

            parentTable.Rows.Add(row);

            return row;
        }
    }

}
