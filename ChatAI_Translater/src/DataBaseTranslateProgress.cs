/*
 * Translates chosen columns of a database table in a background worker and shows the progress. On
 * load, the form reads earlier results from an XML history file and rebuilds the record table
 * `translated`, keyed on the anchor columns. The worker then walks every source row and column,
 * gathers texts into batches of GroupCountInOneSession, and sends up to SessionsCount batches at a
 * time through translateEvent, waiting for each round to finish. Results go back to the UI thread
 * through ReportProgress, and all writes to `translated` lock on the table itself. On closing, the
 * history is written back to XML and UPDATE statements are exported to a .sql file.
 */
using BlazorSystem.Shared.DTO;
using BlazorSystem.Shared.DTO.Translate;
using ChatAI_Translater.Models.DTO;
using FunnelAnimation;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Data;
using System.Text;
using LANVONEX;

namespace ChatAI_Translater
{
    public partial class DataBaseTranslateProgress : Form
    {
        //不需要翻译
        protected string NOWORK { get { return "[不需翻译]"; } }

        /// <summary>
        /// 可备读取的翻译记录。内含此次翻译的记录
        /// </summary>
        DataSet TranslateRecords = new DataSet();
        /// <summary>
        /// 翻译记录。一般为从TranslateRecords中提取的原DataTable的克隆。
        /// 用于快速输出翻译记录的功能。
        /// </summary>
        DataTable translated = new DataTable();

        /// <summary>
        /// 详细等待说明
        /// </summary>
        private List<string> TakeATimeMessages = new List<string>();

        /// <summary>
        /// 每会话几条记录
        /// </summary>
        public int GroupCountInOneSession = 8;
        /// <summary>
        /// 几个会话
        /// </summary>
        public int SessionsCount = 4;
        /// <summary>
        /// 批间冷却
        /// </summary>
        internal bool ShowCooldown;

        /// <summary>
        /// 此批翻译完成之后应该休息的原因
        /// </summary>
        private List<string> Rests = new List<string>();

        /// <summary>
        /// Set only in Bg_RunWorkerCompleted. While it is false, OnClosing asks the user to confirm
        /// before it stops the translation.
        /// </summary>
        bool IsDone = false;

        /// <summary>
        /// 表示还有没完成浏览的会话
        /// </summary>
        static int WorkingSessions = 0;
        /// <summary>
        /// 表示出现过浏览器无法获得数据的情况
        /// </summary>
        static List<Tuple<DataRow, string, string>> MessagesOnPrompt = new List<Tuple<DataRow, string, string>>();

        /// <summary>
        /// Static, so it is shared by every instance of the form. It is set when an answer fails
        /// and reset by the constructor. The worker reads it before queuing each cell and before
        /// sending the last round.
        /// </summary>
        static bool Terminated = false;

        public int ServiceIndex { get; set; }

        /// <summary>
        /// 翻译类型
        /// </summary>
        public TranslateType TranslateType { get; set; }

        /// <summary>
        /// 锚定列
        /// </summary>
        public List<string> whereColumns { get; internal set; }

        /// <summary>
        /// 待翻译数据
        /// </summary>
        public DataTable TableToTranslate { get; internal set; }

        /// <summary>
        /// 待翻译列及其翻译后的目标列
        /// </summary>
        public Dictionary<string, TranslateColumns> translateColumns { get; internal set; }

        /// <summary>
        /// 异步翻译技术
        /// </summary>
        public Func<RequestMission[], TranslateType, string, string, Task<BlazorSystem.Shared.Communication.AskResult<ResponseMission[]>>> translateEvent { get; internal set; } = null;

        /// <summary>
        /// 当有等待异常时执行的事件
        /// </summary>
        public Func<List<string>, Task<string>> takeATimeEvent { get; internal set; } = null;

        /// <summary>
        /// 数据库类型
        /// </summary>
        public string dbType { get; set; } = "MySQL";

        /// <summary>
        /// 其他信息意见
        /// </summary>
        public string MoreInfo { get; set; }
        /// <summary>
        /// Passed as the fourth argument to translateEvent, after TranslateType and MoreInfo.
        /// </summary>
        public string TargetLanguage { get; set; }

        public List<string> keys = new List<string>();
        /// <summary>
        /// -1 means no position yet. The displayed cell (_rowIndex, _colIndex) and the worker's
        /// cell (_currentRowIndex, _currentColIndex) are kept apart, so the user can browse while
        /// the worker moves on.
        /// </summary>
        int _rowIndex = -1, _currentRowIndex = -1, _currentColIndex = -1;
        /// <summary>
        /// While true, every move of the worker's cell also moves the displayed cell. Row
        /// navigation turns this off unless it lands on the worker's cell, and btn_CurrentProgress
        /// turns it back on.
        /// </summary>
        bool IsAutoFollowing = true;
        int _colIndex = -1;

        //当前编辑的行号
        protected int RowIndex
        {
            get { return _rowIndex; }
            set
            {
                // Out-of-range values are ignored without notice. For example, RowIndex-- at row 0
                // computes -1, fails this check, and leaves the row and its label unchanged.
                if (value >= 0 && TableToTranslate.Rows.Count > value)
                {
                    _rowIndex = value;
                    // Invoke is needed because the worker thread reaches this setter through
                    // CurrentRowIndex. The label is 1-based, so index 0 shows "1".
                    lab_RowNo.Invoke(() => { lab_RowNo.Text = (_rowIndex + 1).ToString(); });
                }
            }
        }

        //工作线程中发现并正在翻译的行号
        protected int CurrentRowIndex
        {
            get { return _currentRowIndex; }
            set
            {
                // The worker's row is recorded even when the display is not following, so
                // btn_CurrentProgress can jump back to it later.
                _currentRowIndex = value;
                if (IsAutoFollowing) { RowIndex = value; }
            }
        }

        //工作线程中发现并正在翻译的列号
        protected int CurrentColIndex
        {
            get { return _currentColIndex; }
            set
            {
                _currentColIndex = value;
                if (IsAutoFollowing) { ColIndex = value; }
            }
        }

        //当前编辑的列号
        protected int ColIndex
        {
            get { return _colIndex; }
            set
            {
                // Like RowIndex, an out-of-range column is ignored. A search that ends at -1 or at
                // Columns.Count leaves the display on the old column.
                if (TableToTranslate != null && value >= 0 && TableToTranslate.Columns.Count > value)
                {
                    _colIndex = value;
                    lab_ColName.Invoke(() => { lab_ColName.Text = TableToTranslate.Columns[_colIndex].ColumnName; });
                    // Reads from the row at RowIndex, so a valid row must be set first. The worker
                    // therefore assigns CurrentRowIndex before CurrentColIndex.
                    txt_Source.Invoke(() => { txt_Source.Text = 工.转.ToString(TableToTranslate.Rows[RowIndex][value]); });

                    txt_Translated.Invoke(() =>
                    {
                        var nowRow = TableToTranslate.Rows[RowIndex];
                        // Finds the history record by the row's anchor values. A null result means
                        // nothing has been recorded for the row yet, so it shows as pending.
                        var currentTranslate = ReadTranslated(nowRow);
                        string translatedMessage = string.Empty;
                        if (currentTranslate != null)
                        {
                            string column_name = TableToTranslate.Columns[value]?.ToString();
                            // Maps the source column to the target column of its translateColumns
                            // entry. A column with no entry uses its own name. For example, source
                            // "title" with ToColumn "title_en" reads the cell
                            // "title_en_translated".
                            string col = translateColumns?.ContainsKey(column_name) == true ? translateColumns[column_name].ToColumn : column_name;
                            translatedMessage = 工.转.ToString(currentTranslate[col + "_translated"]);
                            if (!string.IsNullOrEmpty(translatedMessage))
                            {
                                txt_Translated.Text = translatedMessage;

                            }
                            else
                            {
                                txt_Translated.Text = "[待处理]";
                            }
                            // Setting Checked raises chk_Rework_CheckedChanged, which writes the
                            // same value back into the record's rework cell.
                            bool isRework = 工.转.ToBool(currentTranslate["rework"]);
                            chk_Rework.Checked = isRework;
                        }
                        else
                        {
                            txt_Translated.Text = "[待处理]";
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Created in the constructor. Its handlers are attached in TranslateProgress_Load, just
        /// before it starts.
        /// </summary>
        private BackgroundWorker bg { get; set; }
        private string PathFileName { get; set; }

        public DataBaseTranslateProgress()
        {
            InitializeComponent();
            bg = new System.ComponentModel.BackgroundWorker();
            // Terminated is static, so it is cleared here. Without this, a failure in an earlier
            // form would keep this one from queuing anything.
            Terminated = false;
        }

        /// <summary>
        /// Rebuilds `translated` as a keyed copy of the history. Only rows with every anchor filled
        /// and every translation column holding real text are kept, and duplicate anchors keep the
        /// first row. It returns early, changing nothing, unless translateColumns, whereColumns and
        /// TableToTranslate are all set. Load calls it after pointing `translated` at the DataSet
        /// table of the same name.
        /// </summary>
        public void PrepareTable()
        {
            if (translateColumns == null) { return; }
            if (whereColumns == null) { return; }
            if (TableToTranslate == null) { return; }
            // 创建新的 DataTable 用于存储翻译结果
            if (translated == null)
            {
                // A table with a different name starts fresh here. Rows of other tables stay only
                // in TranslateRecords.
                translated = new DataTable(TableToTranslate.TableName);
            }
            else
            {
                if (translated.TableName != TableToTranslate.TableName)
                {
                    translated = new DataTable(TableToTranslate.TableName);
                }
            }

            foreach (var item in whereColumns)
            {
                if (!translated.Columns.Contains(item))
                {
                    // Anchor columns are always typed as string, whatever their type in the source
                    // table.
                    translated.Columns.Add(item, typeof(string));
                }
            }

            // 添加待翻译列和目标列到结果列表
            foreach (var column in translateColumns)
            {
                // Each target column is stored under ToColumn plus "_translated". The UI, the
                // worker and the SQL export all build this same name.
                if (!translated.Columns.Contains(column.Value.ToColumn + "_translated"))
                {
                    translated.Columns.Add(column.Value.ToColumn + "_translated", typeof(string));
                }
            }

            //将锚定列设置为翻译记录的主键
            DataTable keyedRecords = translated.Clone();

            try
            {
                keyedRecords.TableName = translated.TableName;
                DataColumn[] keyColumns = new DataColumn[whereColumns.Count];
                for (int i = 0; i < whereColumns.Count; i++)
                {
                    keyColumns[i] = keyedRecords.Columns[whereColumns[i]];
                }
                // The primary key makes Rows.Find work in ReadTranslated and NewTranslatingRow.
                // The keys are in whereColumns order, matching the arrays those methods build.
                keyedRecords.PrimaryKey = keyColumns;
                foreach (DataRow row in translated.Rows)
                {
                    // A row with any empty anchor value is dropped, because it could not be found
                    // again by its key.
                    bool defect = false;//检测是否有空值
                    string filter = string.Empty;
                    foreach (var cell in whereColumns)
                    {
                        string newCell = 工.转.ToString(row[cell]);
                        if (string.IsNullOrEmpty(newCell))
                        {
                            defect = true;
                            break;
                        }
                        // For anchors id=7 and lang=en, the filter becomes " id = '7'  and  lang =
                        // 'en' ". The values are placed between single quotes as they are.
                        string keyFilter = $" {cell} = '{newCell}' ";
                        if (!string.IsNullOrEmpty(filter) && !string.IsNullOrEmpty(keyFilter))
                        {
                            filter += " and ";
                        }
                        filter += keyFilter;
                    }
                    // A row survives only if every translation column has text that is neither
                    // empty nor one of the two failure markers. A partly translated row is
                    // therefore dropped, and all its cells are translated again.
                    if (defect == false)
                    {
                        foreach (var item in translateColumns)
                        {
                            var toColumn = item.Value.ToColumn;
                            if (工.转.ToString(row[toColumn + "_translated"]) == "翻译被终止")
                            {
                                defect = true;
                                break;
                            }
                            if (工.转.ToString(row[toColumn + "_translated"]) == "服务器访问 异常。翻译失败")
                            {
                                defect = true;
                                break;
                            }
                            if (string.IsNullOrEmpty(工.转.ToString(row[toColumn + "_translated"])))
                            {
                                defect = true;
                                break;
                            }
                        }
                    }
                    if (defect == false)
                    {
                        // Adding a second row with the same key would break the primary key. The
                        // Select check keeps the first row and skips any later duplicate.
                        var matches = keyedRecords.Select(filter);
                        if (matches.Length == 0)
                        {
                            var copy = keyedRecords.NewRow();
                            工应.数据.安全复制行(row, ref copy);
                            keyedRecords.Rows.Add(copy);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the copy partway. The rows copied so far are still kept,
                // because `translated` is replaced below anyway.
                MessageBox.Show($"旧记录读取错误。详细信息请见日志\r\n{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}");
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {
                }
            }
            //UI线程直接操作这个keyedRecords
            translated = keyedRecords;
            // Swaps the DataSet's table of this name for the keyed clone, so the WriteXml in
            // OnClosing saves the rebuilt table. Load makes sure a table of this name is already
            // in the DataSet.
            TranslateRecords.Tables.Remove(translated.TableName);
            TranslateRecords.Tables.Add(translated);

            // Added only when missing, so a history table that already has rework and skips keeps
            // their values.
            if (!translated.Columns.Contains("rework"))
            {
                translated.Columns.Add("rework", typeof(int));
            }
            if (!translated.Columns.Contains("skips"))
            {
                translated.Columns.Add("skips", typeof(string));
            }
        }

        /// <summary>
        /// 从已有翻译结果中读取
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public DataRow? ReadTranslated(DataRow dr)
        {
            // Builds the key in whereColumns order and searches under the table lock, because the
            // worker and the UI thread both call it. It returns null when there is no match, when
            // anchors or the table are missing, or when an exception occurs (which is logged).
            try
            {
                if (whereColumns != null && translated != null)
                {
                    object[] find = new object[whereColumns.Count];
                    for (int i = 0; i < whereColumns.Count; i++)
                    {
                        var item = whereColumns[i];
                        find[i] = dr[item];
                    }
                    lock (translated)
                    {
                        var checkrow = translated.Rows.Find(find);
                        if (checkrow != null)
                        {
                            return checkrow;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// 从已有翻译结果中查找已生成的行
        /// </summary>
        /// <param name="RowIndex"></param>
        /// <returns></returns>
        public DataRow LocateTranslatingRow(int RowIndex)
        {
            // Indexes by position in the record table, not by anchor value. The index therefore
            // follows the order of `translated`, not that of the source table.
            return translated.Rows[RowIndex];
        }


        /// <summary>
        /// 在翻译结果中新建译文
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public DataRow NewTranslatingRow(DataRow dr)
        {
            // Find-or-create: an existing record is returned, so all columns of one source row
            // share one record row. A new row gets only its anchor values, and its translations,
            // rework and skips start empty. The method throws when there are no anchors or no
            // record table.
            DataRow newRow = null;
            if (whereColumns != null && translated != null)
            {
                object[] find = new object[whereColumns.Count];
                for (int i = 0; i < whereColumns.Count; i++)
                {
                    var item = whereColumns[i];
                    find[i] = dr[item];
                }
                lock (translated)
                {
                    var checkrow = translated.Rows.Find(find);
                    if (checkrow != null)
                    {
                        return checkrow;
                    }
                    // The new row is built and added under the lock, as the UI thread writes
                    // the table while the worker runs.
                    newRow = translated.NewRow();
                    for (int i = 0; i < whereColumns.Count; i++)
                    {
                        var item = whereColumns[i];
                        newRow[item] = dr[item];
                    }
                    translated.Rows.Add(newRow);
                }
            }
            else
            {
                throw new Exception("没有锚定列或者翻译记录读取异常");
            }
            return newRow;
        }

        /// <summary>
        /// SQL Server only doubles single quotes. Any other dbType first doubles backslashes and
        /// then escapes quotes with a backslash, so O'Br\x becomes O\'Br\\x. The order matters:
        /// escaping the quote first would let the next step double its new backslash. Null or empty
        /// input is returned unchanged.
        /// </summary>
        private string EscapeSqlValue(string value)
        {
            if (string.IsNullOrEmpty(value)) { return value; }
            switch (dbType)
            {
                case "SQL Server":
                    return value.Replace("'", "''");
                default:
                    return value.Replace("\\", "\\\\").Replace("'", "\\'");
            }
        }

        /// <summary>
        /// Builds one UPDATE per record row. Rows whose skips cell is exactly "1", or whose rework
        /// is 1, are left out. The SET list holds the eligible target columns, and the WHERE clause
        /// holds the anchors, quoted for MySQL or SQL Server. Any other dbType yields no conditions
        /// and therefore no statements. Empty input returns an empty string.
        /// </summary>
        private string GenerateUpdateQueries()
        {
            StringBuilder sqlQueries = new StringBuilder();
            if (translateColumns == null) { return string.Empty; }
            if (TableToTranslate == null) { return string.Empty; }
            if (whereColumns == null) { return string.Empty; }

            string tableName = TableToTranslate.TableName;
            // A name with more than two ':'-separated parts uses the third part, so "a:b:orders"
            // becomes "orders". "a:orders" is used as it is.
            var strs = tableName.Split(':');
            if (strs != null && strs.Length > 2)
            {
                tableName = strs[2];
            }

            // The lock covers the whole loop, so rework or skip edits from the UI wait until the
            // script is built.
            lock (translated)
            foreach (DataRow row in translated.Rows)
            {
                if (工.转.ToString(row["skips"]) != "1")
                {
                    if (工.转.ToInt(row["rework"]) != 1)
                    {
                        //不返回被标记为重做的行
                        StringBuilder subQuery = new StringBuilder();
                        foreach (var item in translateColumns)
                        {
                            var toColumn = item.Value.ToColumn;
                            // NOWORK, the two failure markers, empty text and the columns listed
                            // in the row's skips are left out of the SET list.
                            if (!工.转.ToString(row["skips"]).Split(',').Contains(item.Key) && 工.转.ToString(row[toColumn + "_translated"]) != NOWORK && 工.转.ToString(row[toColumn + "_translated"]) != "翻译被终止" && 工.转.ToString(row[toColumn + "_translated"]) != "服务器访问 异常。翻译失败" && !string.IsNullOrEmpty(工.转.ToString(row[toColumn + "_translated"])))
                            {
                                // Target column names go in unquoted, and values are escaped and
                                // single-quoted, giving for example "title_en = 'Hello',". The
                                // trailing comma is trimmed below.
                                subQuery.AppendFormat("{0} = '{1}',", toColumn, EscapeSqlValue(工.转.ToString(row[toColumn + "_translated"])));
                            }
                        }
                        if (subQuery.Length > 0)
                        {
                            subQuery.Length--; // 去掉最后的逗号
                        }

                        var subCondition = new StringBuilder();
                        foreach (var where in whereColumns)
                        {
                            switch (dbType)
                            {
                                case "MySQL":
                                    subCondition.AppendFormat(" `{0}` = '{1}' and ", where, EscapeSqlValue(工.转.ToString(row[where])));
                                    break;
                                case "SQL Server":
                                    subCondition.AppendFormat(" [{0}] = '{1}' and ", where, EscapeSqlValue(工.转.ToString(row[where])));
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Removes the final " and ", which is five characters. " `id` = '7' and "
                        // becomes " `id` = '7'".
                        if (subCondition.Length > 5)
                        {
                            subCondition.Length -= 5;
                        }
                        // A row with no eligible column, or with no conditions, produces no
                        // statement. A full line looks like "Update orders Set title_en = 'Hi'
                        // where  `id` = '7';".
                        if (subQuery.Length > 0 && subCondition.Length > 0)
                        {
                            sqlQueries.AppendFormat("Update {0} Set {1} where {2};{3}", tableName, subQuery, subCondition, Environment.NewLine);
                        }
                    }
                }
            }
            return sqlQueries.ToString();
        }

        /// <summary>
        /// Exports the UPDATE script. When there is nothing to write, no dialog appears, and
        /// cancelling the dialog writes nothing. Errors are only logged, and the user is not told.
        /// </summary>
        private void SaveRecords()
        {
            try
            {
                string sqlQueries = GenerateUpdateQueries();
                if (!string.IsNullOrEmpty(sqlQueries))
                {
                    SaveFileDialog sfd = new SaveFileDialog
                    {
                        Filter = "Sql脚本文件 (*.sql)|*.sql|所有文件 (*.*)|*.*",
                        Title = "输出Sql文件",
                        DefaultExt = "sql",
                        OverwritePrompt = true,
                        CreatePrompt = true,
                    };
                    if (sfd.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    PathFileName = sfd.FileName;
                    if (File.Exists(PathFileName))
                    {
                        File.Delete(PathFileName);
                    }

                    using (FileStream stream = new FileStream(PathFileName, FileMode.Create))
                    {
                        // Encoding.UTF8.GetBytes emits no byte-order mark, so the file is UTF-8
                        // without a BOM.
                        byte[] buffer = Encoding.UTF8.GetBytes(sqlQueries);
                        stream.Write(buffer, 0, buffer.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sent as an Action payload so Bg_ProgressChanged runs it on the UI thread. The worker
        /// sets Maximum again shortly after, to SessionsCount * GroupCountInOneSession.
        /// </summary>
        private void InitializeProgressBar(System.ComponentModel.BackgroundWorker bg)
        {
            bg.ReportProgress(0, new Action(() =>
            {
                try
                {
                    pgb_Cooldown.Maximum = SessionsCount + 1;
                    pgb_Cooldown.Minimum = 0;
                    pgb_Cooldown.Value = 0;
                    gb_Cooldown.Text = "本轮进度";
                }
                catch { }
            }));
        }
        /// <summary>
        /// Runs after all rounds, putting the round bar back to a 0..100 range at 0.
        /// </summary>
        private void ResetProgressBar(System.ComponentModel.BackgroundWorker bg)
        {
            bg.ReportProgress(0, new Action(() =>
            {
                try
                {
                    pgb_Cooldown.Maximum = 100;
                    pgb_Cooldown.Minimum = 0;
                    pgb_Cooldown.Value = 0;
                }
                catch { }
            }));
        }

        /// <summary>
        /// Closing while the work is unfinished needs a Yes. Any other answer cancels the close and
        /// leaves the worker running.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!IsDone)
            {
                if (MessageBox.Show("\r\n确定要终止翻译吗？", "终止翻译", MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // CancelAsync only sets CancellationPending. The worker sees it at its next per-cell
            // check, not in the middle of a round.
            bg.CancelAsync();
            bg.DoWork -= Bg_DoWork;
            // The history file name is relative, so it lands in the current working directory. The
            // write holds the TranslateRecords and translated locks and is started before the SQL
            // export dialog.
            FunnelHelper.Run(() => { return Task.Run(() => { try { lock (TranslateRecords) { lock (translated) { TranslateRecords.WriteXml("TranslatedData.xml"); } } } catch (Exception ex) { try { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch { } } }); }, "正在保存历史数据");
            // Runs on the UI thread and can show a save dialog, so closing waits for the user's
            // choice.
            SaveRecords();
            base.OnClosing(e);
        }

        /// <summary>
        /// Shows the cooldown group if ShowCooldown is set and loads the history. It then sizes the
        /// overall bar, attaches the worker's handlers and starts the worker.
        /// </summary>
        private void TranslateProgress_Load(object sender, EventArgs e)
        {
            gb_Cooldown.Visible = ShowCooldown;
            // Copies TableToTranslate and names `translated` after it. ReadXml errors are ignored,
            // so a missing or unreadable TranslatedData.xml means an empty history. The table is
            // then added if absent, and `translated` is pointed at the DataSet's table before
            // PrepareTable keys it.
            FunnelHelper.Run(() => { return Task.Run(() => { try { TableToTranslate = TableToTranslate?.Copy(); translated.TableName = TableToTranslate?.TableName; try { TranslateRecords.ReadXml("TranslatedData.xml"); } catch { } if (!TranslateRecords.Tables.Contains(translated.TableName)) { TranslateRecords.Tables.Add(translated); } translated = TranslateRecords.Tables[translated.TableName]; PrepareTable(); } catch (Exception ex) { try { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch { } } }); }, "正在读取历史数据");
            // With no table, the worker is never started. RunWorkerCompleted then never fires, so
            // IsDone stays false.
            if (TableToTranslate == null)
            {
                return;
            }
            int translatingColumnsCount = 1;
            if (translateColumns != null)
            {
                translatingColumnsCount = translateColumns.Count;
            }
            // One step per cell. For example, 50 rows and 3 translation columns give a maximum of
            // 150, and the worker reports 1 for each cell it visits.
            pgb_Translate.Maximum = TableToTranslate.Rows.Count * translatingColumnsCount;
            pgb_Translate.Minimum = 0;
            pgb_Translate.Value = 0;
            pgb_Translate.Step = 1;
            // 初始化BackgroundWorker
            bg.DoWork += Bg_DoWork;
            bg.RunWorkerCompleted += Bg_RunWorkerCompleted;
            bg.ProgressChanged += Bg_ProgressChanged;
            bg.WorkerReportsProgress = true;
            bg.WorkerSupportsCancellation = true;
            // 启动BackgroundWorker进行翻译操作
            bg.RunWorkerAsync();
        }

        /// <summary>
        /// Visits every source row. Rows already finished only advance the bar. Other cells are
        /// either skipped by the language filter or queued as prompts. Batches are closed at
        /// GroupCountInOneSession prompts, and when SessionsCount batches are waiting, or the last
        /// cell is reached, the round is sent in parallel and awaited. Any exception is logged, and
        /// the worker then ends normally.
        /// </summary>
        private void Bg_DoWork(object? sender, DoWorkEventArgs e)
        {
            try
            {
                InitializeProgressBar(bg);

                // Only logs and returns true, so every "if (ExitEvent(...))" check goes on to
                // return.
                Func<string, bool> ExitEvent = new Func<string, bool>((string errorMsg) =>
                {
                    try { Logger.Instance.Log($"BG_DoWork:Complex Exception."); } catch { }
                    try { Logger.Instance.Log($"BG_DoWork:ExitEvent" + errorMsg); } catch { }
                    return true;
                });

                // batch is the open list of prompts. sessions holds closed batches waiting for
                // their round to be sent.
                var batch = new List<PromptMessage>();
                var sessions = new List<List<PromptMessage>>();
                if (TableToTranslate != null && translateColumns != null && translateEvent != null)
                {
                    int countTrans = 0;
                    Action closeBatch = null;
                    int count = translateColumns.Count;
                    count *= TableToTranslate.Rows.Count;
                    // One step per returned prompt. For example, 4 sessions of 8 prompts give a
                    // maximum of 32, which is also the largest possible round.
                    bg.ReportProgress(0, new Action(() =>
                    {
                        try
                        {
                            pgb_Cooldown.Maximum = SessionsCount * GroupCountInOneSession;
                        }
                        catch { }
                        try
                        {
                            pgb_Cooldown.Value = 0;
                        }
                        catch { }
                    }));
                    //创建每个片段
                    foreach (DataRow sourceRow in TableToTranslate.Rows)
                    {
                        // A record with rework 0 counts as done: each of its columns reports 1 and
                        // the row is skipped. A row with no record, or with rework set, is
                        // translated again.
                        DataRow? check = ReadTranslated(sourceRow);
                        if (check != null)
                        {
                            if (工.转.ToInt(check["rework"]) == 0)
                            {
                                foreach (var item in translateColumns)
                                {
                                    if (bg.CancellationPending)
                                    {
                                        if (ExitEvent("终止执行")) { return; }
                                    }
                                    bg.ReportProgress(1, new KeyValuePair<string, DataRow>(item.Key, check));
                                }
                                continue;
                            }
                        }

                        // Set before the column, because the ColIndex setter reads the row at
                        // RowIndex.
                        CurrentRowIndex = TableToTranslate.Rows.IndexOf(sourceRow);

                        foreach (var item in translateColumns)
                        {
                            // Terminated only breaks this inner loop. Later rows are still visited,
                            // but no more prompts are queued once it is set.
                            if (Terminated == true)
                            {
                                //这个循环里的循环全部自动结束趋于后面的保存
                                break;
                            }
                            // Counted before the cancel and skip checks, so cells skipped below
                            // still count. countTrans reaching count therefore marks the last cell
                            // of a run in which no row was already done.
                            countTrans++;
                            // Cancellation returns from DoWork at once. Prompts still in batch or
                            // sessions are never sent.
                            if (bg.CancellationPending)
                            {
                                if (ExitEvent("终止执行"))
                                {
                                    bg.ReportProgress(1, new KeyValuePair<string, DataRow>(item.Key, sourceRow));
                                    return;
                                }
                            }
                            // A key that is not a column of the source table only advances the
                            // bar.
                            if (TableToTranslate.Columns.Contains(item.Key) == false)
                            {
                                bg.ReportProgress(1, new KeyValuePair<string, DataRow>(item.Key, sourceRow));
                                continue;
                            }
                            CurrentColIndex = TableToTranslate.Columns.IndexOf(item.Key);
                            // The index of the target column in `translated`. Bg_ProgressChanged
                            // uses it to find the column name on the target row's table.
                            int colHandle = translated.Columns.IndexOf(item.Value.ToColumn + "_translated");
                            string newMessageToTranslate = 工.转.ToString(sourceRow[item.Key]);
                            // If the regex check throws, hasChinese stays false.
                            bool hasChinese = false;
                            try
                            {
                                // One character in this CJK range is enough for the text to count
                                // as Chinese. f2c then skips the text and c2f keeps it.
                                hasChinese = System.Text.RegularExpressions.Regex.IsMatch(newMessageToTranslate, "[\u4e00-\u9fa5]");//检测是否有中文
                            }
                            catch (Exception ex)
                            {
                                try { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch { }
                            }
                            // f2f sends every text. The other two types keep only texts with or
                            // without Chinese characters.
                            switch (TranslateType)
                            {
                                case TranslateType.f2c:
                                    if (hasChinese == true)
                                    {
                                        bg.ReportProgress(1, new KeyValuePair<string, DataRow>(item.Key, sourceRow));
                                        continue;
                                    }
                                    break;
                                case TranslateType.f2f:
                                    break;
                                case TranslateType.c2f:
                                    if (hasChinese == false)
                                    {
                                        bg.ReportProgress(1, new KeyValuePair<string, DataRow>(item.Key, sourceRow));
                                        continue;
                                    }
                                    break;
                            }

                            // The record row is created now, before any answer arrives. A cell
                            // that never receives text therefore stays empty, and PrepareTable
                            // drops the row at the next load.
                            var prompt = new PromptMessage()
                            {
                                ColHandle = colHandle,
                                SourceMessage = newMessageToTranslate,
                                Limit = item.Value.Limit
                            };
                            prompt.SourceRow = sourceRow;
                            prompt.TargetRow = NewTranslatingRow(sourceRow);

                            batch.Add(prompt);
                            // Reassigned for each queued cell. It captures the variables batch and
                            // sessions rather than their current values, so the last-round call
                            // below sends whatever is queued at that time. Closing adds batch to
                            // sessions. A full round, or the last cell, sends every session and
                            // waits for all of them; otherwise a new batch is started.
                            closeBatch = () =>
                            {
                                sessions.Add(batch);
                                // With 8 per session and 4 sessions, every 8th prompt closes a
                                // batch, and the 4th closed batch sends a round of up to 32
                                // prompts.
                                if (sessions.Count >= SessionsCount || countTrans == count)
                                {
                                    List<Task> tasks = new List<Task>();
                                    bg.ReportProgress(0, new Action(() =>
                                    {
                                        try
                                        {
                                            pgb_Cooldown.Value = 0;
                                        }
                                        catch { }
                                    }));
                                    foreach (var newRequests in sessions)
                                    {
                                        // Reports code 2 with the failed prompts, which
                                        // Bg_ProgressChanged ignores, and then logs. It always
                                        // returns true.
                                        Func<List<PromptMessage>, string, bool> ErrorEvent = new Func<List<PromptMessage>, string, bool>((List<PromptMessage> Prompts, string ErrorMsg) =>
                                        {
                                            try
                                            {
                                                bg.ReportProgress(2, Prompts);
                                            }
                                            catch (Exception ex)
                                            {
                                                try { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch { }
                                            }
                                            try
                                            {
                                                ExitEvent(ErrorMsg);
                                            }
                                            catch (Exception ex)
                                            {
                                                try { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch { }
                                            }
                                            return true;
                                        });

                                        try
                                        {
                                            //子线程提交一组
                                            Task task = new Func<List<PromptMessage>, Task>((newRequests) =>
                                            {
                                                string newMessageToTranslate = "";
                                                BlazorSystem.Shared.Communication.AskResult<ResponseMission[]>? answer = null;
                                                List<RequestMission> requestList = new List<RequestMission>();
                                                int invalidOffset = 0;
                                                // Mission IDs are 1-based and consecutive over
                                                // non-empty texts only; invalidOffset counts the skipped
                                                // ones. For example, sources "a", "", "b" get IDs 1,
                                                // none, 2, and the answers are matched back by these
                                                // IDs.
                                                for (int i = 0; i < newRequests.Count; i++)
                                                {
                                                    var prMessage = newRequests[i];
                                                    if (string.IsNullOrEmpty(prMessage.SourceMessage))
                                                    {
                                                        invalidOffset--;
                                                        continue;
                                                    }
                                                    prMessage.MissionID = i + invalidOffset + 1;
                                                    var mission = new RequestMission()
                                                    {
                                                        任务ID = prMessage.MissionID,
                                                        待翻译文本 = prMessage.SourceMessage,
                                                        最大字数限制 = prMessage.Limit
                                                    };
                                                    requestList.Add(mission);
                                                }
                                                // A batch of only empty texts is not sent: the server
                                                // cannot size an empty request and would end the run.
                                                if (requestList.Count == 0) { return Task.CompletedTask; }

                                                // tTranslate.Result rethrows if translateEvent
                                                // faulted. The continuation task then faults, and
                                                // Task.WaitAll below passes that on to the outer
                                                // catch of DoWork.
                                                return translateEvent(requestList.ToArray(), TranslateType, MoreInfo, TargetLanguage).ContinueWith((tTranslate) =>
                                                {
                                                    answer = tTranslate.Result;
                                                    // On a failed answer, the prompts of this session
                                                    // are reported and a message box is shown from the
                                                    // continuation thread. The other sessions of the
                                                    // round still finish.
                                                    if (!answer.Success)
                                                    {
                                                        ErrorEvent.Invoke(newRequests, "询问时遇到问题，无法继续");

                                                        MessageBox.Show("服务器访问 异常。翻译失败。");

                                                        // Terminated is static, so a failed answer stops
                                                        // queuing in every open instance until the
                                                        // constructor resets it.
                                                        Terminated = true;
                                                        return;
                                                    }

                                                    List<PromptMessage> didNotFinished = new List<PromptMessage>();
                                                    try
                                                    {
                                                        //这部分代码要处理的主要就是数据从API到窗体间的映射和冲突问题。把两行、内容串在一起了底层的数据定位逻辑不同。视觉显示的行和底层的数据逻辑不同
                                                        List<PromptMessage> donelist = new List<PromptMessage>();

                                                        if (Program.ISDEBUG)
                                                        {
                                                            Logger.Instance.Log($"原文：{newMessageToTranslate},译文：{answer}");
                                                        }
                                                        if (answer.Data != null)
                                                        {
                                                            // Every prompt starts in didNotFinished and leaves
                                                            // it once it has an answer with text.
                                                            foreach (var item in newRequests)
                                                            {
                                                                didNotFinished.Add(item);
                                                            }

                                                            foreach (var item in newRequests)
                                                            {
                                                                // Answers are matched by MissionID, and the first
                                                                // match wins if several share an ID.
                                                                var answers = answer.Data.Where(r => { return r.任务ID == item.MissionID; });
                                                                // Prompts with no matching answer, or with empty
                                                                // source text, get NOWORK but are not added to
                                                                // donelist. Their record cells are therefore never
                                                                // written.
                                                                if (string.IsNullOrEmpty(item.SourceMessage) || !answers.Any())
                                                                {
                                                                    item.TranslatedMessage = NOWORK;
                                                                    item.Done = true;
                                                                    didNotFinished.Remove(item);
                                                                    continue;
                                                                }
                                                                string translation = answers.First().翻译结果;
                                                                if (!string.IsNullOrEmpty(translation))
                                                                {
                                                                    didNotFinished.Remove(item);
                                                                }
                                                                // An empty translation is still written, and the
                                                                // next PrepareTable drops that row.
                                                                item.TranslatedMessage = translation;
                                                                item.Done = true;
                                                                donelist.Add(new PromptMessage(item));
                                                            }
                                                        }
                                                        // Code 1 with a list tells the UI thread to write
                                                        // each prompt into its target row. If Data is null,
                                                        // an empty list is sent.
                                                        bg.ReportProgress(1, donelist);
                                                    }
                                                    catch { }

                                                    try { Logger.Instance.Log("Queue translated successfully"); } catch { }
                                                });
                                            }).Invoke(newRequests);
                                            tasks.Add(task);
                                        }
                                        catch (Exception ex)
                                        {
                                            // This catch covers only exceptions thrown while
                                            // building or starting the task, not later failures
                                            // inside it.
                                            ErrorEvent.Invoke(newRequests, "服务器访问 异常。翻译失败。");
                                            bg.ReportProgress(0, new Action(() =>
                                            {
                                                try { Logger.Instance.Log($"bgw.RunWorkerCompleted:Complex Exception."); } catch { }
                                                try { Logger.Instance.Log($"bgw.RunWorkerCompleted:" + ex.Message + ":" + ex.StackTrace); } catch { }
                                                Exception iex = ex.InnerException;
                                                while (iex != null)
                                                {
                                                    try { Logger.Instance.Log($"bgw.RunWorkerCompleted:" + iex.Message + ":" + iex.StackTrace); } catch { }
                                                    iex = iex.InnerException;
                                                }
                                            }));
                                        }
                                    }
                                    // Blocks the worker until every session of the round ends. A
                                    // faulted session makes WaitAll throw, which leaves the
                                    // closure and the row loop.
                                    Task.WaitAll(tasks.ToArray());
                                    sessions.Clear();
                                    // batch is replaced rather than cleared because the old
                                    // list object still sits inside sessions.
                                    batch = new List<PromptMessage>();
                                    bg.ReportProgress(0, new Action(() =>
                                    {
                                        try
                                        {
                                            pgb_Cooldown.Value = 0;
                                        }
                                        catch { }
                                    }));
                                }
                                else
                                {
                                    //构建下一个点
                                    batch = new List<PromptMessage>();
                                }
                            };
                            // For example, with GroupCountInOneSession 8, the 8th queued prompt
                            // closes the batch.
                            if (batch.Count >= GroupCountInOneSession || countTrans == count)
                            {
                                closeBatch();
                            }

                            //转一下进度条
                            bg.ReportProgress(1, new KeyValuePair<string, DataRow>(item.Key, sourceRow));
                        }
                    }
                    // Prompts still queued when the rows run out (the last cells were skipped or
                    // already done) go out as a last round.
                    if (!Terminated && (batch.Count > 0 || sessions.Count > 0))
                    {
                        // Forcing countTrans to count makes closeBatch send the round even when
                        // fewer than SessionsCount batches are waiting. closeBatch is set here,
                        // because it is assigned whenever a prompt is queued.
                        countTrans = count;
                        closeBatch();
                    }
                }
                //等待其他线程的动作
                while (WorkingSessions > 0)
                {
                    continue;
                }
                ResetProgressBar(bg);
            }
            catch (Exception ex)
            {
                try { Logger.Instance.Log($"BG_DoWork:Complex Exception."); } catch { }
                try { Logger.Instance.Log($"BG_DoWork:" + ex.Message + ":" + ex.StackTrace); } catch { }
                Exception iex = ex.InnerException;
                while (iex != null)
                {
                    try { Logger.Instance.Log($"bgw.RunWorkerCompleted:" + iex.Message + ":" + iex.StackTrace); } catch { }
                    iex = iex.InnerException;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread and dispatches on the payload. A prompt list with code 1 writes
        /// each translation into its target column, sets rework to 0 and steps the round bar; code
        /// 2 is ignored. A KeyValuePair adds its code to the overall bar, an Action is run, and
        /// anything else adds 1. All exceptions are swallowed, including a ProgressBar value past
        /// its Maximum.
        /// </summary>
        private void Bg_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.UserState != null && e.UserState is List<PromptMessage>)
                {
                    switch (e.ProgressPercentage)
                    {
                        case 2:
                            break;
                        case 1:
                            try
                            {
                                var prms = e.UserState as List<PromptMessage>;
                                if (prms != null)
                                {
                                    foreach (var prm in prms)
                                    {
                                        // Only the cell writes are locked. Setting rework to 0
                                        // marks the row done, so the next run skips it.
                                        lock (translated)
                                        if (prm.TargetRow != null)
                                        {
                                            var columnName = prm.TargetRow.Table.Columns[prm.ColHandle].ColumnName;
                                            prm.TargetRow[columnName] = prm.TranslatedMessage;
                                            prm.TargetRow["rework"] = 0;
                                        }
                                        // An exception here is caught outside the foreach, so it
                                        // also skips the remaining prompts in the list.
                                        pgb_Cooldown.Value++;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // The pair carries a column key and a row, but only ProgressPercentage is
                    // used: 1 per visited cell.
                    if (e.UserState != null && 工.源头一致吗(e.UserState.GetType(), typeof(KeyValuePair<string, DataRow>)))
                    {
                        pgb_Translate.Value += e.ProgressPercentage;
                    }
                    else
                    {
                        if (e.UserState != null && 工.源头一致吗(e.UserState.GetType(), typeof(Action)))
                        {
                            Action paction = e.UserState as Action;
                            if (paction != null)
                            {
                                paction();
                            }
                        }
                        else
                        {
                            pgb_Translate.Value++;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Also fires after a cancel or a logged exception. Setting IsDone first means closing then
        /// asks for no confirmation.
        /// </summary>
        private void Bg_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                IsDone = true;
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception)
            {
            }
        }

        #region UI动作

        /// <summary>
        /// Steps left past columns that are not keys of translateColumns. For columns [id, title,
        /// body] with keys title and body, "body" moves to "title", while "title" reaches -1 and
        /// stays. IsAutoFollowing is not changed.
        /// </summary>
        private void btn_PrevCol_Click(object sender, EventArgs e)
        {
            //展示前列
            int newCol = ColIndex;
            newCol--;
            if (translateColumns != null && TableToTranslate != null)
            {
                while (newCol >= 0 && !translateColumns.ContainsKey(工.转.ToString(TableToTranslate.Columns[newCol])))
                {
                    newCol--;
                }
            }
            ColIndex = newCol;
        }
        /// <summary>
        /// Mirror of the previous-column search. Running past the last column leaves ColIndex
        /// unchanged.
        /// </summary>
        private void btn_NextCol_Click(object sender, EventArgs e)
        {
            //展示后列
            int newCol = ColIndex;
            newCol++;
            if (translateColumns != null && TableToTranslate != null)
            {
                while (newCol < TableToTranslate.Columns.Count && !translateColumns.ContainsKey(工.转.ToString(TableToTranslate.Columns[newCol])))
                {
                    newCol++;
                }
            }
            ColIndex = newCol;
        }
        /// <summary>
        /// At row 0 the decrement is ignored. Assigning ColIndex to itself runs the setter again to
        /// show the new row's source and translation. Following resumes only if the result equals
        /// the worker's cell.
        /// </summary>
        private void btn_PrevRow_Click(object sender, EventArgs e)
        {
            //展示前行
            RowIndex--;
            ColIndex = ColIndex;

            if (CurrentRowIndex == RowIndex && CurrentColIndex == ColIndex)
            {
                IsAutoFollowing = true;
            }
            else
            {
                IsAutoFollowing = false;
            }
        }

        /// <summary>
        /// Same as the previous-row handler. Past the last row, the index stays put.
        /// </summary>
        private void btn_NextRow_Click(object sender, EventArgs e)
        {
            //展示后行
            RowIndex++;
            ColIndex = ColIndex;

            if (CurrentRowIndex == RowIndex && CurrentColIndex == ColIndex)
            {
                IsAutoFollowing = true;
            }
            else
            {
                IsAutoFollowing = false;
            }
        }

        /// <summary>
        /// Writes 1 or 0 into the record's rework cell, and does nothing if the row has no record
        /// yet. Rework 1 keeps the row out of the SQL script and makes the next run translate it
        /// again.
        /// </summary>
        private void chk_Rework_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (TableToTranslate != null)
                {
                    var nowRow = TableToTranslate.Rows[RowIndex];
                    var currentTranslate = ReadTranslated(nowRow);
                    if (currentTranslate != null)
                    {
                        lock (translated) { currentTranslate["rework"] = 工.转.ToInt(chk_Rework.Checked); }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds or removes the current source column name in the comma list stored in skips.
        /// GenerateUpdateQueries checks this list against translateColumns keys. For example,
        /// checking "title" on an empty cell stores ",title", and unchecking it leaves "".
        /// </summary>
        private void chk_Skip_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (TableToTranslate != null)
                {
                    var nowRow = TableToTranslate.Rows[RowIndex];
                    var currentTranslate = ReadTranslated(nowRow);
                    if (currentTranslate != null)
                    {
                        string currentCol = TableToTranslate.Columns[ColIndex].ColumnName;
                        string cols = LANVONEX.工.转.ToString(currentTranslate["skips"]);
                        if (chk_Skip.Checked == false)
                        {
                            var newlist = cols.Split(',').Where(x => { return x.Trim() != currentCol; }).ToArray();
                            cols = String.Join(",", newlist);
                        }
                        else
                        {
                            if (!cols.Split(',').Contains(currentCol))
                            {
                                cols += ("," + currentCol);
                            }
                        }
                        lock (translated) { currentTranslate["skips"] = cols; }
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Sets DialogResult. For a form shown with ShowDialog, this starts closing, and OnClosing
        /// then asks, cancels the worker, saves the history and exports the SQL.
        /// </summary>
        private void btn_Terminal_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        #endregion
        /// <summary>
        /// Goes to row 0 and searches left from the current column for a translation column. The
        /// inner loop stops at a key or after stepping onto index 0, and a found index becomes the
        /// candidate in second. A candidate of -1 is ignored by the ColIndex setter. For [title,
        /// body] with both as keys and ColIndex 1, the search ends at 0.
        /// </summary>
        private void btn_First_Click(object sender, EventArgs e)
        {
            RowIndex = 0;
            int first = ColIndex;
            int second = first;
            first--;
            if (translateColumns != null && TableToTranslate != null)
            {
                do
                {
                    bool goback = false;
                    while (first >= 0 && !translateColumns.ContainsKey(工.转.ToString(TableToTranslate.Columns[first])))
                    {
                        first--;
                        if (first == 0)
                        {
                            goback = true;
                            break;
                        }
                    }
                    if (!goback)
                    {
                        second = first;
                    }
                    first--;
                }
                while (first >= 0);
            }
            ColIndex = second;

            if (CurrentRowIndex == RowIndex && CurrentColIndex == ColIndex)
            {
                IsAutoFollowing = true;
            }
            else
            {
                IsAutoFollowing = false;
            }
        }

        /// <summary>
        /// Jumps back to the worker's cell and resumes following it.
        /// </summary>
        private void btn_CurrentProgress_Click(object sender, EventArgs e)
        {
            RowIndex = CurrentRowIndex;
            ColIndex = CurrentColIndex;
            IsAutoFollowing = true;
        }
    }
}
