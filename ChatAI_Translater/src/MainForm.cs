/*
 * Runs the translator's main window. It keeps sign-in details, the chosen service and model, saved
 * chats and database connection details in the rows of GptData's tables, and saves them when the
 * window closes. Dialog translation sends one text through ApiClient and appends the reply to the
 * chat box. Batch translation loads either the first sheet of an Excel file or a whole database
 * table into SourceTable. The grid then marks which columns to translate and which identify rows,
 * and StartTranslate passes these to a progress form that calls TranslateMissions. Any action that
 * needs the server first calls SignedIn, which opens the sign-in dialog while Api is still null.
 */
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.DTO;
using BlazorSystem.Shared.DTO.Translate;
using BlazorSystem.Shared.Models;
using ChatAI_Translater.Components.ApiClient;
using ChatAI_Translater.Models.DTO;
using FunnelAnimation;
using LANVONEX;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.Data;
using System.IO;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace ChatAI_Translater
{
    /// <summary>
    /// 主窗口：登录、注册、服务与模型选择、对话翻译、表格与数据库翻译。
    /// Every dialog goes through RunDialog and every message through ShowMessage, so a test can
    /// fill or answer them instead of a user.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Used only when neither the constructor argument, a --server argument nor a saved
        /// "ServerAddress" setting supplies an address.
        /// </summary>
        public const string DefaultServer = "http://127.0.0.1:5100";

        public GptData Data { get; }
        public string ServerAddress { get; private set; }
        public ApiClient Api { get; private set; }
        /// <summary>
        /// 服务与模型字典（服务信息字符串，模型字符串），最近一次从服务器取得
        /// </summary>
        public Dictionary<string, string> ServiceModels { get; private set; }
        /// <summary>
        /// 待翻译数据：表格的第一张工作表，或数据库中选中的表
        /// </summary>
        public DataTable SourceTable { get; private set; }
        /// <summary>
        /// 数据库连接；打开表格后为空
        /// </summary>
        public 连接 Connection { get; private set; }
        /// <summary>
        /// Starts as MySQL so that Schema and SelectTable have a dialect before any connection.
        /// UseDatabase replaces it, and any value other than "SQL Server" is treated as MySQL.
        /// </summary>
        public string DbType { get; private set; } = "MySQL";
        string DbAddress = "";
        string Database = "";

        public MainForm() : this(null) { }

        /// <summary>
        /// The server address is the one given, else --server on the command line, else the saved
        /// setting, else DefaultServer.
        /// </summary>
        public MainForm(string serverAddress, GptData data = null)
        {
            // The controls must exist before the translate-type list, chat list and status label
            // below are filled.
            InitializeComponent();
            Data = data ?? new GptData();
            // The configuration has to be loaded before the saved server address and the saved
            // chats in MTable are read.
            Data.LoadConfiguration();
            var args = Environment.GetCommandLineArgs();
            var i = Array.IndexOf(args, "--server");
            ServerAddress = serverAddress ?? (i >= 0 && i + 1 < args.Length ? args[i + 1] : null);
            if (string.IsNullOrEmpty(ServerAddress))
            {
                ServerAddress = Data.GetSettingItem("ServerAddress");
            }
            if (string.IsNullOrEmpty(ServerAddress))
            {
                ServerAddress = DefaultServer;
            }
            // Every TranslateType value is wrapped in a DBTranslateOptions, and the combo box
            // shows its ShowText through DisplayMember. SelectedType unwraps the choice again, and
            // index 0 makes sure an item is always selected.
            cbx_TranslateType.Items.AddRange(Enum.GetValues(typeof(TranslateType)).Cast<TranslateType>().Select(t => (object)new DBTranslateOptions { Type = t }).ToArray());
            cbx_TranslateType.SelectedIndex = 0;
            ShowChatLogs();
            ShowState();
        }

        /// <summary>
        /// The dialog is owned by this window, so it opens modally over it.
        /// </summary>
        protected virtual DialogResult RunDialog(Form form)
        {
            return form.ShowDialog(this);
        }

        protected virtual void ShowMessage(string message)
        {
            MessageBox.Show(this, message);
        }

        /// <summary>
        /// KeyInfos 的第一行，没有时新建
        /// </summary>
        public DataRow KeyRow
        {
            get
            {
                // The first access to an empty table creates a row with id 1. As a result, the
                // getter never returns null, and NewLogRow can use this id as the KID of chat and
                // database log rows.
                if (Data.KTable.Rows.Count == 0)
                {
                    var row = Data.KTable.NewRow();
                    row["id"] = 1;
                    Data.KTable.Rows.Add(row);
                }
                return Data.KTable.Rows[0];
            }
        }

        /// <summary>
        /// "服务的模型", as ServiceModelSelection.CacheValue gives it
        /// </summary>
        public string ServiceModel
        {
            // The stored value has the form "service的model", for example "GPT的gpt-4o"; Service and
            // Model split it at '的'.
            get => 工.转.ToString(KeyRow["selected"]);
            set
            {
                KeyRow["selected"] = value;
                ShowState();
            }
        }
        /// <summary>
        /// "A的B" gives Service "A" and Model "B". A value without '的' gives the whole text as
        /// Service and "" as Model, and an empty selection gives "" for both.
        /// </summary>
        public string Service => ServiceModel.Split('的')[0];
        public string Model => ServiceModel.Split('的').ElementAtOrDefault(1) ?? "";

        void ShowState()
        {
            // "未登录" (not signed in) is shown while Api is null, even if a user name is saved from
            // an earlier session.
            lbl_State.Text = $"服务器：{ServerAddress}　用户：{(Api == null ? "未登录" : 工.转.ToString(KeyRow["username"]))}　服务：{(string.IsNullOrEmpty(ServiceModel) ? "未选择" : ServiceModel)}";
        }

        #region 登录与注册
        /// <summary>
        /// 用 KeyInfos 中保存的信息打开登录窗口；成功后保存并建立 ApiClient
        /// </summary>
        public bool SignIn()
        {
            // The dialog is pre-filled from the saved row, so a user with a saved password only
            // needs to confirm.
            var key = KeyRow;
            using (var login = new LoginForm())
            {
                login.Address = ServerAddress;
                login.Station = 工.转.ToString(key["Station"]);
                login.UserName = 工.转.ToString(key["username"]);
                login.SavePass = 工.转.ToBool(key["savePass"]);
                login.Password = 工.转.ToString(key["password"]);
                // The address and station are saved while the dialog is still open, when the form
                // raises StartSave. They therefore stay saved even if the sign-in is then
                // cancelled.
                login.StartSave += (s, e) => SaveServer(login.Address, login.Station);
                if (RunDialog(login) != DialogResult.OK)
                {
                    return false;
                }
                key["Key"] = login.AuthCode;
                key["username"] = login.UserName;
                key["savePass"] = login.SavePass;
                // The password is kept only when "save password" is ticked. Otherwise it is
                // blanked, so an earlier saved password does not stay in the configuration.
                key["password"] = login.SavePass ? login.Password : "";
                SaveServer(login.Address, login.Station);
                Api = new ApiClient(login.Address, login.AuthCode, login.UserName, login.Station);
            }
            ShowState();
            return true;
        }

        /// <summary>
        /// 登录成功时，或 LoginForm 的 StartSave（服务器已通过 TryConnection 检查）
        /// </summary>
        public void SaveServer(string address, string station)
        {
            ServerAddress = address;
            Data.SetSettingItem("ServerAddress", address);
            KeyRow["Station"] = station;
            ShowState();
        }

        public bool Register()
        {
            var uri = new Uri(ServerAddress);
            using (var register = new RegisterForm())
            {
                register.IP = uri.Scheme + "://" + uri.Host;
                register.Port = uri.Port.ToString();
                register.IsSSL = uri.Scheme == Uri.UriSchemeHttps;
                return RunDialog(register) == DialogResult.OK;
            }
        }

        bool SignedIn()
        {
            // Short-circuit: the sign-in dialog opens only while there is no ApiClient.
            return Api != null || SignIn();
        }
        #endregion

        #region 服务与模型
        bool FetchServices()
        {
            string error = null;
            // The exception is caught inside the lambda and read after Run returns. A failed
            // request therefore becomes a message and a false result instead of an exception in
            // the UI handler.
            FunnelHelper.Run(async () =>
            {
                try
                {
                    ServiceModels = await Api.GetServiceModelsAsync();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
            }, "正在读取服务列表");
            if (error != null)
            {
                ShowMessage(error);
            }
            return error == null;
        }

        public bool SelectService()
        {
            if (!SignedIn() || !FetchServices())
            {
                return false;
            }
            using (var form = new ServiceModelSelection())
            {
                form.CacheValue = ServiceModel;
                form.ServiceModelDictionary = ServiceModels;
                if (RunDialog(form) != DialogResult.OK)
                {
                    return false;
                }
                ServiceModel = form.CacheValue;
            }
            return true;
        }

        /// <summary>
        /// 在当前服务的模型中重新选择
        /// </summary>
        public bool SelectModel()
        {
            // The service list is fetched only once per session. A later call reuses ServiceModels
            // and does not ask the server again.
            if (ServiceModels == null && !(SignedIn() && FetchServices()))
            {
                return false;
            }
            // The keys are service-info strings, so each key is parsed to compare its Name with
            // the current Service. If no key matches, FirstOrDefault gives a default pair whose
            // Value is null, which is the "choose a service first" case below.
            var modelString = ServiceModels.FirstOrDefault(kv => new ServiceInfo(kv.Key).Name == Service).Value;
            if (modelString == null)
            {
                ShowMessage("请先选择服务");
                return false;
            }
            // The model string of the current service is split into ModelInfo entries, and only
            // their names are offered.
            using (var form = new ModelForms(ModelInfo.GetModelInfoList(modelString).Select(m => m.Name).ToArray()))
            {
                if (RunDialog(form) != DialogResult.OK || form.Selection == null)
                {
                    return false;
                }
                // The service part is kept and only the model part is replaced. For example, "A的x"
                // with Selection "y" becomes "A的y".
                ServiceModel = Service + "的" + form.Selection;
            }
            return true;
        }
        #endregion

        #region 对话翻译
        /// <summary>
        /// 翻译一段对话，译文追加到对话记录中；失败时返回 null
        /// </summary>
        public AskResult TranslateDialog(string text, string language, string background)
        {
            if (!SignedIn())
            {
                return null;
            }
            // A null answer covers both a thrown error and an empty reply. The error message is
            // shown when there is one, and otherwise "返回结果为空" (the result is empty).
            AskResult answer = null;
            string error = null;
            FunnelHelper.Run(async () =>
            {
                try
                {
                    answer = await Api.TranslateDialogAsync(text, language, background, Service, Model);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
            }, "正在翻译");
            if (answer == null)
            {
                ShowMessage(error ?? "返回结果为空");
                return null;
            }
            // Only successful translations are appended, each as an original/translation pair
            // followed by a blank line.
            txt_Chat.AppendText($"原文：{text}\r\n译文：{answer.Message}\r\n\r\n");
            return answer;
        }

        /// <summary>
        /// 以 Question 询问的名字把对话记录存入 UserLog，同名的记录被更新
        /// </summary>
        public bool SaveChat()
        {
            using (var question = new Question())
            {
                // An empty name cancels the save, just like Cancel does.
                if (RunDialog(question) != DialogResult.OK || string.IsNullOrEmpty(question.textBox1.Text))
                {
                    return false;
                }
                // Looking the row up by name first makes saving under an existing name overwrite
                // that chat instead of adding a second row.
                var row = ChatLogRow(question.textBox1.Text) ?? NewLogRow();
                row["role"] = txt_Background.Text;
                row["ChatLog"] = txt_Chat.Text;
                row["ChatLogName"] = question.textBox1.Text;
                row["LastUpdateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            ShowChatLogs();
            return true;
        }

        /// <summary>
        /// Single quotes are doubled for the DataTable filter syntax. For example, the name "Bob's"
        /// becomes the filter ChatLogName = 'Bob''s'.
        /// </summary>
        DataRow ChatLogRow(string name) => Data.MTable.Select("ChatLogName = '" + name.Replace("'", "''") + "'").FirstOrDefault();

        /// <summary>
        /// UserLog 中保存过的对话，按名列出
        /// </summary>
        void ShowChatLogs()
        {
            cbx_ChatLog.Items.Clear();
            // MTable also holds the database-connection row, which has an empty ChatLogName, so
            // the filter keeps it out of the chat list.
            cbx_ChatLog.Items.AddRange(Data.MTable.Rows.Cast<DataRow>().Select(r => 工.转.ToString(r["ChatLogName"])).Where(name => name != "").ToArray<object>());
        }

        /// <summary>
        /// 保存过的对话回到背景资料与对话记录；以同名再保存即更新它
        /// </summary>
        public void OpenChat(string name)
        {
            var row = ChatLogRow(name);
            if (row != null)
            {
                txt_Background.Text = 工.转.ToString(row["role"]);
                txt_Chat.Text = 工.转.ToString(row["ChatLog"]);
            }
        }

        DataRow NewLogRow()
        {
            var row = Data.MTable.NewRow();
            // The new ID is the highest ID plus one. For example, IDs 1 and 3 give 4, and an empty
            // table gives 0 + 1 = 1.
            row["ID"] = Data.MTable.Rows.Cast<DataRow>().Select(r => 工.转.ToInt(r["ID"])).DefaultIfEmpty(0).Max() + 1;
            row["KID"] = KeyRow["id"];
            Data.MTable.Rows.Add(row);
            return row;
        }
        #endregion

        #region 表格
        /// <summary>
        /// 第一张工作表读入 DataTable，首行为列名
        /// </summary>
        public static DataTable ReadSheet(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                // WorkbookFactory detects the file format from the stream, so both .xls and .xlsx
                // files open here.
                var workbook = WorkbookFactory.Create(stream);
                var sheet = workbook.GetSheetAt(0);
                var formatter = new DataFormatter();
                var evaluator = workbook.GetCreationHelper().CreateFormulaEvaluator();
                var table = new DataTable(sheet.SheetName);
                var header = sheet.GetRow(sheet.FirstRowNum);
                if (header == null)
                {
                    return table;
                }
                // The header row decides the column count, so cells to the right of the last
                // header cell are dropped. Header cells with the same text make Columns.Add throw
                // a DuplicateNameException. An empty header text gets an automatic name such as
                // "Column1".
                for (int c = 0; c < header.LastCellNum; c++)
                {
                    table.Columns.Add(formatter.FormatCellValue(header.GetCell(c), evaluator));
                }
                // Rows missing from the sheet are skipped instead of added as blank rows, so row
                // positions in the table can differ from the sheet.
                for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
                {
                    var row = sheet.GetRow(r);
                    if (row == null)
                    {
                        continue;
                    }
                    var newRow = table.NewRow();
                    for (int c = 0; c < table.Columns.Count; c++)
                    {
                        // Every value is read as its displayed text, with formulas evaluated, so
                        // numbers and dates arrive as strings formatted as the sheet shows them.
                        newRow[c] = formatter.FormatCellValue(row.GetCell(c), evaluator);
                    }
                    table.Rows.Add(newRow);
                }
                return table;
            }
        }

        /// <summary>
        /// 表写成 .xls，首行为列名（ExcelTranslateProgress 的 WriteExcelEvent）
        /// </summary>
        public static bool WriteSheet(DataTable table, string path)
        {
            var workbook = new HSSFWorkbook();
            // An untitled table is written as "Sheet1". Other names are first made valid as sheet
            // names, since a database table is named "address:db:table" and ':' is not allowed in
            // a sheet name.
            var sheet = workbook.CreateSheet(WorkbookUtil.CreateSafeSheetName(string.IsNullOrEmpty(table.TableName) ? "Sheet1" : table.TableName));
            var header = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
            }
            for (int r = 0; r < table.Rows.Count; r++)
            {
                var row = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    // Every cell is written as text, whatever the column type.
                    row.CreateCell(c).SetCellValue(工.转.ToString(table.Rows[r][c]));
                }
            }
            using (var stream = File.Create(path))
            {
                workbook.Write(stream);
            }
            return true;
        }

        public void OpenSheet(string path)
        {
            // Clearing the connection makes StartTranslate choose the sheet progress form and skip
            // the key-column check.
            Connection = null;
            ShowColumns(ReadSheet(path), null);
        }
        #endregion

        #region 数据库
        /// <summary>
        /// 用 UserLog 中记下的连接信息打开 DataBaseConnection，确定后建立连接
        /// </summary>
        public bool ConnectDatabase()
        {
            var log = DbLogRow;
            using (var form = new DataBaseConnection())
            {
                if (log != null)
                {
                    // Only the first logged connection is offered, because UseDatabase reuses that
                    // one row.
                    form.cbx_dbType.SelectedItem = 工.转.ToString(log["dbType"]);
                    form.txt_dbAddress.Text = 工.转.ToString(log["dbAddress"]);
                    form.txt_dbPort.Text = 工.转.ToString(log["dbPort"]);
                    form.txt_dbUser.Text = 工.转.ToString(log["dbUser"]);
                    form.txt_dbPass.Text = 工.转.ToString(log["dbPass"]);
                }
                if (RunDialog(form) != DialogResult.OK)
                {
                    return false;
                }
                UseDatabase(form.cbx_dbType.Text, form.txt_dbAddress.Text, form.txt_dbPort.Text, form.txt_dbUser.Text, form.txt_dbPass.Text);
            }
            return true;
        }

        /// <summary>
        /// The first row with a non-empty dbType is the single database log row, and UseDatabase
        /// overwrites it each time.
        /// </summary>
        DataRow DbLogRow => Data.MTable.Rows.Cast<DataRow>().FirstOrDefault(r => !string.IsNullOrEmpty(工.转.ToString(r["dbType"])));

        /// <summary>
        /// 建立连接（dbType 为 "MySQL" 或 "SQL Server"），记入 UserLog，列出数据库
        /// </summary>
        public void UseDatabase(string dbType, string address, string port, string user, string password)
        {
            // The connection object is created before the log row is written, but the database
            // listing below runs after it. A failed listing therefore still leaves the new details
            // saved in MTable.
            Connection = dbType == "SQL Server" ? new SqlServer连接(address, port, user, password) : new MySql连接(address, port, user, password);
            DbType = dbType;
            DbAddress = address;
            var log = DbLogRow ?? NewLogRow();
            log["dbType"] = dbType;
            log["dbAddress"] = address;
            log["dbPort"] = port;
            log["dbUser"] = user;
            log["dbPass"] = password;
            // Each dialect needs its own listing query, and the first column of the result holds
            // the database name in both.
            var databases = Connection.Fill(dbType == "SQL Server" ? "SELECT name FROM sys.databases" : "SHOW DATABASES");
            cbx_Database.Items.Clear();
            cbx_Database.Items.AddRange(databases.Rows.Cast<DataRow>().Select(r => (object)工.转.ToString(r[0])).ToArray());
        }

        /// <summary>
        /// MySQL keeps a database's tables under TABLE_SCHEMA, SQL Server under TABLE_CATALOG.
        /// </summary>
        DataTable Schema(string sql, string table = "")
        {
            var command = Connection.GetCommand();
            try
            {
                // {db} is the only text substitution. The database and table names go in as
                // parameters.
                command.CommandText = sql.Replace("{db}", DbType == "SQL Server" ? "TABLE_CATALOG" : "TABLE_SCHEMA");
                // Both parameters are always added, even when the query uses only @db.
                foreach (var (name, value) in new[] { ("@db", Database), ("@table", table) })
                {
                    var parameter = Connection.GetParameter();
                    parameter.ParameterName = name;
                    parameter.Value = value;
                    command.Parameters.Add(parameter);
                }
                var result = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    result.Load(reader);
                }
                return result;
            }
            finally
            {
                // The command is released in the finally block, so it is disposed even if
                // ExecuteReader or Load throws.
                Connection.DisposeCommand(command);
            }
        }

        public void SelectDatabase(string database)
        {
            Database = database;
            // The connection is switched before the table listing is read. Database also names the
            // table that SelectTable's queries and TableName refer to.
            Connection.SetDB(database);
            var tables = Schema("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' AND {db} = @db ORDER BY TABLE_NAME");
            cbx_Table.Items.Clear();
            cbx_Table.Items.AddRange(tables.Rows.Cast<DataRow>().Select(r => (object)工.转.ToString(r[0])).ToArray());
        }

        /// <summary>
        /// 读入整张表；字数上限取自表结构
        /// </summary>
        public void SelectTable(string table)
        {
            // The table name is quoted for the dialect, with the closing quote character doubled.
            // For example, "my]t" becomes [my]]t] on SQL Server, and "a`b" becomes `a``b` on
            // MySQL.
            var data = Connection.Fill(DbType == "SQL Server" ? $"SELECT * FROM [{table.Replace("]", "]]")}]" : $"SELECT * FROM `{table.Replace("`", "``")}`");
            data.TableName = $"{DbAddress}:{Database}:{table}";
            // Lengths are clamped to int. For example, a MySQL LONGTEXT length of 4294967295
            // becomes 2147483647.
            var limits = Schema("SELECT COLUMN_NAME, CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE {db} = @db AND TABLE_NAME = @table", table).Rows.Cast<DataRow>()
                .ToDictionary(r => 工.转.ToString(r[0]), r => (int)Math.Min(工.转.ToLong(r[1]), int.MaxValue));
            ShowColumns(data, limits);
        }
        #endregion

        #region 批量翻译
        /// <summary>
        /// 一个 Excel 单元格最多 32767 个字符
        /// </summary>
        const int SheetCellLimit = 32767;

        void ShowColumns(DataTable table, Dictionary<string, int> limits)
        {
            SourceTable = table;
            // The grid is rebuilt from scratch, so ticks from an earlier table or sheet do not
            // carry over.
            dgv_Columns.Rows.Clear();
            foreach (DataColumn column in table.Columns)
            {
                // Each row starts with both boxes unticked and the column's own name as its target
                // column. A sheet column gets a limit of 32767, and a database column without a
                // length in the schema gets 0.
                dgv_Columns.Rows.Add(false, false, column.ColumnName, limits == null ? SheetCellLimit : limits.TryGetValue(column.ColumnName, out var limit) ? limit : 0, column.ColumnName);
            }
            // Key columns are used only for database updates, so their checkbox column is hidden
            // for sheets.
            col_Key.Visible = limits != null;
            lbl_Source.Text = table.TableName;
        }

        /// <summary>
        /// 勾选“翻译”的列：列名、字数上限、写入列
        /// </summary>
        public Dictionary<string, TranslateColumns> ChosenColumns()
        {
            // The dictionary is keyed by column name; Limit and ToColumn come from the editable
            // cells.
            return dgv_Columns.Rows.Cast<DataGridViewRow>().Where(r => 工.转.ToBool(r.Cells[col_Translate.Index].Value)).ToDictionary(
                r => 工.转.ToString(r.Cells[col_Name.Index].Value),
                r => new TranslateColumns { Name = 工.转.ToString(r.Cells[col_Name.Index].Value), Limit = 工.转.ToInt(r.Cells[col_Limit.Index].Value), ToColumn = 工.转.ToString(r.Cells[col_ToColumn.Index].Value) });
        }

        /// <summary>
        /// 勾选“键列”的列
        /// </summary>
        public List<string> KeyColumns()
        {
            return dgv_Columns.Rows.Cast<DataGridViewRow>().Where(r => 工.转.ToBool(r.Cells[col_Key.Index].Value)).Select(r => 工.转.ToString(r.Cells[col_Name.Index].Value)).ToList();
        }

        TranslateType SelectedType => ((DBTranslateOptions)cbx_TranslateType.SelectedItem).Type;

        /// <summary>
        /// The progress forms call (missions, type, more information, target language).
        /// </summary>
        public Task<AskResult<ResponseMission[]>> TranslateMissions(RequestMission[] missions, TranslateType translateType, string moreInfo, string targetLanguage)
        {
            // The arguments are passed to the client in a different order: target language first,
            // then more information.
            return Api.TranslateDbAsync(missions, targetLanguage, moreInfo, translateType, Service, Model);
        }

        public ExcelTranslateProgress NewSheetProgress()
        {
            return new ExcelTranslateProgress
            {
                FromTable = SourceTable,
                translateColumns = ChosenColumns(),
                translateEvent = TranslateMissions,
                TranslateType = SelectedType,
                TargetLanguage = txt_Language.Text,
                MoreInfo = txt_MoreInfo.Text,
                WriteExcelEvent = WriteSheet,
            };
        }

        public DataBaseTranslateProgress NewDatabaseProgress()
        {
            return new DataBaseTranslateProgress
            {
                whereColumns = KeyColumns(),
                TableToTranslate = SourceTable,
                translateColumns = ChosenColumns(),
                translateEvent = TranslateMissions,
                dbType = DbType,
                TranslateType = SelectedType,
                TargetLanguage = txt_Language.Text,
                MoreInfo = txt_MoreInfo.Text,
            };
        }

        /// <summary>
        /// 打开表格或数据库的翻译进度窗口；它们自己保存结果（.xls 或 .sql）
        /// </summary>
        public bool StartTranslate()
        {
            // The selection is checked before signing in, so an incomplete selection only shows a
            // message and never opens the sign-in dialog. A database table also needs at least one
            // key column, while a sheet does not.
            if (SourceTable == null || ChosenColumns().Count == 0 || (Connection != null && KeyColumns().Count == 0))
            {
                ShowMessage(Connection == null ? "请先打开表格并勾选要翻译的列" : "请先选择表并勾选键列和要翻译的列");
                return false;
            }
            if (!SignedIn())
            {
                return false;
            }
            // The progress form is chosen by Connection: null means the source is a sheet.
            using (Form progress = Connection == null ? NewSheetProgress() : NewDatabaseProgress())
            {
                return RunDialog(progress) == DialogResult.OK;
            }
        }
        #endregion

        #region 界面事件
        /// <summary>
        /// A sheet or database that cannot be read is logged and shown, not thrown.
        /// </summary>
        void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // The stack trace goes only to the log, while the user sees just the message.
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// A cancelled sign-in leaves the window open: a new user registers from the menu, and
        /// every action asks for a sign-in first.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            SignIn();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Sign-in details, the selected model, chats and the database log are all kept only in
            // memory until this save.
            Data.SaveConfiguration();
        }

        private void mnu_SignIn_Click(object sender, EventArgs e)
        {
            SignIn();
        }

        private void mnu_Register_Click(object sender, EventArgs e)
        {
            Register();
        }

        private void mnu_Service_Click(object sender, EventArgs e)
        {
            SelectService();
        }

        private void mnu_Model_Click(object sender, EventArgs e)
        {
            SelectModel();
        }

        private void btn_Translate_Click(object sender, EventArgs e)
        {
            TranslateDialog(txt_Source.Text, txt_Language.Text, txt_Background.Text);
        }

        private void btn_SaveChat_Click(object sender, EventArgs e)
        {
            SaveChat();
        }

        private void cbx_ChatLog_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenChat(cbx_ChatLog.Text);
        }

        private void btn_OpenSheet_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Excel文件 (*.xls;*.xlsx)|*.xls;*.xlsx", Title = "打开表格" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Try(() => OpenSheet(dialog.FileName));
                }
            }
        }

        private void btn_Connect_Click(object sender, EventArgs e)
        {
            Try(() => ConnectDatabase());
        }

        private void cbx_Database_SelectedIndexChanged(object sender, EventArgs e)
        {
            Try(() => SelectDatabase(cbx_Database.Text));
        }

        private void cbx_Table_SelectedIndexChanged(object sender, EventArgs e)
        {
            Try(() => SelectTable(cbx_Table.Text));
        }

        private void btn_Start_Click(object sender, EventArgs e)
        {
            StartTranslate();
        }
        #endregion
    }
}
