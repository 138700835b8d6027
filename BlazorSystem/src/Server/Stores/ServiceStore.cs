using System.Data;
using System.Data.Common;
using BlazorSystem.Shared.Data;
using LANVONEX;

namespace BlazorSystem.Server.Stores
{
    /// <summary>
    /// Where the stores find MariaDB: address, port, user, password, and the prefix of the
    /// database names (a database is "prefix_DataName").
    /// </summary>
    public class StoreSettings
    {
        public string Address { get; set; } = "127.0.0.1";
        public string Port { get; set; } = "3306";
        public string User { get; set; } = "root";
        public string Password { get; set; } = "";
        public string Prefix { get; set; } = "Enterprise";
    }

    /// <summary>
    /// One service's tables kept in MariaDB: the store holds exactly the service's tables, in the
    /// service's order (the services read them by position), and lets the service name their
    /// columns. It hands the service its data set, its column check and its save.
    /// </summary>
    public abstract class ServiceStore : YData_MySql
    {
        private readonly string dataName;
        private readonly string tables;
        private readonly Action<string> ensureFullTable;

        protected ServiceStore(StoreSettings db, string dataName, string tables, Action<string> ensureFullTable)
            : base(db.Address, db.Port, db.User, db.Password, db.Prefix)
        {
            this.dataName = dataName;
            this.tables = tables;
            this.ensureFullTable = ensureFullTable;
        }

        public override string DataName => dataName;
        public override string Tables => tables;

        protected override void EnsureFullTable(string tableName)
        {
            base.EnsureFullTable(tableName);
            ensureFullTable(tableName);
        }

        protected EnsureTableColumnEvent EnsureColumn => EnsureTableColumn;
        protected DataSet GetDataSet() => DataSets;
        protected bool Save()
        {
            SaveConfiguration();
            return true;
        }

        /// <summary>
        /// The id of the row that a service's insert made: the service hands back its command,
        /// whose connection is still open, the id is read there and the command released. -1
        /// when nothing ran.
        /// </summary>
        protected int InsertedId(DbCommand cmd)
        {
            if (cmd == null)
                return -1;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT LAST_INSERT_ID()";
                return 工.转.ToInt(cmd.ExecuteScalar());
            }
            finally
            {
                SqlConnect.DisposeCommand(cmd);
            }
        }
    }
}
