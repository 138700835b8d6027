/*
 * Keeps four local data tables (KeyInfos, UserLog, Settings, toolStripPreferrence) and exposes
 * each through its own property. EnsureFullTable runs the base class's version first, then lists
 * the columns each table must have. Settings serves as a name/value store. GetSettingItem and
 * SetSettingItem find rows by the "item" column and read or write "value".
 */
using System;
using System.Linq;
using LANVONEX;
using static LANVONEX.工;
namespace ChatAI_Translater
{
    public class GptData:YData_Local
    {
        public override string DataName => "GptData";

        /// <summary>
        /// A comma-separated list of table names. Each name must match the strings used in the
        /// table properties and in the EnsureFullTable switch exactly, or those cases never apply.
        /// </summary>
        public override string Tables => "KeyInfos,UserLog,Settings,toolStripPreferrence";


        public override string Key { get => "PLACEHOLDER_KEY_0123456789ABCDEF"; set => base.Key = value; }

        /// <summary>
        /// Like the three properties below, this returns null when DataSets holds no table by that
        /// name, since the DataTableCollection indexer does not throw.
        /// </summary>
        public System.Data.DataTable KTable { get
            {
                return DataSets.Tables["KeyInfos"];
            } }

        public System.Data.DataTable MTable
        {
            get
            {
                return DataSets.Tables["UserLog"];
            }
        }

        public System.Data.DataTable STable
        {
            get
            {
                return DataSets.Tables["Settings"];
            }
        }

        public System.Data.DataTable TSTable
        {
            get
            {
                return DataSets.Tables["toolStripPreferrence"];
            }
        }

        /// <summary>
        /// Calls the base version before adding columns here. A table name not listed in the switch
        /// gets no extra columns.
        /// </summary>
        protected override void EnsureFullTable(string tableName)
        {
            base.EnsureFullTable(tableName);
            switch (tableName)
            {
                case "KeyInfos":
                    EnsureTableColumn(tableName, "id", typeof(int));
                    EnsureTableColumn(tableName, "Key", typeof(string));
                    EnsureTableColumn(tableName, "Data1", typeof(string));
                    EnsureTableColumn(tableName, "Data2", typeof(string));
                    EnsureTableColumn(tableName, "Data3", typeof(string));
                    EnsureTableColumn(tableName, "Data4", typeof(string));
                    EnsureTableColumn(tableName, "Data5", typeof(string));
                    EnsureTableColumn(tableName, "Data6", typeof(string));
                    EnsureTableColumn(tableName, "Data7", typeof(string));
                    EnsureTableColumn(tableName, "Data8", typeof(string));
                    EnsureTableColumn(tableName, "Data9", typeof(string));
                    EnsureTableColumn(tableName, "ip", typeof(string));
                    EnsureTableColumn(tableName, "port", typeof(string));
                    EnsureTableColumn(tableName, "username", typeof(string));
                    EnsureTableColumn(tableName, "password", typeof(string));
                    EnsureTableColumn(tableName, "Station", typeof(string));
                    EnsureTableColumn(tableName, "Model", typeof(string));
                    EnsureTableColumn(tableName, "savePass", typeof(bool));
                    EnsureTableColumn(tableName, "ssl",typeof(bool));
                    EnsureTableColumn(tableName, "selected", typeof(string));
                    break;
                case "UserLog":
                    EnsureTableColumn(tableName, "ID", typeof(Int32));
                    EnsureTableColumn(tableName, "KID", typeof(Int32));
                    EnsureTableColumn(tableName, "role", typeof(string));
                    EnsureTableColumn(tableName, "LastUpdateTime", typeof(string));
                    EnsureTableColumn(tableName, "ChatLog", typeof(string));
                    EnsureTableColumn(tableName, "ChatLogName", typeof(string));
                    EnsureTableColumn(tableName, "dbAddress", typeof(string));
                    EnsureTableColumn(tableName, "dbPort", typeof(string));
                    EnsureTableColumn(tableName, "dbUser", typeof(string));
                    EnsureTableColumn(tableName, "dbPass", typeof(string));
                    EnsureTableColumn(tableName, "dbType", typeof(string));
                    // Makes the table's first column the primary key. That column is "ID" only if
                    // nothing placed a column ahead of it. With the key set, DataTable rejects
                    // rows whose value in that column is already present.
                    MTable.PrimaryKey = [MTable.Columns[0]];
                    break;
                case "Settings":
                    EnsureTableColumn(tableName, "item", typeof(string));
                    EnsureTableColumn(tableName, "value", typeof(string));
                    break;
                case "toolStripPreferrence":
                    EnsureTableColumn(tableName, "itemName", typeof(string));
                    EnsureTableColumn(tableName, "itemParent", typeof(string));
                    EnsureTableColumn(tableName, "itemIndex", typeof(string));
                    break;
            }
        }

        public string GetSettingItem(string itemName)
        {
            // Stays empty when no row matches or an error is caught, so a missing setting and an
            // empty one look the same to callers.
            var ret = string.Empty;
            try
            {
                // Doubling single quotes keeps the name inside the filter's string literal. For
                // example, it's becomes item = 'it''s'.
                var srs = STable.Select(@"item = '" + itemName?.Replace("'", "''") + "'");
                
                if (srs != null && srs.Length > 0)
                {
                    // When several rows share the name, only the first match is read.
                    ret = 工.转.ToString(srs[0]["value"]);
                }
            }
            catch(Exception e) 
            {
                // Errors are logged and swallowed. A missing Settings table, for instance, gives a
                // null STable, and the resulting exception lands here.
                Logger.Instance.Log(e.Message + ":" + e.StackTrace);
            }
            return ret;
        }
        public void SetSettingItem(string itemName,string itemValue)
        {
            try
            {
                var srs = STable.Select(@"item = '" + itemName?.Replace("'", "''") + "'");

                if (srs != null && srs.Length > 0)
                {
                    // Every duplicate row gets the new value, so later reads through
                    // GetSettingItem agree whichever row comes first.
                    foreach (var sr in srs)
                    {
                        sr["value"] = itemValue;
                    }
                }
                else
                {
                    // When no row matches, a new row is added. A first SetSettingItem("lang",
                    // "en") adds a row, and a second call with the same name updates that row.
                    var np = STable.NewRow();
                    np["item"] = itemName;
                    np["value"] = itemValue;
                    STable.Rows.Add(np);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(e.Message + ":" + e.StackTrace);
            }
        }
    }
}
