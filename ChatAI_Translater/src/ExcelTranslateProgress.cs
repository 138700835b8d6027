/*
 * Runs a translation pass over chosen columns of a DataTable and keeps the results in a separate
 * record table, translated, which holds one row per source row keyed by that row's index. The
 * caller sets FromTable, translateColumns and translateEvent before showing the form. Load
 * prepares the record table in a background task, sizes the overall progress bar and starts a
 * BackgroundWorker. Bg_DoWork walks every row and configured column, puts cells that need work
 * into groups, sends each round of groups in parallel through translateEvent and waits for them
 * before going on. Most updates travel back through ReportProgress as an Action, a one-step
 * KeyValuePair or a list of finished PromptMessage items, which Bg_ProgressChanged runs, counts or
 * writes on the UI thread. The navigation buttons move a viewing position that copies the worker's
 * position while IsAutoFollowing is true, and closing the form saves translated through
 * WriteExcelEvent.
 */
using BlazorSystem.Shared.DTO;
using BlazorSystem.Shared.DTO.Translate;
using System.ComponentModel;
using System.Data;
using LANVONEX;

namespace ChatAI_Translater
{
    public partial class ExcelTranslateProgress : Form
    {
        /// <summary>
        /// Static, so it is shared by every instance of the form. Bg_DoWork spins on it until it is
        /// zero before it resets the cooldown bar.
        /// </summary>
        static int WorkingSessions = 0;
        static List<Tuple<DataRow, string, string>> MessagesOnPrompt = new List<Tuple<DataRow, string, string>>();
        /// <summary>
        /// Static flag that stops any further cell from being queued once a request fails. The
        /// constructor clears it, so a failure in an earlier form does not stop a new run.
        /// </summary>
        static bool Terminated = false;
        /// <summary>
        /// Marker placed in TranslatedMessage for a cell whose source is empty or whose MissionID
        /// has no matching answer.
        /// </summary>
        protected string NOWORK { get => "[不需翻译]"; }


        /// <summary>
        /// Set by Bg_RunWorkerCompleted. Once it is true, OnClosing closes without asking the user
        /// to confirm.
        /// </summary>
        private bool IsDone = false;
        /// <summary>
        /// Read once in Load to decide whether the cooldown group box is shown.
        /// </summary>
        internal bool ShowCooldown = false;

        /// <summary>
        /// Record table that PrepareTable rebuilds. Each row holds KeyColumnName, one
        /// "&lt;ToColumn&gt;_translated" column per translateColumns entry, "rework" and "skips".
        /// The worker, its continuations and the UI handlers all use it, which is why most accesses
        /// lock on it.
        /// </summary>
        DataTable translated = new DataTable();
        private List<string> TakeATimeMessages = new();

        /// <summary>
        /// Number of cells packed into one request. closeGroup is called when messages reaches this
        /// count.
        /// </summary>
        public int GroupCountInOneSession = 8;
        /// <summary>
        /// Number of groups collected before a round is sent in parallel and waited on. Together
        /// with GroupCountInOneSession it also sets the cooldown bar maximum.
        /// </summary>
        public int SessionsCount = 4;
        private List<string> Rests = new List<string>();

        #region 显示信息
        private int _currentRowIndex;
        /// <summary>
        /// Position of the worker, set from the worker thread in Bg_DoWork. While IsAutoFollowing
        /// is true the setter copies the value into RowIndex, so the display moves with the work.
        /// </summary>
        protected int CurrentRowIndex
        {
            get => _currentRowIndex;
            set
            {
                _currentRowIndex = value;
                if (IsAutoFollowing)
                {
                    RowIndex = value;
                }
            }
        }

        private int _currentColIndex;
        /// <summary>
        /// Column the worker is on. It is mirrored into ColIndex under the same rule as
        /// CurrentRowIndex. Bg_DoWork sets the row before the column, because the ColIndex setter
        /// reads RowIndex.
        /// </summary>
        protected int CurrentColIndex
        {
            get => _currentColIndex;
            set
            {
                _currentColIndex = value;
                if (IsAutoFollowing)
                {
                    ColIndex = value;
                }
            }
        }


        /// <summary>
        /// Stays -1 until a valid row is first assigned.
        /// </summary>
        private int _rowIndex = -1;
        /// <summary>
        /// Row being viewed. Values outside 0..Rows.Count-1 are ignored and the old value stays, so
        /// stepping back from row 0 leaves it at 0. The label shows the row 1-based, for example
        /// index 0 shows "1". Invoke lets the worker thread set the label too.
        /// </summary>
        protected int RowIndex
        {
            get => _rowIndex;
            set
            {
                if (value >= 0 && TableToTranslate.Rows.Count > value)
                {
                    _rowIndex = value;
                    lab_RowNo.Invoke(() => { lab_RowNo.Text = (_rowIndex + 1).ToString(); });
                }
            }
        }

        /// <summary>
        /// True while the view copies the worker's position. The row buttons switch it off when the
        /// view moves away from that position, and btn_CurrentProgress turns it back on.
        /// </summary>
        private bool IsAutoFollowing = true;

        private int _colIndex = -1;
        /// <summary>
        /// Column being viewed. Setting it refreshes the column label, the source text for
        /// (RowIndex, value) and the translated text, so RowIndex must already be valid. Values
        /// outside 0..Columns.Count-1 are ignored.
        /// </summary>
        protected int ColIndex
        {
            get
            {
                return _colIndex;
            }
            set
            {
                if (TableToTranslate != null)
                {
                    if (value >= 0 && TableToTranslate.Columns.Count > value)
                    {
                        _colIndex = value;
                        // Each control update is marshalled with Invoke, so this setter can run
                        // from the worker thread as well as from button handlers.
                        lab_ColName.Invoke(() => { lab_ColName.Text = TableToTranslate.Columns[_colIndex].ColumnName; });
                        txt_Source.Invoke(() => { txt_Source.Text = LANVONEX.工.转.ToString(TableToTranslate.Rows[RowIndex][value]); });
                        txt_Translated.Invoke(() =>
                        {
                            DataRow dr = TableToTranslate.Rows[RowIndex];
                            // Finds the record for the viewed source row. A missing record shows
                            // the placeholder text rather than an error.
                            DataRow r = ReadTranslated(dr);
                            string translated_value = string.Empty;
                            if (r != null)
                            {
                                string origin_column = TableToTranslate.Columns[value]?.ToString();
                                // Maps a source column to the record column through
                                // translateColumns[...].ToColumn. A column with no entry falls
                                // back to its own name. For example, source "Name" with ToColumn
                                // "NameEn" reads "NameEn_translated".
                                string translated_column = (translateColumns?.ContainsKey(origin_column) ?? false) ? translateColumns[origin_column].ToColumn : origin_column;
                                translated_value = LANVONEX.工.转.ToString(r[translated_column + "_translated"]);
                                if (!string.IsNullOrEmpty(translated_value))
                                {
                                    txt_Translated.Text = translated_value;
                                }
                                else
                                {
                                    txt_Translated.Text = "[待处理]";
                                }
                                bool rework = LANVONEX.工.转.ToBool(r["rework"]);
                                // Setting Checked here raises chk_Rework_CheckedChanged, which
                                // writes the same value back into the record's "rework".
                                chk_Rework.Checked = rework;
                            }
                            else
                            {
                                txt_Translated.Text = "[待处理]";
                            }
                        });
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Created in the constructor. Load attaches its handlers and starts it.
        /// </summary>
        private BackgroundWorker bg { get; set; }
        /// <summary>
        /// Keyed by source column name. Value.ToColumn names the record column and Value.Limit
        /// becomes each cell's maximum length.
        /// </summary>
        public Dictionary<string, Models.DTO.TranslateColumns> translateColumns { get; internal set; }
        /// <summary>
        /// Called once per non-empty group with the missions, TranslateType, MoreInfo and
        /// TargetLanguage. The worker uses only the result's Success and Data.
        /// </summary>
        public Func<RequestMission[], TranslateType, string, string, Task<BlazorSystem.Shared.Communication.AskResult<ResponseMission[]>>> translateEvent { get; internal set; }
        /// <summary>
        /// Random per instance ("c" plus 32 hex digits) so it is unlikely to match a spreadsheet
        /// column name. It holds the source row's index in TableToTranslate.
        /// </summary>
        private string KeyColumnName = "c" + Guid.NewGuid().ToString().Replace("-", "");
        public Func<List<string>, Task<string>> takeATimeEvent { get; internal set; }
        public string dbType { get; set; }

        /// <summary>
        /// Clears the static Terminated flag, so a failure in an earlier run does not stop this
        /// one.
        /// </summary>
        public ExcelTranslateProgress()
        {
            InitializeComponent();
            bg = new BackgroundWorker();
            Terminated = false;
            dbType = "MySQL";
        }

        #region 可写入设置
        public int ServiceIndex { get; set; }
        public TranslateType TranslateType { get; set; }
        public DataTable FromTable
        {
            // Write-only. It stores the result of LANVONEX.工.CopyWithData on the given table as
            // the table the worker walks.
            set { TableToTranslate = LANVONEX.工.CopyWithData(value); }
        }
        public List<string> keys = new();

        string PathFileName { get; set; }
        public string MoreInfo { get; set; }
        public string TargetLanguage { get; set; }
        /// <summary>
        /// Receives the record table and the output path. The path is empty when LocalSave is true.
        /// </summary>
        public Func<DataTable, string, bool> WriteExcelEvent { get; internal set; }
        /// <summary>
        /// When true, SaveRecords skips the save dialog and passes an empty path to
        /// WriteExcelEvent.
        /// </summary>
        public bool LocalSave { get; internal set; }
        private DataTable TableToTranslate;
        #endregion





        /// <summary>
        /// Builds the record table. It adds the key column and the translated columns, then copies
        /// each still-valid existing row into a clone whose primary key is the key column, and
        /// keeps that clone. It returns early, leaving translated unchanged, when translateColumns
        /// or TableToTranslate is null.
        /// </summary>
        public void PrepareTable()
        {
            if (translateColumns == null)
            {
                return;
            }
            if (TableToTranslate == null)
            {
                return;
            }
            // The table object is kept only when its name matches the source table's name. Load
            // syncs the two names just before calling this method.
            if (translated == null)
            {
                translated = new System.Data.DataTable(TableToTranslate.TableName);
            }
            else if (translated.TableName != TableToTranslate.TableName)
            {
                translated = new System.Data.DataTable(TableToTranslate.TableName);
            }
            // Holds the source row index that ReadTranslated and NewTranslatingRow later look up
            // with Rows.Find.
            translated.Columns.Add(KeyColumnName, typeof(int));
            foreach (var item in translateColumns)
            {
                // Several source columns may share one ToColumn, so each "<ToColumn>_translated"
                // column is added only once.
                if (!translated.Columns.Contains(item.Value.ToColumn + "_translated"))
                {
                    translated.Columns.Add(item.Value.ToColumn + "_translated", typeof(string));
                }
            }
            // Clone copies the columns but not the rows. The primary key is then set on the clone
            // so that valid rows can be merged into it without duplicate keys.
            var tClone = translated.Clone();
            try
            {
                tClone.TableName = translated.TableName;
                System.Data.DataColumn[] keyColumns = new DataColumn[] { tClone.Columns[KeyColumnName], };
                tClone.PrimaryKey = keyColumns;
                string[] keyFields = keyColumns.Select(c => c.ColumnName).ToArray();

                foreach (System.Data.DataRow row in translated.Rows)
                {
                    bool dropRow = false;
                    string filter = String.Empty;
                    foreach (var key in keyFields)
                    {
                        var value = LANVONEX.工.转.ToString(row[key]);
                        if (string.IsNullOrEmpty(value))
                        {
                            dropRow = true;
                            break;//key是空的就跳过这一条
                        }
                        // Builds a DataTable.Select expression per key. For index 3 it gives "
                        // c<guid> = '3' ", and several keys would be joined with " and ".
                        string keyFilter = $" {key} = '{value}' ";
                        if (!string.IsNullOrEmpty(filter) && !string.IsNullOrEmpty(keyFilter))
                        {
                            filter += " and ";
                        }
                        filter += keyFilter;
                    }
                    if (!dropRow)
                    {
                        // A row is dropped if any translated column is empty or holds one of the
                        // two failure markers, so those cells are treated as untranslated.
                        foreach (var item in translateColumns)
                        {
                            string toColumn = item.Value.ToColumn;
                            if (LANVONEX.工.转.ToString(row[toColumn + "_translated"]) == "翻译被终止")
                            {
                                dropRow = true;
                                break;//这个值无效
                            }
                            if (LANVONEX.工.转.ToString(row[toColumn + "_translated"]) == "服务器访问 异常。翻译失败")
                            {
                                dropRow = true;
                                break;//这个值无效
                            }
                            if (string.IsNullOrEmpty(LANVONEX.工.转.ToString(row[toColumn + "_translated"])))
                            {
                                dropRow = true;
                                break;//这个值无效
                            }
                        }
                    }
                    if (dropRow)
                    {
                        continue;
                    }
                    var matches = tClone.Select(filter);
                    // Only the first row seen for a key is kept, and later rows with the same key
                    // are skipped.
                    if (matches.Length == 0)
                    {
                        DataRow dr = tClone.NewRow();
                        LANVONEX.工应.数据.安全复制行(row, ref dr);
                        tClone.Rows.Add(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the user is told and the error is logged. translated is still
                // replaced below with the clone, so rows copied before the failure are kept.
                System.Windows.Forms.MessageBox.Show("旧记录读取错误。详细信息请见日志\r\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                try
                {
                    LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch (Exception) { }
            }

            translated = tClone;
            // Added after the merge, so these two columns exist even when the old table lacked
            // them. Bg_DoWork reads "rework" and chk_Skip writes "skips".
            if (!translated.Columns.Contains("rework"))
            {
                translated.Columns.Add("rework", typeof(int));
            }
            if (!translated.Columns.Contains("skips"))
            {
                translated.Columns.Add("skips", typeof(string));
            }
            //初始化列
            LANVONEX.工.CopyData(translated, TableToTranslate);

        }


        /// <summary>
        /// Finds the record by the index of a source row in its table. Returns null when
        /// translated is null, no record exists, or the lookup throws, which is logged.
        /// </summary>
        public System.Data.DataRow ReadTranslated(System.Data.DataRow dr)
        {
            try
            {
                if (translated != null)
                {
                    lock (translated)
                    {
                        // Looks up the record by the source row's position in its own table.
                        // Rows.Find throws when translated has no primary key, for example before
                        // PrepareTable has run, and that case ends in the catch below with null.
                        var r = translated.Rows.Find(new object[] { dr.Table.Rows.IndexOf(dr) });
                        if (r != null)
                        {
                            return r;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                }
                catch (Exception) { }
            }
            return null;
        }


        /// <summary>
        /// Indexes translated by position, not by key. Records are added in the order cells are
        /// first queued, so a position may differ from the source row index.
        /// </summary>
        public System.Data.DataRow LocateTranslatingRow(int RowIndex)
        {
            return translated.Rows[RowIndex];
        }
        /// <summary>
        /// Returns the existing record for the source row or creates one with the key set, so a
        /// cell gets a record as soon as it is queued.
        /// </summary>
        public System.Data.DataRow NewTranslatingRow(DataRow dr)
        {
            System.Data.DataRow record = null;
            if (translated != null)
            {
                lock (translated)
                {
                    var r = translated.Rows.Find(new object[] { dr.Table.Rows.IndexOf(dr) });
                    if (r != null)
                    {
                        return r;
                    }
                    // Added under the lock, as the UI thread writes the table while the worker
                    // runs.
                    record = translated.NewRow();
                    record[KeyColumnName] = dr.Table.Rows.IndexOf(dr);
                    record.SetData("SourceRow", dr);
                    translated.Rows.Add(record);
                }
            }
            else
            {
                // Thrown inside Bg_DoWork's message initializer, so it ends the pass through that
                // method's outer catch.
                throw new Exception("没有锚定列或者翻译记录读取异常");
            }
            return record;
        }


        /// <summary>
        /// Writes the record table through WriteExcelEvent. Unless LocalSave is set, the user first
        /// picks an .xls path, and cancelling the dialog returns without writing. Any exception is
        /// only logged.
        /// </summary>
        private void SaveRecords()
        {
            try
            {
                var outFile = string.Empty;
                if (!LocalSave)
                {
                    var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                    saveFileDialog.Filter = "Xls文件 (*.xls)|*.xls";
                    saveFileDialog.Title = "Excel文件";
                    saveFileDialog.DefaultExt = "xls";
                    saveFileDialog.OverwritePrompt = true;
                    if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    outFile = saveFileDialog.FileName;
                }
                if (WriteExcelEvent != null)
                {
                    // Holds the lock so that no worker continuation or UI handler changes rows
                    // while the table is written.
                    lock (translated) { WriteExcelEvent(translated, outFile); }
                }
            }
            catch (Exception ex) { try { LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch (Exception) { } }
        }


        /// <summary>
        /// Posts an Action through ReportProgress, and Bg_ProgressChanged runs it on the UI thread.
        /// The maximum set here is replaced by SessionsCount * GroupCountInOneSession early in
        /// Bg_DoWork.
        /// </summary>
        private void InitializeProgressBar(BackgroundWorker bg)
        {
            bg.ReportProgress(0, (Action)(() =>
            {
                try
                {
                    pgb_Cooldown.Maximum = SessionsCount + 1;
                    pgb_Cooldown.Minimum = 0;
                    pgb_Cooldown.Value = 0;
                    gb_Cooldown.Text = "本轮进度";
                }
                catch (Exception) { }
            }));

        }
        /// <summary>
        /// Returns the cooldown bar to 0..100 after the pass ends. It also goes through
        /// ReportProgress because it is called from the worker.
        /// </summary>
        private void ResetProgressBar(BackgroundWorker bg)
        {
            bg.ReportProgress(0, (Action)(() =>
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
        /// Asks for confirmation only while the run is unfinished, and answering No keeps the form
        /// open. Otherwise it requests cancellation, detaches DoWork and saves. CancelAsync only
        /// sets CancellationPending, so the worker stops at its next per-column check.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!IsDone)
            {
                if (System.Windows.Forms.MessageBox.Show("\r\n确定要终止翻译吗？", "终止翻译", System.Windows.Forms.MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            bg.CancelAsync();
            bg.DoWork -= Bg_DoWork;//删除事件
            SaveRecords();
            base.OnClosing(e);
        }

        /// <summary>
        /// Prepares the record table inside FunnelAnimation.FunnelHelper.Run, then sizes the
        /// overall bar and starts the worker. The method returns before starting anything when no
        /// source table was given.
        /// </summary>
        private void TranslateProgress_Load(object sender, EventArgs e)
        {
            gb_Cooldown.Visible = ShowCooldown;
            FunnelAnimation.FunnelHelper.Run(() =>
            {
                return Task.Run(() =>
                {
                    try
                    {
                        // With equal names, PrepareTable keeps the existing translated object
                        // instead of creating a new one.
                        translated.TableName = TableToTranslate?.TableName; //同步表名
                        PrepareTable();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                        }
                        catch (Exception) { }
                    }
                });
            }, "正在读取历史数据");



            if (TableToTranslate == null)
            {
                return;
            }
            // The overall bar counts one step per row and configured column, with n staying 1 when
            // translateColumns is null. For example, 50 rows and 3 columns give a maximum of 150,
            // and every cell reports one step whether it is sent, skipped or already done.
            var n = 1;
            if (translateColumns != null)
            {
                n = translateColumns.Count;
            }
            this.pgb_Translate.Maximum = TableToTranslate.Rows.Count * n;
            this.pgb_Translate.Minimum = 0;
            this.pgb_Translate.Value = 0;
            this.pgb_Translate.Step = 1;

            this.bg.DoWork += Bg_DoWork;
            this.bg.RunWorkerCompleted += this.Bg_RunWorkerCompleted;
            this.bg.ProgressChanged += this.Bg_ProgressChanged;
            // WorkerReportsProgress must be true before DoWork calls ReportProgress, which
            // otherwise throws. Both flags are set before RunWorkerAsync.
            this.bg.WorkerReportsProgress = true;
            this.bg.WorkerSupportsCancellation = true;
            this.bg.RunWorkerAsync();
        }

        /// <summary>
        /// Walks every source row and configured column. A row that already has a record with
        /// rework 0 only reports its steps. Other rows have their cells checked and queued into
        /// groups, and rounds of groups are sent and waited for through closeGroup. Rounds never
        /// overlap, because each round is waited on with Task.WaitAll before the walk continues.
        /// Any exception, including one rethrown by Task.WaitAll, is logged by the outer catch and
        /// ends the pass.
        /// </summary>
        private void Bg_DoWork(object? sender, DoWorkEventArgs e)
        {
            try
            {
                InitializeProgressBar(bg);
                // Only logs and always returns true, so every if (ExitEvent(...)) branch is taken.
                Func<string, bool> ExitEvent = (string errorMsg) => { try { LANVONEX.Logger.Instance.Log("BG_DoWork:Complex Exception."); LANVONEX.Logger.Instance.Log("BG_DoWork:ExitEvent" + errorMsg); } catch (Exception) { } return true; };
                // Group being filled. It is replaced with a new list, not cleared, after
                // closeGroup, because the old list object stays in requests.
                var messages = new List<Models.DTO.PromptMessage>();
                // Groups waiting in the current round. It is cleared only after the round has been
                // sent and waited on.
                var requests = new List<List<Models.DTO.PromptMessage>>();
                if (TableToTranslate != null)
                {
                    if (translateColumns != null)
                    {
                        if (translateEvent != null)
                        {
                            // Total number of cells, for example 3 columns by 50 rows gives 150.
                            // It is compared with k to spot the last cell.
                            var messagecount = translateColumns.Count;
                            messagecount *= TableToTranslate.Rows.Count;
                            var k = 0;
                            Action closeGroup = null;
                            bg.ReportProgress(0, (Action)(() =>
                            {
                                try
                                {
                                    // One cooldown step is added per translated cell in
                                    // Bg_ProgressChanged, so a full round of 4 groups of 8 fills
                                    // the bar exactly (32).
                                    pgb_Cooldown.Maximum = SessionsCount * GroupCountInOneSession;
                                }
                                catch { }
                                try
                                {
                                    pgb_Cooldown.Value = 0;
                                }
                                catch { }
                            }));
                            foreach (DataRow row in TableToTranslate.Rows)
                            {
                                var trow = ReadTranslated(row);
                                // A record with rework 0 counts as done and is not sent again.
                                // Checking Rework sets it non-zero, which makes the row be sent on
                                // a later pass over it.
                                if (trow != null && LANVONEX.工.转.ToInt(trow["rework"]) == 0)
                                {
                                    foreach (var column in translateColumns)
                                    {
                                        if (bg.CancellationPending)
                                        {
                                            if (ExitEvent("终止执行")) { return; }
                                        }
                                        // Each column of a finished row still reports one step so
                                        // that the overall bar reaches its maximum.
                                        bg.ReportProgress(1, new KeyValuePair<string, DataRow>(column.Key, trow));
                                    }
                                    continue;
                                }
                                else
                                {
                                    // Moves the worker position, and the view with it while
                                    // following. The column loop that follows sets CurrentColIndex
                                    // for each cell.
                                    CurrentRowIndex = TableToTranslate.Rows.IndexOf(row);
                                    foreach (var column in translateColumns)
                                    {
                                        if (Terminated) { break; }
                                        // k counts every column of every processed row before the
                                        // cancel and skip checks. Rows already done are not
                                        // counted, so k reaches messagecount only when no row was
                                        // skipped.
                                        k++;
                                        if (bg.CancellationPending)
                                        {
                                            if (ExitEvent("终止执行"))
                                            {
                                                // Reports the current cell's step before leaving, so
                                                // the step is not lost on cancel.
                                                bg.ReportProgress(1, new KeyValuePair<string, DataRow>(column.Key, row));
                                                return;
                                            }
                                        }

                                        // A configured column missing from the source table is
                                        // counted and reported but never sent.
                                        if (!TableToTranslate.Columns.Contains(column.Key)) { bg.ReportProgress(1, new KeyValuePair<string, DataRow>(column.Key, row)); continue; }
                                        CurrentColIndex = TableToTranslate.Columns.IndexOf(column.Key);
                                        // Index into the record table's columns.
                                        // Bg_ProgressChanged turns it back into a column name on
                                        // TargetRow's table.
                                        int colHandle = translated.Columns.IndexOf(column.Value.ToColumn + "_translated");

                                        var msg = LANVONEX.工.转.ToString(row[column.Key]);
                                        var msgtype = TranslateType;
                                        bool hasChinese = false;
                                        try
                                        {
                                            // Looks for at least one ideograph in U+4E00 to
                                            // U+9FA5; if the regex throws, hasChinese stays false.
                                            // c2f skips cells without one, f2c skips cells
                                            // with one.
                                            hasChinese = System.Text.RegularExpressions.Regex.IsMatch(msg, @"[\u4e00-\u9fa5]");
                                        }
                                        catch (Exception ex) { try { LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch (Exception e2) { } }
                                        switch (msgtype)
                                        {
                                            case TranslateType.c2f:
                                                {
                                                    // This continue sits inside the switch but applies
                                                    // to the foreach over columns, so the cell is
                                                    // reported and skipped without being queued.
                                                    if (!hasChinese) { bg.ReportProgress(1, new KeyValuePair<string, DataRow>(column.Key, row)); continue; }
                                                    break;
                                                }
                                            case TranslateType.f2c:
                                                {
                                                    if (hasChinese) { bg.ReportProgress(1, new KeyValuePair<string, DataRow>(column.Key, row)); continue; }
                                                    break;
                                                }
                                            // f2f and any type not listed send every cell without
                                            // this check.
                                            case TranslateType.f2f:
                                                {
                                                    break;
                                                }
                                        }
                                        // Creating the message also creates or fetches the record
                                        // row through NewTranslatingRow. A queued cell therefore
                                        // always has a record, even if its translation never
                                        // arrives.
                                        var message = new Models.DTO.PromptMessage()
                                        {
                                            ColHandle = colHandle,
                                            SourceMessage = msg,
                                            Limit = column.Value.Limit,
                                            SourceRow = row,
                                            TargetRow = NewTranslatingRow(row),
                                        };
                                        messages.Add(message);
                                        // A group closes at GroupCountInOneSession messages and a
                                        // round at SessionsCount groups; with 8 and 4 a round
                                        // sends 4 parallel requests of 8 cells, 32 in all. k ==
                                        // messagecount flushes a partial group and round at the
                                        // last counted cell; whatever is still queued when the
                                        // rows run out is flushed after the loop.
                                        closeGroup = () =>
                                        {
                                            // Adds the current group object itself to the round.
                                            // closeGroup captures messages, requests and k as
                                            // variables, so the copy called after the loop sees
                                            // their latest values.
                                            requests.Add(messages);
                                            if (requests.Count >= SessionsCount || k == messagecount)
                                            {
                                                var tasks = new List<Task>();
                                                // The cooldown bar is zeroed at the start and end of
                                                // each round, and between those two points it counts
                                                // the cells of that round.
                                                bg.ReportProgress(0, (Action)(() =>
                                                {
                                                    try
                                                    {
                                                        pgb_Cooldown.Value = 0;
                                                    }
                                                    catch { }
                                                }));
                                                foreach (var request in requests)
                                                {
                                                    // Reports code 2 with the group, which
                                                    // Bg_ProgressChanged accepts and ignores, then logs
                                                    // the message. It always returns true.
                                                    Func<List<Models.DTO.PromptMessage>, string, bool> ErrorEvent = (List<Models.DTO.PromptMessage> Prompts, string ErrorMsg) =>
                                                    {
                                                        try
                                                        {
                                                            bg.ReportProgress(2, Prompts);
                                                        }
                                                        catch (Exception ex) { try { LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch (Exception e2) { } }
                                                        try
                                                        {
                                                            ExitEvent(ErrorMsg);
                                                        }
                                                        catch (Exception ex) { try { LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch (Exception e2) { } }
                                                        return true;
                                                    };
                                                    try
                                                    {
                                                        // Builds the group's request and starts the call
                                                        // immediately. The returned task is collected and
                                                        // waited on below with the rest of the round.
                                                        var t = (new Func<List<Models.DTO.PromptMessage>, Task>((List<Models.DTO.PromptMessage> newRequests) =>
                                                        {
                                                            string newMessageToTranslate = "";
                                                            BlazorSystem.Shared.Communication.AskResult<ResponseMission[]> answer = null;

                                                            List<RequestMission> Missions = new();
                                                            // MissionIDs are numbered from 1 over non-empty
                                                            // cells only. For sources ["a", "", "b"], i=0 gives
                                                            // 1, i=1 is skipped and sets the offset to -1, and
                                                            // i=2 gives 2 + (-1) + 1 = 2. Empty cells keep
                                                            // whatever MissionID they already had.
                                                            int invalidOffset = 0;
                                                            for (int i = 0; i < newRequests.Count; i++)
                                                            {
                                                                var newMessage = newRequests[i];
                                                                if (string.IsNullOrEmpty(newMessage.SourceMessage))
                                                                {
                                                                    invalidOffset--;
                                                                    continue;
                                                                }
                                                                newMessage.MissionID = i + invalidOffset + 1;
                                                                var newMission = new RequestMission()
                                                                {
                                                                    任务ID = newMessage.MissionID,
                                                                    待翻译文本 = newMessage.SourceMessage,
                                                                    最大字数限制 = newMessage.Limit,
                                                                };
                                                                Missions.Add(newMission);
                                                            }
                                                            // A group of only empty cells is not sent: the server
                                                            // cannot size an empty request and would end the run.
                                                            if (Missions.Count == 0) { return Task.CompletedTask; }
                                                            // If the call itself fails with an exception,
                                                            // reading Result rethrows it and the continuation
                                                            // faults. Task.WaitAll then rethrows it into
                                                            // Bg_DoWork's outer catch.
                                                            return translateEvent(Missions.ToArray(), TranslateType, MoreInfo, TargetLanguage).ContinueWith(tTranslate =>
                                                            {
                                                                answer = tTranslate.Result;

                                                                if (!answer.Success)
                                                                {
                                                                    ErrorEvent(newRequests, "询问时遇到问题，无法继续");
                                                                    // Shown from a pool thread. Task.WaitAll keeps the
                                                                    // worker blocked until the user dismisses it.
                                                                    System.Windows.Forms.MessageBox.Show("服务器访问 异常。翻译失败。");

                                                                    // Terminated is static and checked at the top of each
                                                                    // column loop, so once it is set no further cell is
                                                                    // queued in this run; rows already recorded as done
                                                                    // still report their progress.
                                                                    Terminated = true;
                                                                    return;//如果还要重试的话就会白白消耗费用
                                                                }
                                                                else
                                                                {
                                                                    List<Models.DTO.PromptMessage> errorMessages = new List<Models.DTO.PromptMessage>();
                                                                    try
                                                                    {
                                                                        var successfulMessages = new List<Models.DTO.PromptMessage>();
                                                                        if (Program.ISDEBUG)
                                                                        {
                                                                            LANVONEX.Logger.Instance.Log($"原文：{newMessageToTranslate},译文：{answer}");
                                                                        }
                                                                        // When Data is null, successfulMessages stays empty
                                                                        // but is still reported, so nothing is written for
                                                                        // this group.
                                                                        var translatedMessages = answer.Data;
                                                                        if (translatedMessages != null)
                                                                        {
                                                                            foreach (var item in newRequests)
                                                                            {
                                                                                errorMessages.Add(item);
                                                                            }

                                                                            foreach (var item in newRequests)
                                                                            {
                                                                                //将返回的信息与原始请求对齐
                                                                                var newAnswer = translatedMessages.Where(r => r.任务ID == item.MissionID);
                                                                                // Answers are matched by MissionID rather than by
                                                                                // position. A cell with an empty source or no
                                                                                // matching answer gets NOWORK and is left out of
                                                                                // successfulMessages, so its record cell is not
                                                                                // written.
                                                                                if (string.IsNullOrEmpty(item.SourceMessage) || !newAnswer.Any())
                                                                                {
                                                                                    item.TranslatedMessage = NOWORK;
                                                                                    item.Done = true;
                                                                                    errorMessages.Remove(item);
                                                                                    continue;
                                                                                }
                                                                                // When several answers carry the same ID, only the
                                                                                // first is used. An empty translation is still
                                                                                // passed on and written.
                                                                                string translation = translatedMessages.Where(r => r.任务ID == item.MissionID).First().翻译结果;
                                                                                if (!string.IsNullOrEmpty(translation))
                                                                                {
                                                                                    //完成了工作的就去除
                                                                                    errorMessages.Remove(item);
                                                                                }
                                                                                item.TranslatedMessage = translation;
                                                                                item.Done = true;
                                                                                successfulMessages.Add(new Models.DTO.PromptMessage(item));
                                                                            }
                                                                        }
                                                                        // Code 1 with a list tells Bg_ProgressChanged to
                                                                        // write each TranslatedMessage into its TargetRow on
                                                                        // the UI thread.
                                                                        bg.ReportProgress(1, successfulMessages);
                                                                    }
                                                                    catch (Exception ex1)
                                                                    {
                                                                    }
                                                                    try { LANVONEX.Logger.Instance.Log("Queue translated successfully"); } catch (Exception ex1) { }
                                                                }
                                                            });
                                                        }))(request);
                                                        tasks.Add(t);
                                                    }
                                                    catch (Exception ex ) {
                                                        // Reached only when building or starting the request
                                                        // throws synchronously, for example when
                                                        // translateEvent throws before it returns a task.
                                                        // The group is not added to tasks.
                                                        ErrorEvent(request, "服务器访问 异常。翻译失败。");
                                                        bg.ReportProgress(0, (Action)(() =>
                                                        {
                                                            try
                                                            {
                                                                LANVONEX.Logger.Instance.Log("bgw.RunWorkerCompleted:Complex Exception.");
                                                                LANVONEX.Logger.Instance.Log("bgw.RunWorkerCompleted:" + ex.Message + ":" + ex.StackTrace);
                                                                var ie = ex.InnerException;
                                                                while (ie != null)
                                                                {
                                                                    LANVONEX.Logger.Instance.Log("bgw.RunWorkerCompleted:" + ie.Message + ":" + ie.StackTrace);
                                                                    ie = ie.InnerException;
                                                                }
                                                            }
                                                            catch { }

                                                        }));
                                                    }
                                                }
                                                // Blocks the worker until every request of the round
                                                // has finished, so at most SessionsCount requests
                                                // are in flight at once.
                                                Task.WaitAll(tasks.ToArray());
                                                requests.Clear();
                                                messages = new List<Models.DTO.PromptMessage>();
                                                bg.ReportProgress(0, (Action)(() =>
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
                                                // The group is closed but the round is not full yet.
                                                // A fresh list starts the next group while the
                                                // closed one waits in requests.
                                                messages = new List<Models.DTO.PromptMessage>();
                                            }
                                        };
                                        // The round is sent at the last counted cell even when the
                                        // group is not full.
                                        if (messages.Count >= GroupCountInOneSession || k == messagecount)
                                        {
                                            closeGroup();
                                        }
                                        // A queued cell reports its overall step here, when it is
                                        // queued, not when its translation arrives.
                                        bg.ReportProgress(1, new KeyValuePair<string, DataRow>(column.Key, row));
                                    }
                                }
                            }
                            // Every cell added to messages is followed in the same iteration by
                            // the assignment of closeGroup, so closeGroup is set whenever this
                            // condition holds. Setting k to messagecount makes it send whatever
                            // round is pending.
                            if (!Terminated && (messages.Count > 0 || requests.Count > 0))
                            {
                                k = messagecount;
                                closeGroup();
                            }
                        }
                    }
                }
                // Busy-waits on the static counter before the cooldown bar is reset.
                do
                {
                } while (WorkingSessions > 0);
                ResetProgressBar(bg);

            }
            catch (Exception ex)
            {
                try
                {
                    LANVONEX.Logger.Instance.Log("BG_DoWork:Complex Exception.");
                    LANVONEX.Logger.Instance.Log("BG_DoWork:" + ex.Message + ":" + ex.StackTrace);
                    var ie = ex.InnerException;
                    while (ie != null)
                    {
                        LANVONEX.Logger.Instance.Log("bgw.RunWorkerCompleted:" + ie.Message + ":" + ie.StackTrace);
                        ie = ie.InnerException;
                    }
                }
                catch { }

            }
        }

        /// <summary>
        /// Runs on the UI thread and dispatches on the type of UserState. A list of PromptMessage
        /// with code 1 is written into the records, while code 2 is ignored. A KeyValuePair adds
        /// ProgressPercentage to the overall bar, an Action is invoked, and anything else adds one
        /// step. Every exception is swallowed, including a progress value pushed past its Maximum.
        /// </summary>
        private void Bg_ProgressChanged(object? sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.UserState != null && e.UserState is List<Models.DTO.PromptMessage>)
                {
                    switch (e.ProgressPercentage)
                    {
                        case 2:
                            {
                                break;
                            }
                        case 1:
                            {
                                try
                                {
                                    List<Models.DTO.PromptMessage>? p_m_list = e.UserState as List<Models.DTO.PromptMessage>;
                                    if (p_m_list != null)
                                    {
                                        foreach (Models.DTO.PromptMessage success_message in p_m_list)
                                        {
                                            // The lock covers only the following if statement,
                                            // which writes the record. The cooldown step outside
                                            // it is UI-only.
                                            lock (translated)
                                            if (success_message.TargetRow != null)
                                            {
                                                var columnName = success_message.TargetRow.Table.Columns[success_message.ColHandle].ColumnName;
                                                success_message.TargetRow[columnName] = success_message.TranslatedMessage;
                                                // A freshly translated record counts as done, so a
                                                // later pass over it skips the row until Rework is
                                                // checked again.
                                                success_message.TargetRow["rework"] = 0;//被翻译过的就不需要人工重做
                                            }
                                            // Counted per reported message, even when TargetRow is
                                            // null.
                                            pgb_Cooldown.Value++;
                                        }
                                    }
                                }
                                catch (Exception ex) { LANVONEX.Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); }
                                break;
                            }
                    }
                }
                else
                {
                    // Uses LANVONEX.工.源头一致吗 to compare the state's type with KeyValuePair<string,
                    // DataRow>. Done or skipped cells report percentage 1, so this adds one step
                    // per cell.
                    if (e.UserState != null && LANVONEX.工.源头一致吗(e.UserState.GetType(), typeof(KeyValuePair<string, DataRow>)))
                    {
                        pgb_Translate.Value += e.ProgressPercentage;
                    }
                    else
                    {
                        if (e.UserState != null && LANVONEX.工.源头一致吗(e.UserState.GetType(), typeof(Action)))
                        {
                            Action? action = e.UserState as Action;
                            action?.Invoke();
                        }
                        else
                        {
                            pgb_Translate.Value++;
                        }
                    }
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// IsDone makes OnClosing skip the confirmation. Setting DialogResult closes a form shown
        /// with ShowDialog, which leads into OnClosing and SaveRecords.
        /// </summary>
        private void Bg_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                IsDone = true;
                base.DialogResult = DialogResult.OK;
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Steps left past columns that have no translateColumns entry. With columns [Id, Name,
        /// Desc] and only Name and Desc configured, Desc goes to Name. From Name the scan passes Id
        /// to -1, which the ColIndex setter ignores, so the view stays on Name.
        /// </summary>
        private void btn_PrevCol_Click(object sender, EventArgs e)
        {
            var ci = ColIndex;
            ci--;
            if (translateColumns != null && TableToTranslate != null)
            {
                while (ci >= 0 && !translateColumns.ContainsKey(LANVONEX.工.转.ToString(TableToTranslate.Columns[ci])))
                {
                    ci--;
                }
            }
            ColIndex = ci;
        }

        /// <summary>
        /// Mirror of btn_PrevCol_Click going right. Running past the last column gives
        /// Columns.Count, which the setter ignores.
        /// </summary>
        private void btn_NextCol_Click(object sender, EventArgs e)
        {
            var ci = ColIndex;
            ci++;
            if (translateColumns != null && TableToTranslate != null)
            {
                while (ci < TableToTranslate.Columns.Count && !translateColumns.ContainsKey(LANVONEX.工.转.ToString(TableToTranslate.Columns[ci])))
                {
                    ci++;
                }
            }
            ColIndex = ci;
        }

        private void btn_PrevRow_Click(object sender, EventArgs e)
        {
            // The setter ignores -1, so row 0 stays at row 0.
            RowIndex--;
            // Assigning ColIndex to itself reruns its setter, which reloads the source and
            // translated text for the new row.
            ColIndex = ColIndex;
            // Following turns back on only when the view lands exactly on the worker's cell.
            // Otherwise the view stops moving with the worker.
            if (CurrentRowIndex == RowIndex && CurrentColIndex == ColIndex)
            {
                IsAutoFollowing = true;
            }
            else
            {
                IsAutoFollowing = false;
            }
        }

        private void btn_NextRow_Click(object sender, EventArgs e)
        {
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
        /// Writes LANVONEX.工.转.ToInt of the check state into the viewed record's "rework".
        /// Bg_DoWork treats only 0 as done. Nothing is stored when the viewed row has no record
        /// yet.
        /// </summary>
        private void chk_Rework_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (TableToTranslate != null)
                {
                    DataRow dr = TableToTranslate.Rows[RowIndex];
                    DataRow r = ReadTranslated(dr);
                    if (r != null)
                    {
                        lock (translated) { r["rework"] = LANVONEX.工.转.ToInt(chk_Rework.Checked); }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Keeps "skips" as a comma-separated list of column names for the viewed row. Checking
        /// from an empty list on column "Name" gives ",Name", and the leading comma comes from the
        /// empty start. Unchecking splits that into ["", "Name"], drops "Name" and joins back to
        /// "".
        /// </summary>
        private void chk_Skip_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (TableToTranslate != null)
                {
                    DataRow dr = TableToTranslate.Rows[RowIndex];
                    DataRow r = ReadTranslated(dr);
                    if (r != null)
                    {
                        string currentCol = TableToTranslate.Columns[ColIndex].ColumnName;
                        string skipsStr = LANVONEX.工.转.ToString(r["skips"]);
                        if (!chk_Skip.Checked)
                        {
                            var apart = skipsStr.Split(',').Where(x => x.Trim() != currentCol).ToArray();
                            skipsStr = string.Join(",", apart);
                        }
                        else
                        {
                            string[] apart = skipsStr.Split(',');
                            if (!apart.Contains(currentCol))
                            {
                                skipsStr += $",{currentCol}";
                            }
                        }
                        lock (translated) { r["skips"] = skipsStr; }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Closes the dialog. Because IsDone is still false, OnClosing asks for confirmation before
        /// it cancels the worker and saves.
        /// </summary>
        private void btn_Terminal_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Jumps to row 0 and scans left from the current column for a configured one. After each
        /// inner scan that stops without reaching index 0, the stop position is stored in fi, and
        /// the final fi is applied. The ColIndex setter ignores a negative result. With all columns
        /// configured and ColIndex 2, fi becomes 1 and then 0.
        /// </summary>
        private void btn_First_Click(object sender, EventArgs e)
        {
            RowIndex = 0;
            var ci = ColIndex;
            var fi = ci;//记录下首次出现的 情况
            ci--;
            do
            {
                if (translateColumns != null && TableToTranslate != null)
                {
                    bool isFirstCol = false;
                    while (ci >= 0 && !translateColumns.ContainsKey(LANVONEX.工.转.ToString(TableToTranslate.Columns[ci])))
                    {
                        ci--;
                        if (ci == 0)
                        {
                            isFirstCol = true;
                            break;
                        }
                    }
                    if (!isFirstCol)
                    {
                        fi = ci;
                    }
                }
                ci--;
            } while (ci >= 0);
            ColIndex = fi;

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
        /// Jumps the view to the worker's cell. The row is set before the column because the
        /// ColIndex setter reads RowIndex, and following is then switched back on.
        /// </summary>
        private void btn_CurrentProgress_Click(object sender, EventArgs e)
        {
            RowIndex = CurrentRowIndex;
            ColIndex = CurrentColIndex;
            IsAutoFollowing = true;
        }
    }
}
