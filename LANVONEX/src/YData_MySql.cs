/*
 * Stores the cache in a MySQL database named DatabaseName and keeps the DataSet and the database
 * tables in step. MakeConnection opens and probes the connection, and YData_Sql_CheckDatabase
 * creates and selects the database. YData_Sql_LoadTablesFromSql creates each table and copies its
 * rows into the DataSet, restoring long-text column types along the way. The column hooks bring
 * the database schema in line with the cached columns. The Generate*Sql methods build one
 * statement per row, with the auto-increment key used only for identity.
 */
namespace LANVONEX
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
    /// 以MySQL(MariaDB)为存储的数据缓存类：数据库为DatabaseName，每个表带有自增主键DB_InnerID。
    /// </summary>
    public abstract class YData_MySql : YData_Sql
    {
        public YData_MySql(string DbServer_IP, string DbServer_Port, string DbServer_User, string DbServer_Password, string DBServer_Prefix)
            : base(DbServer_IP, DbServer_Port, DbServer_User, DbServer_Password, DBServer_Prefix)
        {
        }

        protected override void MakeConnection(string DbServer_IP, string DbServer_Port, string DbServer_User, string DbServer_Password, string DBServer_DBName)
        {
            SqlConnect = new MySql连接(DbServer_IP, DbServer_Port, DbServer_User, DbServer_Password, DBServer_DBName);
            // The connection counts as ready only when the trivial probe query returns a value.
            ConnectionReady = SqlConnect.Scalar("SELECT 1") != null;
        }

        /// <summary>
        /// 列类型对应的MySQL类型
        /// </summary>
        protected virtual string SqlType(Type dataType)
        {
            if (dataType == typeof(YLongString)) return "longtext";
            if (dataType == typeof(YMediumString)) return "mediumtext";
            if (dataType == typeof(bool)) return "tinyint(1)";
            if (dataType == typeof(int)) return "int";
            if (dataType == typeof(decimal)) return "decimal(20,6)";
            if (dataType == typeof(DateTime)) return "datetime";
            // Any type not listed falls through here; for example a long or double column becomes
            // varchar(2000).
            return "varchar(2000)";
        }

        protected override void YData_Sql_CheckDatabase()
        {
            SqlConnect.ExecuteNonQuery($"CREATE DATABASE IF NOT EXISTS `{DatabaseName}` CHARACTER SET utf8mb4");
            // Selecting the database after creating it lets the later unqualified table names
            // resolve inside DatabaseName.
            SqlConnect.SetDB(DatabaseName);
        }

        /// <summary>
        /// 数据库中表的列及其类型
        /// </summary>
        private Dictionary<string, string> SqlColumns(string tableName)
        {
            // Keys compare ignoring case, so a cached column that differs only in case still
            // counts as present.
            var columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var cmd = SqlConnect.GetCommand();
            try
            {
                cmd.CommandText = "SELECT COLUMN_NAME, DATA_TYPE FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = @db AND TABLE_NAME = @table";
                // The schema and table names go in as parameters rather than being spliced into
                // the query text.
                foreach (var (name, value) in new[] { ("@db", DatabaseName), ("@table", tableName) })
                {
                    var para = SqlConnect.GetParameter();
                    para.ParameterName = name;
                    para.Value = value;
                    cmd.Parameters.Add(para);
                }
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        columns[reader.GetString(0)] = reader.GetString(1);
                }
            }
            finally
            {
                // The command is released even when the reader throws.
                SqlConnect.DisposeCommand(cmd);
            }
            return columns;
        }

        protected override void YData_Sql_LoadTablesFromSql(string[] TableNames)
        {
            if (_dataSets == null)
                _dataSets = new DataSet();
            foreach (var tableName in TableNames)
            {
                // This runs before the cache check, so every listed table exists in the database,
                // holding at least the key column, even when it is already cached.
                SqlConnect.ExecuteNonQuery($"CREATE TABLE IF NOT EXISTS `{tableName}` (`{DB_InnerID(tableName)}` int NOT NULL AUTO_INCREMENT PRIMARY KEY)");
                if (_dataSets.Tables.Contains(tableName))
                    continue;
                // The whole table is read into memory.
                var table = SqlConnect.Fill($"SELECT * FROM `{tableName}`");
                table.TableName = tableName;
                // 长文本列读出为string，换回它们在缓存中的类型，免得确保列时丢掉内容
                foreach (var column in SqlColumns(tableName).Where(c => c.Value == "mediumtext" || c.Value == "longtext"))
                {
                    // For example, a mediumtext column Note holding "abc" gets a YMediumString
                    // column Note_typed filled with new YMediumString("abc"), and nulls stay
                    // DBNull. The string column is then removed, and Note_typed is renamed back to
                    // Note and moved to the old ordinal, so the column order still matches SELECT
                    // *.
                    var type = column.Value == "longtext" ? typeof(YLongString) : typeof(YMediumString);
                    var source = table.Columns[column.Key];
                    var typed = table.Columns.Add(column.Key + "_typed", type);
                    foreach (DataRow row in table.Rows)
                        row[typed] = row[source] is string text ? Activator.CreateInstance(type, text) : DBNull.Value;
                    var ordinal = source.Ordinal;
                    table.Columns.Remove(source);
                    typed.ColumnName = column.Key;
                    typed.SetOrdinal(ordinal);
                }
                // Writing the typed values marked the rows as modified, and accepting them resets
                // the rows to Unchanged so the type swap does not show up as pending changes.
                table.AcceptChanges();
                _dataSets.Tables.Add(table);
            }
        }

        protected override void YData_Sql_AddColumnAfter(string tableName, string ColumnName, Type dataType)
        {
            // The column is added only when information_schema lacks it, so a repeated call is a
            // no-op.
            if (!SqlColumns(tableName).ContainsKey(ColumnName))
                SqlConnect.ExecuteNonQuery($"ALTER TABLE `{tableName}` ADD COLUMN `{ColumnName}` {SqlType(dataType)}");
        }

        protected override void YData_Sql_UpdateColumnAfter(string tableName, string ColumnName, Type dataType)
        {
            // This runs unconditionally, so MySQL converts the existing data to the new type by
            // its own rules.
            SqlConnect.ExecuteNonQuery($"ALTER TABLE `{tableName}` MODIFY COLUMN `{ColumnName}` {SqlType(dataType)}");
        }

        /// <summary>
        /// 除主键外的列
        /// </summary>
        private IEnumerable<DataColumn> ValueColumns(DataRow row, string primaryKey)
        {
            // The auto-increment key is left out: an insert lets MySQL assign it, and an update or
            // delete uses it only in the WHERE clause.
            return row.Table.Columns.Cast<DataColumn>().Where(c => c.ColumnName != primaryKey);
        }

        protected override string GenerateInsertSql(string tableName, string primaryKey, DataRow row)
        {
            var columns = ValueColumns(row, primaryKey).ToList();
            // With columns Name and Age this yields INSERT INTO `t` (`Name`,`Age`) VALUES (v1,v2);
            // SELECT LAST_INSERT_ID(), and the trailing SELECT returns the key MySQL assigned.
            return $"INSERT INTO `{tableName}` ({string.Join(",", columns.Select(c => $"`{c.ColumnName}`"))}) VALUES ({string.Join(",", columns.Select(c => GetValueString(row[c])))}); SELECT LAST_INSERT_ID()";
        }

        protected override string GenerateUpdateSql(string tableName, string primaryKey, DataRow row)
        {
            // The key appears as a bare number from 工.转.ToInt rather than through GetValueString.
            return $"UPDATE `{tableName}` SET {string.Join(",", ValueColumns(row, primaryKey).Select(c => $"`{c.ColumnName}` = {GetValueString(row[c])}"))} WHERE `{primaryKey}` = {工.转.ToInt(row[primaryKey])}";
        }

        protected override string GenerateDeleteSql(string tableName, string primaryKey, DataRow row)
        {
            return $"DELETE FROM `{tableName}` WHERE `{primaryKey}` = {工.转.ToInt(row[primaryKey])}";
        }

        /// <summary>
        /// MySQL只认自己格式的日期，长文本按字符串写入，其余值照基类写法。
        /// </summary>
        protected override string GetValueString(object value)
        {
            if (value is DateTime time)
                return base.GetValueString(time.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            if (value is YMediumString text)
                return base.GetValueString(text.ToString());
            return base.GetValueString(value);
        }

        /// <summary>
        /// 保存：提交调用者留下未提交的行，由此发出它们的SQL。
        /// </summary>
        public override void SaveConfiguration()
        {
            // Select copies the matching rows into an array first, so accepting a Deleted row,
            // which detaches it from the table, does not disturb the loop. ModifiedCurrent lists
            // each modified row once.
            foreach (DataTable table in DataSets.Tables)
                foreach (var row in table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted))
                    row.AcceptChanges();
        }
    }
}
