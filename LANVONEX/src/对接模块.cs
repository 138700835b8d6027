/*
 * Maintains a text record format of comma-separated fields, each written as a name followed by
 * slash-separated value slots, and turns such records into DataRows and T-SQL. Values are stored
 * with "/" replaced by 【斜杠】 and "," by 【逗号】 on write, and turned back on read, so raw slots never
 * contain a separator. Edit helpers split the text on commas and slashes, rebuild it piece by
 * piece, and hand the new text back through a ref parameter. For databases, a record or DataRow is
 * matched against a procedure's parameter list or a table's column list read through the caller's
 * SqlCommand, and each value becomes a SQL literal or the keyword default or null. The procedure
 * path may execute the statement itself; the table path only returns INSERT or UPDATE text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LANVONEX
{

    /// <summary>
    /// In the record text, slot 0 of a field is its name, and a depth of n means slot n, so "a/1/2"
    /// holds 1 at depth 1 and 2 at depth 2. Name matching here is case-insensitive and ignores
    /// surrounding spaces, while the stored name keeps its original spelling.
    /// </summary>
    public static class 对接模块
    {

        /// <summary>
        /// 在对接字符串中添加一个或修改一个值
        /// </summary>
        /// <param name="字段"></param>
        /// <param name="值"></param>
        public static void 添加或修改字段的值(ref string 对接字符串, string 字段, string 值)
        {
            // Writes to depth 1, the slot that the one-value readers and 对接字符串生成DataRow use.
            添加或修改字段的值(ref 对接字符串, 字段, 1, 值);
        }

        /// <summary>
        /// 在对接字符串中添加一个或修改一个值.当字段不存在时，用第一个参数做字段名。当字段存在时，修改其内容
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="字段"></param>
        /// <param name="值"></param>
        public static void 添加或修改字段的值(ref string 对接字符串, string 字段, int 深度, string 值)
        {
            // On an empty record the field is created directly, padded with empty slots up to the
            // requested depth. 值 must not be null, because Replace is called on it on every path.
            if (string.IsNullOrEmpty(对接字符串))
            {
                // Example: field "a", depth 2, value "x/y" gives "a//x【斜杠】y", where slot 1 is
                // empty and slot 2 holds the escaped value.
                对接字符串 = 字段 + new string('/', 深度) + 值.Replace("/", "【斜杠】").Replace(",", "【逗号】");
                return;
            }

            // The record is rebuilt from scratch. Any field with an empty name or no "/" fails the
            // check below and is left out of the result, so this call also removes malformed
            // pieces such as the empty piece left by a trailing comma.
            string[] fields = 对接字符串.Split(',');
            bool written = false;
            string s = string.Empty;
            foreach (string field in fields)
            {
                string[] parts = field.Split('/');
                if (string.IsNullOrEmpty(parts[0]) == false && parts.Length >= 2)
                {
                    // Fields with other names are copied slot by slot, which reproduces them
                    // unchanged.
                    if (parts[0].ToLower().Trim() != 字段.ToLower().Trim())
                    {
                        if (string.IsNullOrEmpty(s) == false) s += ",";
                        s += parts[0];
                        for (int i = 1; i < parts.Length; i += 1)
                        {
                            s += "/" + parts[i];
                        }

                    }
                    else
                    {
                        if (string.IsNullOrEmpty(s) == false) s += ",";
                        s += parts[0];
                        for (int i = 1; i < parts.Length; i += 1)
                        {
                            // The matching field keeps all of its existing slots and only the slot
                            // at 深度 is replaced. A depth below 1 never matches any slot.
                            if (i == 深度)
                            {
                                s += "/" + 值.Replace("/", "【斜杠】").Replace(",", "【逗号】");
                                written = true;
                            }
                            else
                            {
                                s += "/" + parts[i];
                            }
                        }
                        if (written == false)
                        {
                            // When the field is shorter than the requested depth, empty slots are
                            // added until the depth is reached. Example: "b/2" with depth 3 and
                            // value "x" becomes "b/2//x".
                            for (int i = parts.Length; i < 深度 + 1; i++)
                            {
                                if (i == 深度)
                                {
                                    s += "/" + 值.Replace("/", "【斜杠】").Replace(",", "【逗号】");
                                    written = true;
                                }
                                else
                                {
                                    s += "/";
                                }
                            }
                        }
                    }
                }
            }

            // If no field with this name was found, a new field is appended at the end with the
            // same padding rule. Example: "a/1" plus field "c" at depth 1 with value "z" gives
            // "a/1,c/z".
            if (written == false)
            {
                if (string.IsNullOrEmpty(s) == false) s += ",";
                s += 字段;
                for (int i = 1; i < 深度 + 1; i++)
                {
                    if (i == 深度)
                    {
                        s += "/" + 值.Replace("/", "【斜杠】").Replace(",", "【逗号】");
                        written = true;
                    }
                    else
                    {
                        s += "/";
                    }
                }
            }


            对接字符串 = s;
        }

        /// <summary>
        /// 修改对接字符串中的字段名
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="旧字段名"></param>
        /// <param name="新字段名"></param>
        /// <param name="修改后字段名重复的话以修改后的值为准"></param>
        public static void 修改字段名称(ref string 对接字符串, string 旧字段名, string 新字段名, bool 修改后字段名重复的话以修改后的值为准 = true)
        {
            // An empty record or an empty old name leaves the text untouched.
            if (string.IsNullOrEmpty(对接字符串) || string.IsNullOrEmpty(旧字段名)) return;
            if (修改后字段名重复的话以修改后的值为准)
            {
                // This is a coarse substring test on the whole lower-cased text, not a match on
                // field names, so it can also be true when the old name only appears inside a
                // value. When it is true, any field that already has the new name is deleted
                // first, so the renamed field's value wins.
                if (对接字符串.ToLower().Contains(旧字段名.ToLower() + ",") ||
                    对接字符串.ToLower().Contains("," + 旧字段名.ToLower()) ||
                    对接字符串.ToLower().Contains(",") == false && 对接字符串.ToLower().Contains(旧字段名.ToLower())
                )
                {
                    删除字段(ref 对接字符串, 新字段名);
                }
            }

            string[] fields = 对接字符串.Split(',');
            string s = string.Empty;
            // Collects the new name once a field carrying it has been seen. A rename is refused
            // only when such a field comes earlier in the record than the field being renamed.
            List<string> seenNewNames = new List<string>();
            foreach (string field in fields)
            {
                string[] parts = field.Split('/');
                if (string.IsNullOrEmpty(parts[0]) == false && parts.Length >= 2)
                {
                    // 不论改变与否，将新字段名加入pass
                    if (string.IsNullOrEmpty(新字段名) == false && parts[0].ToLower().Trim() == 新字段名.ToLower().Trim())
                    {
                        seenNewNames.Add(新字段名.ToLower());
                    }

                    // Unaffected fields are copied verbatim as whole text, without rebuilding them
                    // from their slots.
                    if (parts[0].ToLower().Trim() != 旧字段名.ToLower().Trim())
                    {
                        if (string.IsNullOrEmpty(s) == false) s += ",";
                        s += field;
                    }
                    else
                    {
                        // If the new name is empty or already taken by an earlier field, the old
                        // field is dropped instead of renamed, so its value is lost.
                        if (string.IsNullOrEmpty(新字段名) == false && seenNewNames.IndexOf(新字段名.ToLower()) < 0)
                        {
                            if (string.IsNullOrEmpty(s) == false) s += ",";
                            // The new name replaces only slot 0. The rest of the field, including
                            // the leading "/", is kept as it was, so "old/1/2" becomes "new/1/2".
                            s += 新字段名 + field.Substring(parts[0].Length);
                        }
                    }

                }

            }
            对接字符串 = s;
        }

        /// <summary>
        /// 修改对接字符串中的字段名
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="序号">从0开始</param>
        /// <param name="新字段名"></param>
        public static void 修改字段名称(ref string 对接字符串, int 序号, string 新字段名)
        {
            // Works by position rather than by name, and counts every comma piece, including empty
            // or malformed ones, the same way 获取字段序号 and 读取字段名 count them. An index past the end
            // changes nothing.
            if (string.IsNullOrEmpty(对接字符串) || 序号 < 0) return;
            string[] fields = 对接字符串.Split(',');
            string s = string.Empty;
            for (int n = 0; n < fields.Length; n++)
            {
                string[] parts = fields[n].Split('/');
                // Every other piece is copied back slot by slot whether or not it is well formed.
                if (n != 序号)
                {
                    if (string.IsNullOrEmpty(s) == false) s += ",";
                    s += parts[0];
                    if (parts.Length > 1)
                    {
                        for (int i = 1; i < parts.Length; i++)
                        {
                            s += "/" + parts[i];
                        }
                    }
                }
                else
                {
                    // An empty new name removes the field at that position instead of renaming it.
                    if (string.IsNullOrEmpty(新字段名) == false)
                    {
                        if (string.IsNullOrEmpty(s) == false) s += ",";
                        s += 新字段名;
                        if (parts.Length > 1)
                        {
                            for (int i = 1; i < parts.Length; i++)
                            {
                                s += "/" + parts[i];
                            }
                        }
                    }
                }

            }
            对接字符串 = s;
        }

        /// <summary>
        /// 删除对接字符串中的一个字段
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="新字段名"></param>
        public static void 删除字段(ref string 对接字符串, string 新字段名)
        {
            // Keeps only well-formed fields whose name differs from the given one. Any field with
            // an empty name or no "/" is also dropped. When the name is absent from the record,
            // the result is still the normalized record.
            if (string.IsNullOrEmpty(对接字符串)) return;
            string[] fields = 对接字符串.Split(',');
            string s = string.Empty;
            foreach (string field in fields)
            {
                string[] parts = field.Split('/');
                if (string.IsNullOrEmpty(parts[0]) == false && parts.Length >= 2 && parts[0].ToLower().Trim() != 新字段名.ToLower().Trim())
                {
                    if (string.IsNullOrEmpty(s) == false) s += ",";
                    s += field;
                }
            }
            对接字符串 = s;
        }

        /// <summary>
        /// 把DataRow的值转换为对接字符串的形式，可以要求拼接到原对接字符串之后
        /// </summary>
        /// <param name="对接字符串">可以有初始值</param>
        /// <param name="对接字符串是否拼接">指示是否以传入的对接字符串为基础继续添加DataRow中的字段值，默认为false</param>
        public static void DataRow转对接字符串(DataRow 数据行, ref string 对接字符串, bool 对接字符串是否拼接 = false)
        {
            // When not appending, the record is cleared first, so a null or column-less row yields
            // an empty string rather than the old text.
            if (对接字符串是否拼接 == false) 对接字符串 = "";
            if (数据行 == null || 数据行.Table == null || 数据行.Table.Columns.Count == 0) return;

            foreach (DataColumn dc in 数据行.Table.Columns)
            {
                // The trailing comma produces an empty piece that 添加或修改字段的值 drops while
                // rebuilding. The helper then appends the column, or overwrites the value if a
                // field of that name is already present when appending.
                if (string.IsNullOrEmpty(对接字符串) == false) 对接字符串 += ",";
                string value = string.Empty;
                // DateTime columns are turned into text explicitly. DBNull gives an empty
                // ToString, and empty text becomes the literal "null".
                if (dc.DataType == typeof(System.DateTime))
                {
                    if (string.IsNullOrEmpty(数据行[dc].ToString()))
                    {
                        value = "null";
                    }
                    else
                    {
                        System.DateTime d = 工.转.StringToDateTime(数据行[dc].ToString());
                        // A parsed year of 1997 or earlier is also written as "null". Later dates
                        // use a fixed "yyyy-MM-dd HH:mm:ss" form so the text does not depend on
                        // culture.
                        if (d.Year > 1997)
                        {
                            value = d.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            value = "null";
                        }
                    }
                }
                else
                {
                    // All other column types use their ToString text, so DBNull becomes an empty
                    // value here.
                    value = 数据行[dc].ToString();
                }
                添加或修改字段的值(ref 对接字符串, dc.ColumnName, value);
            }


        }

        /// <summary>
        /// 修改对接字符串中指定的字段名
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="处理规则字符串">格式如“字段名/新名字,字段名/新名字,...”</param>
        public static void 对接字符串字段名修改(ref string 对接字符串, string 处理规则字符串)
        {
            // The rule text is not unescaped. Each "old/new" pair is applied in order by 修改字段名称
            // with its default of letting the renamed value win.
            if (string.IsNullOrEmpty(对接字符串) || string.IsNullOrEmpty(处理规则字符串)) return;

            string[] fields = 处理规则字符串.Split(',');
            foreach (string field in fields)
            {
                string[] parts = field.Split('/');
                if (string.IsNullOrEmpty(parts[0]) == false && parts.Length >= 2)
                {
                    // Later rules see the result of earlier ones. For example, "a/b,b/c" first
                    // renames a to b and then renames that field to c.
                    修改字段名称(ref 对接字符串, parts[0], parts[1]);
                }
            }

        }

        /// <summary>
        /// 根据一个标准的SQL对接字符串生成一个对应的表栏目要求的DataRow
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <returns></returns>
        public static DataRow 对接字符串生成DataRow(string 对接字符串)
        {
            DataRow row = null;
            // Returns null for an empty record and also when no field has a name. The row is
            // created with NewRow and is never added to its table's Rows.
            if (string.IsNullOrEmpty(对接字符串)) return row;
            string[] fields = 对接字符串.Split(',');

            foreach (string field in fields)
            {
                string[] parts = field.Split('/');
                // Each named field here must contain at least one "/", otherwise parts[1] is out
                // of range and throws.
                if (string.IsNullOrEmpty(parts[0]) == false)
                {
                    // The table is created lazily on the first named field, and every column is
                    // added as String.
                    if (row == null)
                    {
                        DataTable table = new DataTable();
                        row = table.NewRow();
                    }
                    if (row.Table.Columns.Contains(parts[0]) == false)
                    {
                        row.Table.Columns.Add(parts[0], typeof(System.String));
                    }
                    // Only slot 1 is used and deeper slots are ignored. A repeated field name
                    // reuses its column, so the last value wins.
                    row[parts[0]] = parts[1].Replace("【斜杠】", "/").Replace("【逗号】", ",");
                }
            }
            return row;
        }

        /// <summary>
        /// 对接指定字符串到指定存储过程，返回值是生成的SQL语句，该语句往往是：SELECT 错误 ERROR
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="存储过程名称"></param>
        /// <param name="对接字符串"></param>
        /// <param name="强行生成带返回效果的sql而不是返回状态描述"></param>
        /// <param name="最终返回结果字段名"></param>
        /// <param name="最终返回结果默认值"></param>
        /// <param name="最终返回结果类型"></param>
        /// <returns></returns>
        public static string 对接存储过程(SqlCommand cmd, string 存储过程名称, string 对接字符串, bool 强行生成带返回效果的sql而不是返回状态描述 = false, string 最终返回结果字段名 = "", string 最终返回结果默认值 = "", string 最终返回结果类型 = "")
        {

            DataRow dr = 对接字符串生成DataRow(对接字符串);
            // With no command or no usable row, an error-message SELECT is returned instead of SQL
            // to run.
            if (cmd == null || dr == null || dr.Table.Columns.Count == 0) return "select '对接字符串错误' 错误信息";
            return 对接存储过程(cmd, 存储过程名称, dr, 强行生成带返回效果的sql而不是返回状态描述, 最终返回结果字段名, 最终返回结果默认值, 最终返回结果类型);
        }

        /// <summary>
        /// 对接指定字符串到指定存储过程，返回值是生成的SQL语句，该语句往往是：SELECT 错误 ERROR
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="存储过程名称"></param>
        /// <param name="数据行"></param>
        /// <param name="强行生成带返回效果的sql而不是返回状态描述"></param>
        /// <param name="最终返回结果字段名"></param>
        /// <param name="最终返回结果默认值"></param>
        /// <param name="最终返回结果类型"></param>
        /// <returns></returns>
        public static string 对接存储过程(SqlCommand cmd, string 存储过程名称, DataRow 数据行, bool 强行生成带返回效果的sql而不是返回状态描述 = false, string 最终返回结果字段名 = "", string 最终返回结果默认值 = "", string 最终返回结果类型 = "")
        {

            // Reads the parameter rows (name, type code, out flag) for the procedure through the
            // given command, inside whatever transaction it carries.
            string cmdStr = 获得存储过程参数列表(存储过程名称);
            DataTable dt = 工应.数据.从事务中读表(cmd, cmdStr, true);
            if (dt == null || dt.Rows.Count == 0) return "SELECT '存储过程参数表为空' AS Information";

            string returnContent = string.Empty; //保存返回语句
            cmdStr = 生成存储过程语句(存储过程名称, dt, 数据行, ref returnContent, 强行生成带返回效果的sql而不是返回状态描述, 最终返回结果字段名, 最终返回结果默认值, 最终返回结果类型);
            // When no output variables were declared and the caller did not force SQL back, the
            // exec is run right here on cmd, overwriting its CommandText, and only a status SELECT
            // is returned. Otherwise the declare, exec and SELECT text is returned for the caller
            // to run and read the output values from.
            if (string.IsNullOrEmpty(returnContent) && 强行生成带返回效果的sql而不是返回状态描述 == false)
            {
                cmd.CommandText = cmdStr;
                cmd.ExecuteNonQuery();
                cmdStr = "SELECT '正在进行 " + 存储过程名称 + " 处理' AS Information";
            }
            return cmdStr;

        }

        /// <summary>
        /// 获得参数列表，列为 name type
        /// </summary>
        /// <param name="存储过程名称"></param>
        /// <returns></returns>
        private static string 获得存储过程参数列表(string 存储过程名称)
        {

            string strSQL = string.Empty;
            // Lists the parameters of the stored procedure named here (so.type 'P') from the
            // catalog views. Single quotes in the name are doubled. The left join gives a single
            // row with a null name when the procedure has no parameters.
            strSQL = "select sc.name name,sc.xtype type, isoutparam out from sysobjects so left join syscolumns sc on so.id=sc.id  where so.type='P' and so.name='" + (存储过程名称 ?? string.Empty).Replace("'", "''") + "'";


            return strSQL;
        }

        /// <summary>
        /// 本代码运行在服务器上
        /// </summary>
        /// <param name="存储过程名称"></param>
        /// <param name="存储过程参数表"></param>
        /// <param name="数据行"></param>
        /// <param name="返回声明"></param>
        /// <param name="强行生成带返回效果的sql而不是返回状态描述"></param>
        /// <param name="最终返回结果字段名"></param>
        /// <param name="最终返回结果默认值"></param>
        /// <param name="最终返回结果类型"></param>
        /// <returns></returns>
        private static string 生成存储过程语句(string 存储过程名称, DataTable 存储过程参数表, DataRow 数据行, ref string 返回声明, bool 强行生成带返回效果的sql而不是返回状态描述 = false, string 最终返回结果字段名 = "", string 最终返回结果默认值 = "", string 最终返回结果类型 = "")
        {
            // Builds the text of one positional exec call. Argument values are emitted in the
            // order the parameter rows arrive. Output parameters get a declared variable, and a
            // trailing SELECT reads those variables back.
            if (string.IsNullOrEmpty(存储过程名称)) return "SELECT '存储过程名称为空' AS Information ";
            if (数据行 == null || 数据行.Table == null) return "SELECT '数据行为空' AS Information ";

            string s = string.Empty;                    // 生成的调用语句后续部分
            string rsql = string.Empty;                 // 返回语句，即select xxx as xxx从， as后面的内容，在出现结构化返回参数时将逐条实例化。

            // Each parameter yields a SqlDbType used to choose formatting and, for output
            // parameters, a T-SQL type name used in the declare statement.
            foreach (DataRow dr in 存储过程参数表.Rows)
            {
                if (dr["name"] == DBNull.Value) continue;      // 没有参数的存储过程只有左联接出的空行
                SqlDbType type = SqlDbType.Structured;          // 写入存储过程的时候采用的参数类型
                string convertToType = string.Empty;                      // 仅在需要创建结构化返回值时有意义

                // Type codes not listed here keep Structured and an empty type name, which later
                // makes their value the keyword default.
                switch (dr["type"].ToString())
                {
                    case "34":
                        type = SqlDbType.Image;
                        convertToType = "image";
                        break;
                    case "35":
                        type = SqlDbType.Text;
                        convertToType = "text";
                        break;
                    case "36":
                        type = SqlDbType.UniqueIdentifier;
                        convertToType = "uniqueidentifier";
                        break;
                    case "48":
                        type = SqlDbType.TinyInt;
                        convertToType = "tinyint";
                        break;
                    case "52":
                        type = SqlDbType.SmallInt;
                        convertToType = "smallint";
                        break;
                    case "56":
                        type = SqlDbType.Int;
                        convertToType = "int";
                        break;
                    case "58":
                        type = SqlDbType.SmallDateTime;
                        convertToType = "smalldatetime";
                        break;
                    case "59":
                        type = SqlDbType.Real;
                        convertToType = "real";
                        break;
                    case "60":
                        type = SqlDbType.Money;
                        convertToType = "money";
                        break;
                    case "61":
                        type = SqlDbType.DateTime;
                        convertToType = "datetime";
                        break;
                    case "62":
                        type = SqlDbType.Float;
                        convertToType = "float";
                        break;
                    case "99":
                        type = SqlDbType.NText;
                        convertToType = "ntext";
                        break;
                    case "104":
                        type = SqlDbType.Bit;
                        convertToType = "bit";
                        break;
                    case "106":
                        type = SqlDbType.Decimal;
                        convertToType = "decimal";
                        break;
                    case "108":
                        type = SqlDbType.Float;
                        convertToType = "numeric";
                        break;
                    case "122":
                        type = SqlDbType.SmallMoney;
                        convertToType = "smallmoney";
                        break;
                    case "127":
                        type = SqlDbType.BigInt;
                        convertToType = "bigint";
                        break;
                    case "165":
                        type = SqlDbType.VarBinary;
                        convertToType = "varbinary";
                        break;
                    case "167":
                        type = SqlDbType.VarChar;
                        convertToType = "nvarchar(512)";
                        break;
                    case "173":
                        type = SqlDbType.Binary;
                        convertToType = "binary";
                        break;
                    case "175":
                        type = SqlDbType.Char;
                        convertToType = "char";
                        break;
                    case "231":
                        type = SqlDbType.NVarChar;
                        convertToType = "nvarchar(512)";
                        break;
                    case "239":
                        type = SqlDbType.NChar;
                        convertToType = "nvarchar(512)";
                        break;
                    case "241":
                        type = SqlDbType.Xml;
                        convertToType = "xml";
                        break;
                    case "189":     // SQL SERVER的字段里没有这个选项
                        break;
                }

                string outData = null;

                // The leading "@" is trimmed so the parameter name can be matched against the
                // row's column names.
                string parmName = dr["name"].ToString().Trim("@".ToCharArray());
                if (数据行.Table.Columns.Contains(parmName) == false)
                {
                    // A parameter with no matching column is sent as the keyword default, leaving
                    // the procedure's own default in force.
                    type = SqlDbType.NChar;
                    outData = "default";
                }
                else
                {
                    if (数据行[parmName] == DBNull.Value)
                    {
                        // For DBNull, date, guid and user-defined types become null. Every other
                        // type becomes default.
                        switch (type)
                        {
                            case SqlDbType.DateTime:
                            case SqlDbType.UniqueIdentifier:
                            case SqlDbType.SmallDateTime:
                            case SqlDbType.Udt:
                            case SqlDbType.Date:
                            case SqlDbType.Time:
                            case SqlDbType.DateTime2:
                            case SqlDbType.DateTimeOffset:
                                type = SqlDbType.NChar; outData = "null";
                                break;
                            default:
                                type = SqlDbType.NChar; outData = "default";
                                break;
                        }
                    }
                    else
                    {
                        // Text that reads "default" or "null", in any case and with surrounding
                        // spaces, is passed through as that keyword, as handled in the else branch
                        // below.
                        if (数据行[parmName].ToString().Trim().ToLower() != "default" && 数据行[parmName].ToString().Trim().ToLower() != "null")
                        {
                            switch (type)
                            {
                                case SqlDbType.BigInt:
                                case SqlDbType.Bit:
                                case SqlDbType.Decimal:
                                case SqlDbType.Float:
                                case SqlDbType.Int:
                                case SqlDbType.Money:
                                case SqlDbType.Real:
                                case SqlDbType.SmallInt:
                                case SqlDbType.SmallMoney:
                                case SqlDbType.TinyInt:
                                    outData = (工.ShouldHaveNum(数据行[parmName], "null")).ToString();
                                    break;
                                case SqlDbType.Binary:
                                case SqlDbType.Char:
                                case SqlDbType.Image:
                                case SqlDbType.NChar:
                                case SqlDbType.NText:
                                case SqlDbType.NVarChar:
                                case SqlDbType.Text:
                                case SqlDbType.VarBinary:
                                case SqlDbType.VarChar:
                                case SqlDbType.Variant:
                                case SqlDbType.Xml:
                                    outData = 数据行[parmName].ToString();
                                    // Text values end up as one single-quoted literal with inner
                                    // quotes doubled. A value already wrapped in quotes is
                                    // unwrapped first, so "'ab'" stays "'ab'" and "O'Neil" becomes
                                    // "'O''Neil'". Values shorter than 2 characters are always
                                    // wrapped, so "'" becomes "''''".
                                    if (outData.Length < 2)
                                    {
                                        outData = "'" + outData.Replace("'", "''") + "'";
                                    }
                                    else
                                    {
                                        if (outData.Substring(0, 1) != "'" || outData.Substring(outData.Length - 1, 1) != "'") outData = "'" + outData.Replace("'", "''") + "'";
                                        else outData = "'" + outData.Substring(1, outData.Length - 2).Replace("'", "''") + "'";
                                    }

                                    break;
                                case SqlDbType.DateTime:
                                case SqlDbType.SmallDateTime:
                                case SqlDbType.Date:
                                case SqlDbType.Time:
                                case SqlDbType.DateTime2:
                                case SqlDbType.DateTimeOffset:
                                    // Dates before 1997 are sent as null. Other dates are quoted
                                    // in the fixed "yyyy-MM-dd HH:mm:ss" form.
                                    DateTime d = 工.转.ToDateTime(数据行[parmName]); //如果日期中的年份不足1997，则认为是空
                                    if (d.Year < 1997)
                                    {
                                        outData = "null";
                                    }
                                    else
                                    {
                                        outData = "'" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                                    }
                                    break;
                                case SqlDbType.UniqueIdentifier:
                                case SqlDbType.Udt:
                                    outData = 工.ShouldHaveString(数据行[parmName].ToString(), "NULL", false);
                                    if (outData.ToLower() != "null")
                                    {
                                        // A guid is wrapped as '{...}' unless the text is null in
                                        // any case, which is then left as the bare keyword.
                                        outData = "'{" + outData.Replace("'", "''") + "}'";
                                    }

                                    break;
                                default:
                                    // Types without a formatting rule, including the Structured
                                    // default from unknown type codes, fall back to the keyword
                                    // default.
                                    type = SqlDbType.NChar;
                                    outData = "default";
                                    break;
                            }

                        }
                        else
                        {
                            if (数据行[parmName].ToString().Trim().ToLower() != "null")
                            {
                                type = SqlDbType.NChar;
                                outData = "default";
                            }
                            else
                            {
                                type = SqlDbType.NChar;
                                outData = "null";
                            }
                        }
                    }
                }


                // For an output parameter, the value computed above becomes the initial value of a
                // declared variable, and the exec argument is that variable followed by "out".
                if (工.转.ToDouble(dr["out"]) > 0)
                {
                    增加一个返回参数(ref 返回声明, ref rsql, dr["name"].ToString(), outData, convertToType);

                    if (string.IsNullOrEmpty(s) == false) s += ",";
                    s += dr["name"].ToString().Trim() + " out";

                }
                else
                {
                    // Input parameters pass their literal or keyword directly as the next
                    // positional argument.
                    if (string.IsNullOrEmpty(s) == false) s += ",";
                    s = s + outData;
                }




            }

            string backContent = string.Empty;
            try
            {
                string execBefore = string.Empty;
                // The procedure's return code is captured only when a name, a default value and a
                // type are all supplied. The name gets a leading "@" if it lacks one and is
                // declared like an output parameter.
                if (string.IsNullOrEmpty(最终返回结果字段名) == false && string.IsNullOrEmpty(最终返回结果默认值) == false && string.IsNullOrEmpty(最终返回结果类型) == false)
                {
                    if (最终返回结果字段名.Substring(0, 1) != "@") 最终返回结果字段名 = "@" + 最终返回结果字段名;
                    增加一个返回参数(ref 返回声明, ref rsql, 最终返回结果字段名, 最终返回结果默认值, 最终返回结果类型);
                    // Example: with the name "rc" this produces "exec @rc = p ", so the return
                    // code lands in @rc and later appears in the SELECT list.
                    execBefore = "exec " + 最终返回结果字段名 + " = " + 存储过程名称 + " ";

                }
                else
                {
                    execBefore = "exec " + 存储过程名称 + " ";

                }

                // The final text is declarations, a blank line, the exec with its arguments, and
                // then a SELECT of the output variables. Example: nvarchar @a = "x" and int output
                // @b give exec p 'x',@b out followed by SELECT @b b.
                if (string.IsNullOrEmpty(返回声明) == false) 返回声明 = 返回声明 + Environment.NewLine;
                backContent = 返回声明;
                backContent += execBefore;
                backContent += s;
                if (string.IsNullOrEmpty(rsql) == false)
                {
                    backContent = backContent + Environment.NewLine + "SELECT " + rsql;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return backContent;
        }

        /// <summary>
        /// 增加返回值
        /// </summary>
        /// <param name="返回声明"></param>
        /// <param name="返回语句"></param>
        /// <param name="变量名称">默认以@开头</param>
        /// <param name="value"></param>
        /// <param name="stype"></param>
        private static void 增加一个返回参数(ref string 返回声明, ref string 返回语句, string 变量名称, string value, string stype)
        {
            // Declarations and SELECT items build up across calls. Each declaration after the
            // first starts on a new line, and each SELECT item after the first is preceded by a
            // comma.
            if (string.IsNullOrEmpty(返回声明) == false) 返回声明 = 返回声明 + Environment.NewLine;
            if (string.IsNullOrEmpty(返回语句) == false) 返回语句 = 返回语句 + ",";
            // Writes a declare line and a set line for the variable. The declared type is the type
            // name chosen in 生成存储过程语句, which can be empty for unmapped type codes.
            返回声明 = 返回声明 + "declare " + 变量名称.Trim() + " " + stype;
            返回声明 = 返回声明 + Environment.NewLine;
            string s = string.Empty;

            string v = 工.串.读引用(value, "'");
            // When 工.串.读引用 yields "default", the variable starts as null. Any other result is
            // placed inside single quotes as the initial value.
            if (v == "default")
            {
                s = "null";
            }
            else
            {
                s = "'" + v + "'";
            }

            返回声明 = 返回声明 + "set " + 变量名称.Trim() + " = " + s;
            // The SELECT item aliases the variable by its own name without "@", so @b is read back
            // as column b.
            返回语句 = 返回语句 + 变量名称.Trim() + " " + 变量名称.Trim().Trim('@');
        }

        /// <summary>
        /// 对接指定字符串到指定数据表，返回值是生成的SQL语句
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="数据表名称"></param>
        /// <param name="数据字符串"></param>
        /// <param name="更新条件"></param>
        /// <returns></returns>
        public static string 对接数据表(SqlCommand cmd, string 数据表名称, string 数据字符串, string 更新条件 = "")
        {

            // A null row from an empty or nameless record is passed on and produces the 数据行为空
            // message.
            DataRow dr = 对接字符串生成DataRow(数据字符串);
            return 对接数据表(cmd, 数据表名称, dr, 更新条件);
        }


        /// <summary>
        /// 对接指定字符串到指定数据表，返回值是生成的SQL语句
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="数据表名称"></param>
        /// <param name="数据行"></param>
        /// <param name="更新条件"></param>
        /// <returns></returns>
        public static string 对接数据表(SqlCommand cmd, string 数据表名称, DataRow 数据行, string 更新条件 = "")
        {

            // Builds an INSERT when 更新条件 is empty and an UPDATE otherwise. Only columns that exist
            // in both the table and the row are written, and nothing is executed here.
            if (string.IsNullOrEmpty(数据表名称)) return "SELECT '数据表名称为空' AS Information ";
            if (数据行 == null || 数据行.Table == null) return "SELECT '数据行为空' AS Information ";

            // The table's columns come from INFORMATION_SCHEMA, matched by table name only.
            DataTable dt = 获得数据表栏目表(cmd, 数据表名称);
            if (dt == null || dt.Rows.Count == 0) return "SELECT '存储过程参数表为空' AS Information";

            // The returned SQL uses inline literals and no parameters, so the command's parameter
            // list is cleared both before and after building it.
            cmd.Parameters.Clear(); // ********************************************清空参数！


            string columnList = string.Empty;                 // INSERT后续
            string valueList = string.Empty;                 // VALUES后续

            foreach (DataRow dr in dt.Rows)
            {
                SqlDbType type = SqlDbType.Structured;          // 写入存储过程的时候采用的参数类型

                // Common type names are mapped explicitly, and numeric is treated as Int here. Any
                // other name is tried as a SqlDbType name, case-insensitively, so for example
                // "bigint" becomes BigInt. A name that fails to parse stays Structured and is
                // written as default.
                switch (dr["DATA_TYPE"].ToString())
                {
                    case "int":
                    case "numeric":
                        type = SqlDbType.Int;
                        break;
                    case "decimal":
                        type = SqlDbType.Decimal;
                        break;
                    case "char":
                        type = SqlDbType.Char;
                        break;
                    case "varchar":
                        type = SqlDbType.VarChar;
                        break;
                    case "nvarchar":
                        type = SqlDbType.NVarChar;
                        break;
                    case "datetime":
                        type = SqlDbType.DateTime;
                        break;
                    case "uniqueidentifier":
                        type = SqlDbType.UniqueIdentifier;
                        break;
                    case "98":     // SQL SERVER的字段里没有这个选项
                        break;
                    default:
                        if (Enum.TryParse(dr["DATA_TYPE"].ToString(), true, out SqlDbType 同名类型)) type = 同名类型;
                        break;
                }

                string outData = null;

                string 设定值 = dr["COLUMN_NAME"].ToString().Trim("@".ToCharArray());
                // Table columns that are absent from the row are skipped entirely rather than
                // written as default.
                if (数据行.Table.Columns.Contains(设定值) == false)
                {
                    continue;
                }
                else
                {
                    // DBNull becomes the keyword default. In an UPDATE this gives "col = default".
                    if (数据行[设定值] == DBNull.Value)
                    {
                        type = SqlDbType.NChar;
                        outData = "default";
                    }
                    else if (数据行[设定值].ToString().ToLower().Trim() == "default".ToLower().Trim() || 数据行[设定值].ToString().ToLower().Trim() == "null".ToLower().Trim())
                    {
                        // Literal "default" or "null" text is passed through as the lower-cased
                        // keyword.
                        type = SqlDbType.NChar;
                        outData = 数据行[设定值].ToString().ToLower().Trim();
                    }
                    else if (数据行[设定值].ToString().ToLower().Trim() == "【自增】".ToLower().Trim())
                    {
                        // A value of 【自增】 leaves the column out of the statement, so a column can
                        // be marked as filled by the database.
                        continue;
                    }
                    else
                    {

                        switch (type)
                        {
                            case SqlDbType.BigInt:
                            case SqlDbType.Bit:
                            case SqlDbType.Decimal:
                            case SqlDbType.Float:
                            case SqlDbType.Int:
                            case SqlDbType.Money:
                            case SqlDbType.Real:
                            case SqlDbType.SmallInt:
                            case SqlDbType.SmallMoney:
                            case SqlDbType.TinyInt:
                                outData = (工.ShouldHaveNum(数据行[设定值], "null")).ToString();
                                break;
                            case SqlDbType.Binary:
                            case SqlDbType.Char:
                            case SqlDbType.Image:
                            case SqlDbType.NChar:
                            case SqlDbType.NText:
                            case SqlDbType.NVarChar:
                            case SqlDbType.Text:
                            case SqlDbType.VarBinary:
                            case SqlDbType.VarChar:
                            case SqlDbType.Variant:
                            case SqlDbType.Xml:
                                outData = 数据行[设定值].ToString();
                                // Same quoting as the procedure path, except the wrap-always
                                // threshold is below 3 characters. So "''" is wrapped to "''''''",
                                // a literal of two quotes, while the procedure path unwraps it to
                                // an empty string.
                                if (outData.Length < 3)
                                {
                                    outData = "'" + outData.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    if (outData.Substring(0, 1) != "'" || outData.Substring(outData.Length - 1, 1) != "'") outData = "'" + outData.Replace("'", "''") + "'";
                                    else outData = "'" + outData.Substring(1, outData.Length - 2).Replace("'", "''") + "'";
                                }

                                break;
                            case SqlDbType.DateTime:
                            case SqlDbType.SmallDateTime:
                            case SqlDbType.Date:
                            case SqlDbType.Time:
                            case SqlDbType.DateTime2:
                            case SqlDbType.DateTimeOffset:
                                // Dates before 1997 become null. Other dates are quoted in
                                // "yyyy-MM-dd HH:mm:ss" form.
                                DateTime d = 工.转.ToDateTime(数据行[设定值]); //如果日期中的年份不足1997，则认为是空
                                if (d.Year < 1997)
                                {
                                    outData = "null";
                                }
                                else
                                {
                                    outData = "'" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                                }
                                break;
                            case SqlDbType.UniqueIdentifier:
                            case SqlDbType.Udt:
                                outData = 工.ShouldHaveString(数据行[设定值].ToString(), "NULL", false);
                                if (outData.ToLower() != "null")
                                {
                                    outData = "'{" + outData.Replace("'", "''") + "}'";
                                }

                                break;
                            default:
                                type = SqlDbType.NChar;
                                outData = "default";
                                break;
                        }
                    }
                }

                // INSERT mode builds matching column and value lists. UPDATE mode builds "col =
                // value" pairs.
                if (string.IsNullOrEmpty(更新条件))
                {
                    if (string.IsNullOrEmpty(columnList) == false) columnList += ",";
                    columnList += 设定值;

                    if (string.IsNullOrEmpty(valueList) == false) valueList += ",";
                    valueList += outData;
                }
                else
                {
                    if (string.IsNullOrEmpty(valueList) == false) valueList += ",";
                    valueList = valueList + 设定值 + " = " + outData;
                }



            }
            string backContent = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(更新条件))
                {
                    // Example: columns a and b with values "x" and DBNull give "INSERT INTO t
                    // (a,b) VALUES ('x',default);". If no column matched, both lists are empty.
                    backContent = "INSERT INTO " + 数据表名称 + " (" + columnList + ") VALUES (" + valueList + ");";
                }
                else
                {
                    // The condition is appended verbatim after WHERE, for example "UPDATE t SET a
                    // = 'x' WHERE id = 1".
                    backContent = "UPDATE " + 数据表名称 + " SET ";
                    backContent += valueList;
                    backContent += " WHERE ";
                    backContent += 更新条件;

                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            cmd.Parameters.Clear(); // ********************************************清空参数！
            return backContent;
        }


        /// <summary>
        /// 获得指定字段所在的序号，0起始
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="字段名"></param>
        /// <returns></returns>
        public static int 获取字段序号(string 对接字符串, string 字段名)
        {
            // Returns the position of the first piece whose name matches case-insensitively after
            // trimming, or -1 for an empty record or no match. Positions count malformed pieces as
            // well.
            if (string.IsNullOrEmpty(对接字符串)) return -1;

            string[] fields = 对接字符串.Split(',');
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i].Split('/')[0].ToLower().Trim() == 字段名.ToLower().Trim())
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 获得数据表的各个栏目的信息
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="数据表名称"></param>
        /// <returns></returns>
        public static DataTable 获得数据表栏目表(SqlCommand cmd, string 数据表名称)
        {
            string strSQL = string.Empty;
            // Single quotes in the table name are doubled. The query returns one row per column
            // with COLUMN_NAME and DATA_TYPE, which 对接数据表 relies on.
            strSQL = "SELECT COLUMN_NAME, DATA_TYPE FROM INFORMATION_SCHEMA.columns WHERE TABLE_NAME='" + (数据表名称 ?? string.Empty).Replace("'", "''") + "'";
            return 工应.数据.从事务中读表(cmd, strSQL, true);
        }

        /// <summary>
        /// 将两条对接字符串行动，可以指定发生交集字段的时候以那一条为准
        /// </summary>
        /// <param name="第一条对接字符串"></param>
        /// <param name="第二条对接字符串"></param>
        /// <param name="遇到相同字段以第一条对接字符串的内容为准"></param>
        /// <returns></returns>
        public static string 合并对接字符串(string 第一条对接字符串, string 第二条对接字符串, bool 遇到相同字段以第一条对接字符串的内容为准 = true)
        {

            // If either record is empty, the result is simply the other one, or an empty string
            // when both are empty.
            if (string.IsNullOrEmpty(第一条对接字符串) || string.IsNullOrEmpty(第二条对接字符串)) return 第一条对接字符串 + 第二条对接字符串;
            string s1 = string.Empty; // 增加字段于此
            string s2 = string.Empty; // 增加字段从此
            // The record whose values should win on a shared field is applied last, on top of the
            // other one. The other record's field order is kept, and fields it lacks are appended
            // at the end.
            if (遇到相同字段以第一条对接字符串的内容为准)
            {
                s1 = 第二条对接字符串;
                s2 = 第一条对接字符串;
            }
            else
            {
                s1 = 第一条对接字符串;
                s2 = 第二条对接字符串;
            }
            string[] arr2 = s2.Split(',');
            foreach (string arr in arr2)
            {
                string[] parts = arr.Split('/');
                if (string.IsNullOrEmpty(parts[0]) == false && parts.Length >= 2)
                {
                    // Every slot is copied at its own depth. Raw slots are already escaped and
                    // contain no "/" or ",", so they pass through the helper unchanged. Example:
                    // first "a/1,b/2" and second "b/9,c/3" with the default flag give
                    // "b/2,c/3,a/1".
                    for (int i = 1; i < parts.Length; i++) 添加或修改字段的值(ref s1, parts[0], i, parts[i]);
                }
            }
            return s1;
        }



        /// <summary>
        /// 提供指定字符串中指定字段名对应的“值”，与“添加(修改)字段的值”是一对儿
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="字段名"></param>
        /// <param name="深度"></param>
        /// <returns></returns>
        public static string 读取字段值(string 对接字符串, string 字段名, int 深度)
        {
            // Returns the unescaped slot at 深度 of the first matching field, or an empty string
            // when nothing is found, so a missing field and an empty value look the same.
            if (string.IsNullOrEmpty(对接字符串))
            {
                return string.Empty;
            }

            string[] fields = 对接字符串.Split(',');
            foreach (string field in fields)
            {
                string[] parts = field.Split('/');
                // The slot-count check runs before the name check. A matching field too short for
                // the depth is skipped, and a later field with the same name can still answer.
                if (string.IsNullOrEmpty(parts[0]) == false && parts.Length >= 深度 + 1)
                {
                    if (parts[0].ToLower().Trim() == 字段名.ToLower().Trim())
                    {
                        return parts[深度].Replace("【斜杠】", "/").Replace("【逗号】", ",");
                    }
                }


            }

            return string.Empty;
        }





        /// <summary>
        /// Depth-1 shortcut for name lookup: returns the unescaped first value of the first
        /// well-formed field with that name, or an empty string.
        /// </summary>
        public static string 读取字段值(string 对接字符串, string 字段名)
        {
            if (string.IsNullOrEmpty(对接字符串)) return string.Empty;
            string[] fields = 对接字符串.Split(',');
            foreach (string field in fields)
            {
                string[] parts = field.Split('/');
                if (string.IsNullOrEmpty(parts[0]) == false && parts.Length >= 2 && parts[0].ToLower().Trim() == 字段名.ToLower().Trim())
                {
                    return parts[1].Replace("【斜杠】", "/").Replace("【逗号】", ",");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 读取字段的数量
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <returns></returns>
        public static int 获得字段数量(string 对接字符串)
        {
            // Counts every comma piece, including empty or malformed ones, so the count matches
            // the positions used by the index-based readers.
            if (string.IsNullOrEmpty(对接字符串)) return 0;
            string[] fields = 对接字符串.Split(',');
            if (fields == null) return 0;
            return fields.Length;
        }

        /// <summary>
        /// 读取第index个字段名 从0开始。注意，当DataRow转换而来的对接字符串，其字段名是有限制的，可能会导致无法准确读取。
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string 读取字段名(string 对接字符串, int index)
        {
            // index must not be negative, because a negative index would throw when the array is
            // read.
            if (string.IsNullOrEmpty(对接字符串)) return string.Empty;
            string[] fields = 对接字符串.Split(',');
            if (fields.Length <= index) return string.Empty;

            // The name is returned exactly as stored, without trimming or unescaping.
            return fields[index].Split('/')[0];
        }

        /// <summary>
        /// 提供指定字符串中指定字段名对应的“值”，与“添加(修改)字段的值”是一对儿
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="深度"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string 读取字段值(string 对接字符串, int 深度, int index)
        {
            // Position-based read of one slot. An out-of-range index, an unnamed piece or a
            // missing slot all return an empty string.
            if (string.IsNullOrEmpty(对接字符串)) return string.Empty;
            string[] fields = 对接字符串.Split(',');
            if (fields.Length <= index) return string.Empty;
            string[] parts = fields[index].Split('/');
            if (string.IsNullOrEmpty(parts[0])) return string.Empty;
            if (parts.Length <= 深度) return string.Empty;
            return parts[深度].Replace("【斜杠】", "/").Replace("【逗号】", ",");
        }

        /// <summary>
        /// 提供指定字符串中指定字段名对应的“值”，与“添加(修改)字段的值”是一对儿
        /// </summary>
        /// <param name="对接字符串"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string 读取字段值(string 对接字符串, int index)
        {
            // Position-based read of slot 1, with the same empty-string results as the depth
            // version.
            if (string.IsNullOrEmpty(对接字符串)) return string.Empty;
            string[] fields = 对接字符串.Split(',');
            if (fields.Length <= index) return string.Empty;
            string[] parts = fields[index].Split('/');
            if (string.IsNullOrEmpty(parts[0])) return string.Empty;
            if (parts.Length < 2) return string.Empty;
            return parts[1].Replace("【斜杠】", "/").Replace("【逗号】", ",");
        }

        /// <summary>
        /// 讲数据表结构转换为标准sql建表语句
        /// </summary>
        /// <param name="pDt"></param>
        /// <returns></returns>
        public static string DataTable转Create语句(DataTable pDt, string DataTableNewName = "")
        {
            // Builds CREATE TABLE text from the column names and CLR types only. It carries no
            // keys, nullability or sizes, and pDt must not be null.
            string strSql = "";
            string tableStr = pDt.TableName;
            if (string.IsNullOrEmpty(DataTableNewName) == false) tableStr = DataTableNewName;
            strSql = "CREATE TABLE " + tableStr + " (";
            foreach (DataColumn dc in pDt.Columns)
            {
                strSql += dc.ColumnName;
                // Matches on the CLR type's short name. Int16, Int32 and Int64 all become Int,
                // floating and decimal types become Decimal(38,10), and anything unlisted becomes
                // NVarChar(max).
                switch (dc.DataType.Name)
                {
                    case "Int":
                    case "Int32":
                    case "Int16":
                    case "Int64":
                        // SqlDbType names such as "Int" or "NVarChar" double as T-SQL type names,
                        // since T-SQL type names are case-insensitive.
                        strSql += "  " + SqlDbType.Int.ToString() + " ,";
                        break;
                    case "Decimal":
                    case "Single":
                    case "Double":
                        strSql += "  " + SqlDbType.Decimal.ToString() + "(38,10) ,";
                        break;
                    case "DateTime":
                    case "Date":
                        strSql += "  " + SqlDbType.DateTime2.ToString() + " ,";
                        break;
                    case "String":
                        strSql += "  " + SqlDbType.NVarChar.ToString() + "(max) ,";
                        break;
                    case "Boolean":
                        strSql += "  " + SqlDbType.Bit.ToString() + " ,";
                        break;
                    default:
                        strSql += "  " + SqlDbType.NVarChar.ToString() + "(max) ,";
                        break;
                }
            }
            // Drops the last character, which is the comma after the last column, and closes the
            // list. Example: Id (Int32) and Name (String) give "CREATE TABLE t (Id  Int ,Name
            // NVarChar(max) )".
            strSql = strSql.Substring(0, strSql.Length - 1) + ")";
            return strSql;
        }



    }


}
