namespace ChatAI_Translater
{
    partial class DataBaseTranslateProgress
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pgb_Translate = new ProgressBar();
            txt_Translated = new TextBox();
            gb_Translated = new GroupBox();
            pnl_Content = new Panel();
            splitContainer1 = new SplitContainer();
            gb_Source = new GroupBox();
            txt_Source = new TextBox();
            pnl_Actions = new Panel();
            pnl_Terminal = new Panel();
            btn_Terminal = new Button();
            pnl_NextCol = new Panel();
            btn_NextCol = new Button();
            pnl_NextRow = new Panel();
            btn_NextRow = new Button();
            pnl_PrevCol = new Panel();
            btn_PrevCol = new Button();
            pnl_PrevRow = new Panel();
            btn_PrevRow = new Button();
            pnl_Show = new Panel();
            gb_Rework = new GroupBox();
            chk_Skip = new CheckBox();
            chk_Rework = new CheckBox();
            gb_ColName = new GroupBox();
            lab_ColName = new Label();
            gb_RowNo = new GroupBox();
            lab_RowNo = new Label();
            gb_Translate = new GroupBox();
            gb_Cooldown = new GroupBox();
            pgb_Cooldown = new ProgressBar();
            pnl_First = new Panel();
            btn_First = new Button();
            pnl_CurrentProgress = new Panel();
            btn_CurrentProgress = new Button();
            gb_Translated.SuspendLayout();
            pnl_Content.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            gb_Source.SuspendLayout();
            pnl_Actions.SuspendLayout();
            pnl_Terminal.SuspendLayout();
            pnl_NextCol.SuspendLayout();
            pnl_NextRow.SuspendLayout();
            pnl_PrevCol.SuspendLayout();
            pnl_PrevRow.SuspendLayout();
            pnl_Show.SuspendLayout();
            gb_Rework.SuspendLayout();
            gb_ColName.SuspendLayout();
            gb_RowNo.SuspendLayout();
            gb_Translate.SuspendLayout();
            gb_Cooldown.SuspendLayout();
            pnl_First.SuspendLayout();
            pnl_CurrentProgress.SuspendLayout();
            SuspendLayout();
            // 
            // pgb_Translate
            // 
            pgb_Translate.Dock = DockStyle.Fill;
            pgb_Translate.Location = new Point(5, 21);
            pgb_Translate.Name = "pgb_Translate";
            pgb_Translate.Size = new Size(902, 29);
            pgb_Translate.TabIndex = 0;
            // 
            // txt_Translated
            // 
            txt_Translated.Dock = DockStyle.Fill;
            txt_Translated.Enabled = false;
            txt_Translated.Location = new Point(5, 21);
            txt_Translated.Multiline = true;
            txt_Translated.Name = "txt_Translated";
            txt_Translated.Size = new Size(442, 498);
            txt_Translated.TabIndex = 0;
            // 
            // gb_Translated
            // 
            gb_Translated.Controls.Add(txt_Translated);
            gb_Translated.Dock = DockStyle.Fill;
            gb_Translated.Location = new Point(0, 0);
            gb_Translated.Name = "gb_Translated";
            gb_Translated.Padding = new Padding(5);
            gb_Translated.Size = new Size(452, 524);
            gb_Translated.TabIndex = 1;
            gb_Translated.TabStop = false;
            gb_Translated.Text = "译文";
            // 
            // pnl_Content
            // 
            pnl_Content.Controls.Add(splitContainer1);
            pnl_Content.Controls.Add(pnl_Actions);
            pnl_Content.Dock = DockStyle.Fill;
            pnl_Content.Location = new Point(0, 75);
            pnl_Content.Name = "pnl_Content";
            pnl_Content.Size = new Size(912, 569);
            pnl_Content.TabIndex = 1;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(gb_Source);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(gb_Translated);
            splitContainer1.Size = new Size(912, 524);
            splitContainer1.SplitterDistance = 456;
            splitContainer1.TabIndex = 0;
            // 
            // gb_Source
            // 
            gb_Source.Controls.Add(txt_Source);
            gb_Source.Dock = DockStyle.Fill;
            gb_Source.Location = new Point(0, 0);
            gb_Source.Name = "gb_Source";
            gb_Source.Padding = new Padding(5);
            gb_Source.Size = new Size(456, 524);
            gb_Source.TabIndex = 2;
            gb_Source.TabStop = false;
            gb_Source.Text = "原文";
            // 
            // txt_Source
            // 
            txt_Source.Dock = DockStyle.Fill;
            txt_Source.Enabled = false;
            txt_Source.Location = new Point(5, 21);
            txt_Source.Multiline = true;
            txt_Source.Name = "txt_Source";
            txt_Source.Size = new Size(446, 498);
            txt_Source.TabIndex = 0;
            // 
            // pnl_Actions
            // 
            pnl_Actions.Controls.Add(pnl_Terminal);
            pnl_Actions.Controls.Add(pnl_NextCol);
            pnl_Actions.Controls.Add(pnl_NextRow);
            pnl_Actions.Controls.Add(pnl_CurrentProgress);
            pnl_Actions.Controls.Add(pnl_PrevCol);
            pnl_Actions.Controls.Add(pnl_PrevRow);
            pnl_Actions.Controls.Add(pnl_First);
            pnl_Actions.Dock = DockStyle.Bottom;
            pnl_Actions.Location = new Point(0, 524);
            pnl_Actions.Name = "pnl_Actions";
            pnl_Actions.Size = new Size(912, 45);
            pnl_Actions.TabIndex = 0;
            // 
            // pnl_Terminal
            // 
            pnl_Terminal.Controls.Add(btn_Terminal);
            pnl_Terminal.Dock = DockStyle.Fill;
            pnl_Terminal.Location = new Point(369, 0);
            pnl_Terminal.Name = "pnl_Terminal";
            pnl_Terminal.Padding = new Padding(5);
            pnl_Terminal.Size = new Size(174, 45);
            pnl_Terminal.TabIndex = 4;
            // 
            // btn_Terminal
            // 
            btn_Terminal.Dock = DockStyle.Fill;
            btn_Terminal.Location = new Point(5, 5);
            btn_Terminal.Name = "btn_Terminal";
            btn_Terminal.Size = new Size(164, 35);
            btn_Terminal.TabIndex = 0;
            btn_Terminal.Text = "保存翻译记录并停止翻译(&S)";
            btn_Terminal.UseVisualStyleBackColor = true;
            btn_Terminal.Click += btn_Terminal_Click;
            // 
            // pnl_NextCol
            // 
            pnl_NextCol.Controls.Add(btn_NextCol);
            pnl_NextCol.Dock = DockStyle.Right;
            pnl_NextCol.Location = new Point(543, 0);
            pnl_NextCol.Name = "pnl_NextCol";
            pnl_NextCol.Padding = new Padding(5);
            pnl_NextCol.Size = new Size(123, 45);
            pnl_NextCol.TabIndex = 3;
            // 
            // btn_NextCol
            // 
            btn_NextCol.Dock = DockStyle.Fill;
            btn_NextCol.Location = new Point(5, 5);
            btn_NextCol.Name = "btn_NextCol";
            btn_NextCol.Size = new Size(113, 35);
            btn_NextCol.TabIndex = 0;
            btn_NextCol.Text = "下一列(&E)";
            btn_NextCol.UseVisualStyleBackColor = true;
            btn_NextCol.Click += btn_NextCol_Click;
            // 
            // pnl_NextRow
            // 
            pnl_NextRow.Controls.Add(btn_NextRow);
            pnl_NextRow.Dock = DockStyle.Right;
            pnl_NextRow.Location = new Point(666, 0);
            pnl_NextRow.Name = "pnl_NextRow";
            pnl_NextRow.Padding = new Padding(5);
            pnl_NextRow.Size = new Size(123, 45);
            pnl_NextRow.TabIndex = 2;
            // 
            // btn_NextRow
            // 
            btn_NextRow.Dock = DockStyle.Fill;
            btn_NextRow.Location = new Point(5, 5);
            btn_NextRow.Name = "btn_NextRow";
            btn_NextRow.Size = new Size(113, 35);
            btn_NextRow.TabIndex = 0;
            btn_NextRow.Text = "下一行(&R)";
            btn_NextRow.UseVisualStyleBackColor = true;
            btn_NextRow.Click += btn_NextRow_Click;
            // 
            // pnl_PrevCol
            // 
            pnl_PrevCol.Controls.Add(btn_PrevCol);
            pnl_PrevCol.Dock = DockStyle.Left;
            pnl_PrevCol.Location = new Point(246, 0);
            pnl_PrevCol.Name = "pnl_PrevCol";
            pnl_PrevCol.Padding = new Padding(5);
            pnl_PrevCol.Size = new Size(123, 45);
            pnl_PrevCol.TabIndex = 1;
            // 
            // btn_PrevCol
            // 
            btn_PrevCol.Dock = DockStyle.Fill;
            btn_PrevCol.Location = new Point(5, 5);
            btn_PrevCol.Name = "btn_PrevCol";
            btn_PrevCol.Size = new Size(113, 35);
            btn_PrevCol.TabIndex = 0;
            btn_PrevCol.Text = "上一列(&W)";
            btn_PrevCol.UseVisualStyleBackColor = true;
            btn_PrevCol.Click += btn_PrevCol_Click;
            // 
            // pnl_PrevRow
            // 
            pnl_PrevRow.Controls.Add(btn_PrevRow);
            pnl_PrevRow.Dock = DockStyle.Left;
            pnl_PrevRow.Location = new Point(123, 0);
            pnl_PrevRow.Name = "pnl_PrevRow";
            pnl_PrevRow.Padding = new Padding(5);
            pnl_PrevRow.Size = new Size(123, 45);
            pnl_PrevRow.TabIndex = 0;
            // 
            // btn_PrevRow
            // 
            btn_PrevRow.Dock = DockStyle.Fill;
            btn_PrevRow.Location = new Point(5, 5);
            btn_PrevRow.Name = "btn_PrevRow";
            btn_PrevRow.Size = new Size(113, 35);
            btn_PrevRow.TabIndex = 0;
            btn_PrevRow.Text = "上一行(&Q)";
            btn_PrevRow.UseVisualStyleBackColor = true;
            btn_PrevRow.Click += btn_PrevRow_Click;
            // 
            // pnl_Show
            // 
            pnl_Show.Controls.Add(gb_Rework);
            pnl_Show.Controls.Add(gb_ColName);
            pnl_Show.Controls.Add(gb_RowNo);
            pnl_Show.Dock = DockStyle.Top;
            pnl_Show.Location = new Point(0, 0);
            pnl_Show.Name = "pnl_Show";
            pnl_Show.Padding = new Padding(5);
            pnl_Show.Size = new Size(912, 75);
            pnl_Show.TabIndex = 0;
            // 
            // gb_Rework
            // 
            gb_Rework.Controls.Add(chk_Skip);
            gb_Rework.Controls.Add(chk_Rework);
            gb_Rework.Dock = DockStyle.Left;
            gb_Rework.Location = new Point(325, 5);
            gb_Rework.Name = "gb_Rework";
            gb_Rework.Size = new Size(365, 65);
            gb_Rework.TabIndex = 2;
            gb_Rework.TabStop = false;
            gb_Rework.Text = "选项";
            // 
            // chk_Skip
            // 
            chk_Skip.AutoSize = true;
            chk_Skip.Dock = DockStyle.Left;
            chk_Skip.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            chk_Skip.Location = new Point(64, 19);
            chk_Skip.Name = "chk_Skip";
            chk_Skip.Size = new Size(157, 43);
            chk_Skip.TabIndex = 1;
            chk_Skip.Text = "人工判断不需处理";
            chk_Skip.UseVisualStyleBackColor = true;
            chk_Skip.CheckedChanged += chk_Skip_CheckedChanged;
            // 
            // chk_Rework
            // 
            chk_Rework.AutoSize = true;
            chk_Rework.Dock = DockStyle.Left;
            chk_Rework.Font = new Font("Microsoft YaHei UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            chk_Rework.Location = new Point(3, 19);
            chk_Rework.Name = "chk_Rework";
            chk_Rework.Size = new Size(61, 43);
            chk_Rework.TabIndex = 0;
            chk_Rework.Text = "重做";
            chk_Rework.UseVisualStyleBackColor = true;
            chk_Rework.CheckedChanged += chk_Rework_CheckedChanged;
            // 
            // gb_ColName
            // 
            gb_ColName.Controls.Add(lab_ColName);
            gb_ColName.Dock = DockStyle.Left;
            gb_ColName.Location = new Point(165, 5);
            gb_ColName.Name = "gb_ColName";
            gb_ColName.Size = new Size(160, 65);
            gb_ColName.TabIndex = 0;
            gb_ColName.TabStop = false;
            gb_ColName.Text = "列名";
            // 
            // lab_ColName
            // 
            lab_ColName.AutoSize = true;
            lab_ColName.Dock = DockStyle.Fill;
            lab_ColName.Font = new Font("Microsoft YaHei UI", 16F, FontStyle.Regular, GraphicsUnit.Point);
            lab_ColName.Location = new Point(3, 19);
            lab_ColName.Name = "lab_ColName";
            lab_ColName.Size = new Size(0, 30);
            lab_ColName.TabIndex = 0;
            // 
            // gb_RowNo
            // 
            gb_RowNo.Controls.Add(lab_RowNo);
            gb_RowNo.Dock = DockStyle.Left;
            gb_RowNo.Location = new Point(5, 5);
            gb_RowNo.Name = "gb_RowNo";
            gb_RowNo.Size = new Size(160, 65);
            gb_RowNo.TabIndex = 1;
            gb_RowNo.TabStop = false;
            gb_RowNo.Text = "行号";
            // 
            // lab_RowNo
            // 
            lab_RowNo.AutoSize = true;
            lab_RowNo.Dock = DockStyle.Fill;
            lab_RowNo.Font = new Font("Microsoft YaHei UI", 16F, FontStyle.Regular, GraphicsUnit.Point);
            lab_RowNo.Location = new Point(3, 19);
            lab_RowNo.Name = "lab_RowNo";
            lab_RowNo.Size = new Size(0, 30);
            lab_RowNo.TabIndex = 1;
            // 
            // gb_Translate
            // 
            gb_Translate.Controls.Add(pgb_Translate);
            gb_Translate.Dock = DockStyle.Bottom;
            gb_Translate.Location = new Point(0, 699);
            gb_Translate.Name = "gb_Translate";
            gb_Translate.Padding = new Padding(5);
            gb_Translate.Size = new Size(912, 55);
            gb_Translate.TabIndex = 2;
            gb_Translate.TabStop = false;
            gb_Translate.Text = "总体进度";
            // 
            // gb_Cooldown
            // 
            gb_Cooldown.Controls.Add(pgb_Cooldown);
            gb_Cooldown.Dock = DockStyle.Bottom;
            gb_Cooldown.Location = new Point(0, 644);
            gb_Cooldown.Name = "gb_Cooldown";
            gb_Cooldown.Padding = new Padding(5);
            gb_Cooldown.Size = new Size(912, 55);
            gb_Cooldown.TabIndex = 0;
            gb_Cooldown.TabStop = false;
            gb_Cooldown.Text = "冷却时间";
            gb_Cooldown.Visible = false;
            // 
            // pgb_Cooldown
            // 
            pgb_Cooldown.Dock = DockStyle.Fill;
            pgb_Cooldown.Location = new Point(5, 21);
            pgb_Cooldown.Name = "pgb_Cooldown";
            pgb_Cooldown.Size = new Size(902, 29);
            pgb_Cooldown.TabIndex = 1;
            // 
            // pnl_First
            // 
            pnl_First.Controls.Add(btn_First);
            pnl_First.Dock = DockStyle.Left;
            pnl_First.Location = new Point(0, 0);
            pnl_First.Name = "pnl_First";
            pnl_First.Padding = new Padding(5);
            pnl_First.Size = new Size(123, 45);
            pnl_First.TabIndex = 5;
            // 
            // btn_First
            // 
            btn_First.Dock = DockStyle.Fill;
            btn_First.Location = new Point(5, 5);
            btn_First.Name = "btn_First";
            btn_First.Size = new Size(113, 35);
            btn_First.TabIndex = 0;
            btn_First.Text = "第一页（&F)";
            btn_First.UseVisualStyleBackColor = true;
            btn_First.Click += btn_First_Click;
            // 
            // pnl_CurrentProgress
            // 
            pnl_CurrentProgress.Controls.Add(btn_CurrentProgress);
            pnl_CurrentProgress.Dock = DockStyle.Right;
            pnl_CurrentProgress.Location = new Point(789, 0);
            pnl_CurrentProgress.Name = "pnl_CurrentProgress";
            pnl_CurrentProgress.Padding = new Padding(5);
            pnl_CurrentProgress.Size = new Size(123, 45);
            pnl_CurrentProgress.TabIndex = 6;
            // 
            // btn_CurrentProgress
            // 
            btn_CurrentProgress.Dock = DockStyle.Fill;
            btn_CurrentProgress.Location = new Point(5, 5);
            btn_CurrentProgress.Name = "btn_CurrentProgress";
            btn_CurrentProgress.Size = new Size(113, 35);
            btn_CurrentProgress.TabIndex = 0;
            btn_CurrentProgress.Text = "当前进度(&P)";
            btn_CurrentProgress.UseVisualStyleBackColor = true;
            btn_CurrentProgress.Click += btn_CurrentProgress_Click;
            // 
            // TranslateProgress
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(912, 754);
            Controls.Add(pnl_Content);
            Controls.Add(pnl_Show);
            Controls.Add(gb_Cooldown);
            Controls.Add(gb_Translate);
            Name = "TranslateProgress";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "正在翻译中……";
            Load += TranslateProgress_Load;
            gb_Translated.ResumeLayout(false);
            gb_Translated.PerformLayout();
            pnl_Content.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            gb_Source.ResumeLayout(false);
            gb_Source.PerformLayout();
            pnl_Actions.ResumeLayout(false);
            pnl_Terminal.ResumeLayout(false);
            pnl_NextCol.ResumeLayout(false);
            pnl_NextRow.ResumeLayout(false);
            pnl_PrevCol.ResumeLayout(false);
            pnl_PrevRow.ResumeLayout(false);
            pnl_Show.ResumeLayout(false);
            gb_Rework.ResumeLayout(false);
            gb_Rework.PerformLayout();
            gb_ColName.ResumeLayout(false);
            gb_ColName.PerformLayout();
            gb_RowNo.ResumeLayout(false);
            gb_RowNo.PerformLayout();
            gb_Translate.ResumeLayout(false);
            gb_Cooldown.ResumeLayout(false);
            pnl_First.ResumeLayout(false);
            pnl_CurrentProgress.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private ProgressBar pgb_Translate;
        private TextBox txt_Translated;
        private GroupBox gb_Translated;
        private Panel pnl_Content;
        private SplitContainer splitContainer1;
        private Panel pnl_Actions;
        private GroupBox gb_Source;
        private TextBox txt_Source;
        private Panel pnl_PrevRow;
        private Panel pnl_Show;
        private GroupBox gb_RowNo;
        private Label lab_RowNo;
        private GroupBox gb_ColName;
        private Label lab_ColName;
        private Panel pnl_NextCol;
        private Button btn_NextCol;
        private Panel pnl_NextRow;
        private Button btn_NextRow;
        private Panel pnl_PrevCol;
        private Button btn_PrevCol;
        private Button btn_PrevRow;
        private GroupBox gb_Translate;
        private GroupBox gb_Cooldown;
        private ProgressBar pgb_Cooldown;
        private GroupBox gb_Rework;
        private CheckBox chk_Rework;
        private CheckBox chk_Skip;
        private Panel pnl_Terminal;
        private Button btn_Terminal;
        private Panel pnl_CurrentProgress;
        private Button btn_CurrentProgress;
        private Panel pnl_First;
        private Button btn_First;
    }
}
