namespace ChatAI_Translater

{
    public partial class ExcelTranslateProgress
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ProgressBar pgb_Translate;
        private System.Windows.Forms.TextBox txt_Translated;
        private System.Windows.Forms.GroupBox gb_Translated;
        private System.Windows.Forms.Panel pnl_Content;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel pnl_Actions;
        private System.Windows.Forms.GroupBox gb_Source;
        private System.Windows.Forms.TextBox txt_Source;
        private System.Windows.Forms.Panel pnl_PrevRow;
        private System.Windows.Forms.Panel pnl_Show;
        private System.Windows.Forms.GroupBox gb_RowNo;
        private System.Windows.Forms.Label lab_RowNo;
        private System.Windows.Forms.GroupBox gb_ColName;
        private System.Windows.Forms.Label lab_ColName;
        private System.Windows.Forms.Panel pnl_NextCol;
        private System.Windows.Forms.Button btn_NextCol;
        private System.Windows.Forms.Panel pnl_NextRow;
        private System.Windows.Forms.Button btn_NextRow;
        private System.Windows.Forms.Panel pnl_PrevCol;
        private System.Windows.Forms.Button btn_PrevCol;
        private System.Windows.Forms.Button btn_PrevRow;
        private System.Windows.Forms.GroupBox gb_Translate;
        private System.Windows.Forms.GroupBox gb_Cooldown;
        private System.Windows.Forms.ProgressBar pgb_Cooldown;
        private System.Windows.Forms.GroupBox gb_Rework;
        private System.Windows.Forms.CheckBox chk_Rework;
        private System.Windows.Forms.CheckBox chk_Skip;
        private System.Windows.Forms.Panel pnl_Terminal;
        private System.Windows.Forms.Button btn_Terminal;
        private System.Windows.Forms.Panel pnl_CurrentProgress;
        private System.Windows.Forms.Button btn_CurrentProgress;
        private System.Windows.Forms.Panel pnl_First;
        private System.Windows.Forms.Button btn_First;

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
            pgb_Translate = new System.Windows.Forms.ProgressBar();
            txt_Translated = new System.Windows.Forms.TextBox();
            gb_Translated = new System.Windows.Forms.GroupBox();
            pnl_Content = new System.Windows.Forms.Panel();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            gb_Source = new System.Windows.Forms.GroupBox();
            txt_Source = new System.Windows.Forms.TextBox();
            pnl_Actions = new System.Windows.Forms.Panel();
            pnl_Terminal = new System.Windows.Forms.Panel();
            btn_Terminal = new System.Windows.Forms.Button();
            pnl_NextCol = new System.Windows.Forms.Panel();
            btn_NextCol = new System.Windows.Forms.Button();
            pnl_NextRow = new System.Windows.Forms.Panel();
            btn_NextRow = new System.Windows.Forms.Button();
            pnl_PrevCol = new System.Windows.Forms.Panel();
            btn_PrevCol = new System.Windows.Forms.Button();
            pnl_PrevRow = new System.Windows.Forms.Panel();
            btn_PrevRow = new System.Windows.Forms.Button();
            pnl_Show = new System.Windows.Forms.Panel();
            gb_Rework = new System.Windows.Forms.GroupBox();
            chk_Skip = new System.Windows.Forms.CheckBox();
            chk_Rework = new System.Windows.Forms.CheckBox();
            gb_ColName = new System.Windows.Forms.GroupBox();
            lab_ColName = new System.Windows.Forms.Label();
            gb_RowNo = new System.Windows.Forms.GroupBox();
            lab_RowNo = new System.Windows.Forms.Label();
            gb_Translate = new System.Windows.Forms.GroupBox();
            gb_Cooldown = new System.Windows.Forms.GroupBox();
            pgb_Cooldown = new System.Windows.Forms.ProgressBar();
            pnl_First = new System.Windows.Forms.Panel();
            btn_First = new System.Windows.Forms.Button();
            pnl_CurrentProgress = new System.Windows.Forms.Panel();
            btn_CurrentProgress = new System.Windows.Forms.Button();
            gb_Translated.SuspendLayout();
            pnl_Content.SuspendLayout();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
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
            pgb_Translate.Dock = System.Windows.Forms.DockStyle.Top;
            pgb_Translate.Location = new System.Drawing.Point(5, 21);
            pgb_Translate.Name = "pgb_Translate";
            pgb_Translate.Size = new System.Drawing.Size(902, 29);
            pgb_Translate.TabIndex = 0;
            // 
            // txt_Translated
            // 
            txt_Translated.Dock = System.Windows.Forms.DockStyle.Top;
            txt_Translated.Enabled = false;
            txt_Translated.Location = new System.Drawing.Point(5, 21);
            txt_Translated.Multiline = true;
            txt_Translated.Name = "txt_Translated";
            txt_Translated.Size = new System.Drawing.Size(442, 498);
            txt_Translated.TabIndex = 0;
            // 
            // gb_Translated
            // 
            gb_Translated.Controls.Add(txt_Translated);
            gb_Translated.Dock = System.Windows.Forms.DockStyle.Top;
            gb_Translated.Location = new System.Drawing.Point(0, 0);
            gb_Translated.Name = "gb_Translated";
            gb_Translated.Padding = new System.Windows.Forms.Padding(5);
            gb_Translated.Size = new System.Drawing.Size(452, 524);
            gb_Translated.TabIndex = 1;
            gb_Translated.TabStop = false;
            gb_Translated.Text = "译文";
            // 
            // pnl_Content
            // 
            pnl_Content.Controls.Add(splitContainer1);
            pnl_Content.Controls.Add(pnl_Actions);
            pnl_Content.Dock = System.Windows.Forms.DockStyle.Top;
            pnl_Content.Location = new System.Drawing.Point(0, 75);
            pnl_Content.Name = "pnl_Content";
            pnl_Content.Size = new System.Drawing.Size(912, 569);
            pnl_Content.TabIndex = 1;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Top;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(gb_Source);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(gb_Translated);
            splitContainer1.Size = new System.Drawing.Size(912, 524);
            splitContainer1.SplitterDistance = 456;
            splitContainer1.TabIndex = 0;
            // 
            // gb_Source
            // 
            gb_Source.Controls.Add(txt_Source);
            gb_Source.Dock = System.Windows.Forms.DockStyle.Top;
            gb_Source.Location = new System.Drawing.Point(0, 0);
            gb_Source.Name = "gb_Source";
            gb_Source.Padding = new System.Windows.Forms.Padding(5);
            gb_Source.Size = new System.Drawing.Size(456, 524);
            gb_Source.TabIndex = 2;
            gb_Source.TabStop = false;
            gb_Source.Text = "原文";
            // 
            // txt_Source
            // 
            txt_Source.Dock = System.Windows.Forms.DockStyle.Top;
            txt_Source.Enabled = false;
            txt_Source.Location = new System.Drawing.Point(5, 21);
            txt_Source.Multiline = true;
            txt_Source.Name = "txt_Source";
            txt_Source.Size = new System.Drawing.Size(446, 498);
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
            pnl_Actions.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnl_Actions.Location = new System.Drawing.Point(0, 524);
            pnl_Actions.Name = "pnl_Actions";
            pnl_Actions.Size = new System.Drawing.Size(912, 45);
            pnl_Actions.TabIndex = 0;
            // 
            // pnl_Terminal
            // 
            pnl_Terminal.Controls.Add(btn_Terminal);
            pnl_Terminal.Dock = System.Windows.Forms.DockStyle.Top;
            pnl_Terminal.Location = new System.Drawing.Point(369, 0);
            pnl_Terminal.Name = "pnl_Terminal";
            pnl_Terminal.Padding = new System.Windows.Forms.Padding(5);
            pnl_Terminal.Size = new System.Drawing.Size(174, 45);
            pnl_Terminal.TabIndex = 4;
            // 
            // btn_Terminal
            // 
            btn_Terminal.Dock = System.Windows.Forms.DockStyle.Top;
            btn_Terminal.Location = new System.Drawing.Point(5, 5);
            btn_Terminal.Name = "btn_Terminal";
            btn_Terminal.Size = new System.Drawing.Size(164, 35);
            btn_Terminal.TabIndex = 0;
            btn_Terminal.Text = "保存翻译记录并停止翻译(&S)";
            btn_Terminal.UseVisualStyleBackColor = true;
            btn_Terminal.Click += new System.EventHandler(this.btn_Terminal_Click);
            // 
            // pnl_NextCol
            // 
            pnl_NextCol.Controls.Add(btn_NextCol);
            pnl_NextCol.Dock = System.Windows.Forms.DockStyle.Right;
            pnl_NextCol.Location = new System.Drawing.Point(543, 0);
            pnl_NextCol.Name = "pnl_NextCol";
            pnl_NextCol.Padding = new System.Windows.Forms.Padding(5);
            pnl_NextCol.Size = new System.Drawing.Size(123, 45);
            pnl_NextCol.TabIndex = 3;
            // 
            // btn_NextCol
            // 
            btn_NextCol.Dock = System.Windows.Forms.DockStyle.Top;
            btn_NextCol.Location = new System.Drawing.Point(5, 5);
            btn_NextCol.Name = "btn_NextCol";
            btn_NextCol.Size = new System.Drawing.Size(113, 35);
            btn_NextCol.TabIndex = 0;
            btn_NextCol.Text = "下一列(&E)";
            btn_NextCol.UseVisualStyleBackColor = true;
            btn_NextCol.Click += new System.EventHandler(this.btn_NextCol_Click);
            // 
            // pnl_NextRow
            // 
            pnl_NextRow.Controls.Add(btn_NextRow);
            pnl_NextRow.Dock = System.Windows.Forms.DockStyle.Right;
            pnl_NextRow.Location = new System.Drawing.Point(666, 0);
            pnl_NextRow.Name = "pnl_NextRow";
            pnl_NextRow.Padding = new System.Windows.Forms.Padding(5);
            pnl_NextRow.Size = new System.Drawing.Size(123, 45);
            pnl_NextRow.TabIndex = 2;
            // 
            // btn_NextRow
            // 
            btn_NextRow.Dock = System.Windows.Forms.DockStyle.Top;
            btn_NextRow.Location = new System.Drawing.Point(5, 5);
            btn_NextRow.Name = "btn_NextRow";
            btn_NextRow.Size = new System.Drawing.Size(113, 35);
            btn_NextRow.TabIndex = 0;
            btn_NextRow.Text = "下一行(&R)";
            btn_NextRow.UseVisualStyleBackColor = true;
            btn_NextRow.Click += new System.EventHandler(this.btn_NextRow_Click);
            // 
            // pnl_PrevCol
            // 
            pnl_PrevCol.Controls.Add(btn_PrevCol);
            pnl_PrevCol.Dock = System.Windows.Forms.DockStyle.Left;
            pnl_PrevCol.Location = new System.Drawing.Point(246, 0);
            pnl_PrevCol.Name = "pnl_PrevCol";
            pnl_PrevCol.Padding = new System.Windows.Forms.Padding(5);
            pnl_PrevCol.Size = new System.Drawing.Size(123, 45);
            pnl_PrevCol.TabIndex = 1;
            // 
            // btn_PrevCol
            // 
            btn_PrevCol.Dock = System.Windows.Forms.DockStyle.Top;
            btn_PrevCol.Location = new System.Drawing.Point(5, 5);
            btn_PrevCol.Name = "btn_PrevCol";
            btn_PrevCol.Size = new System.Drawing.Size(113, 35);
            btn_PrevCol.TabIndex = 0;
            btn_PrevCol.Text = "上一列(&W)";
            btn_PrevCol.UseVisualStyleBackColor = true;
            btn_PrevCol.Click += new System.EventHandler(this.btn_PrevCol_Click);
            // 
            // pnl_PrevRow
            // 
            pnl_PrevRow.Controls.Add(btn_PrevRow);
            pnl_PrevRow.Dock = System.Windows.Forms.DockStyle.Left;
            pnl_PrevRow.Location = new System.Drawing.Point(123, 0);
            pnl_PrevRow.Name = "pnl_PrevRow";
            pnl_PrevRow.Padding = new System.Windows.Forms.Padding(5);
            pnl_PrevRow.Size = new System.Drawing.Size(123, 45);
            pnl_PrevRow.TabIndex = 0;
            // 
            // btn_PrevRow
            // 
            btn_PrevRow.Dock = System.Windows.Forms.DockStyle.Top;
            btn_PrevRow.Location = new System.Drawing.Point(5, 5);
            btn_PrevRow.Name = "btn_PrevRow";
            btn_PrevRow.Size = new System.Drawing.Size(113, 35);
            btn_PrevRow.TabIndex = 0;
            btn_PrevRow.Text = "上一行(&Q)";
            btn_PrevRow.UseVisualStyleBackColor = true;
            btn_PrevRow.Click += new System.EventHandler(this.btn_PrevRow_Click);
            // 
            // pnl_Show
            // 
            pnl_Show.Controls.Add(gb_Rework);
            pnl_Show.Controls.Add(gb_ColName);
            pnl_Show.Controls.Add(gb_RowNo);
            pnl_Show.Dock = System.Windows.Forms.DockStyle.Top;
            pnl_Show.Location = new System.Drawing.Point(0, 0);
            pnl_Show.Name = "pnl_Show";
            pnl_Show.Padding = new System.Windows.Forms.Padding(5);
            pnl_Show.Size = new System.Drawing.Size(912, 75);
            pnl_Show.TabIndex = 0;
            // 
            // gb_Rework
            // 
            gb_Rework.Controls.Add(chk_Skip);
            gb_Rework.Controls.Add(chk_Rework);
            gb_Rework.Dock = System.Windows.Forms.DockStyle.Left;
            gb_Rework.Location = new System.Drawing.Point(325, 5);
            gb_Rework.Name = "gb_Rework";
            gb_Rework.Size = new System.Drawing.Size(365, 65);
            gb_Rework.TabIndex = 2;
            gb_Rework.TabStop = false;
            gb_Rework.Text = "选项";
            // 
            // chk_Skip
            // 
            chk_Skip.AutoSize = true;
            chk_Skip.Dock = System.Windows.Forms.DockStyle.Left;
            chk_Skip.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            chk_Skip.Location = new System.Drawing.Point(64, 19);
            chk_Skip.Name = "chk_Skip";
            chk_Skip.Size = new System.Drawing.Size(157, 43);
            chk_Skip.TabIndex = 1;
            chk_Skip.Text = "人工判断不需处理";
            chk_Skip.UseVisualStyleBackColor = true;
            chk_Skip.CheckedChanged += new System.EventHandler(this.chk_Skip_CheckedChanged);
            // 
            // chk_Rework
            // 
            chk_Rework.AutoSize = true;
            chk_Rework.Dock = System.Windows.Forms.DockStyle.Left;
            chk_Rework.Font = new System.Drawing.Font("Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            chk_Rework.Location = new System.Drawing.Point(3, 19);
            chk_Rework.Name = "chk_Rework";
            chk_Rework.Size = new System.Drawing.Size(61, 43);
            chk_Rework.TabIndex = 0;
            chk_Rework.Text = "重做";
            chk_Rework.UseVisualStyleBackColor = true;
            chk_Rework.CheckedChanged += new System.EventHandler(this.chk_Rework_CheckedChanged);
            // 
            // gb_ColName
            // 
            gb_ColName.Controls.Add(lab_ColName);
            gb_ColName.Dock = System.Windows.Forms.DockStyle.Left;
            gb_ColName.Location = new System.Drawing.Point(165, 5);
            gb_ColName.Name = "gb_ColName";
            gb_ColName.Size = new System.Drawing.Size(160, 65);
            gb_ColName.TabIndex = 0;
            gb_ColName.TabStop = false;
            gb_ColName.Text = "列名";
            // 
            // lab_ColName
            // 
            lab_ColName.AutoSize = true;
            lab_ColName.Dock = System.Windows.Forms.DockStyle.Top;
            lab_ColName.Font = new System.Drawing.Font("Microsoft YaHei UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lab_ColName.Location = new System.Drawing.Point(3, 19);
            lab_ColName.Name = "lab_ColName";
            lab_ColName.Size = new System.Drawing.Size(0, 30);
            lab_ColName.TabIndex = 0;
            // 
            // gb_RowNo
            // 
            gb_RowNo.Controls.Add(lab_RowNo);
            gb_RowNo.Dock = System.Windows.Forms.DockStyle.Left;
            gb_RowNo.Location = new System.Drawing.Point(5, 5);
            gb_RowNo.Name = "gb_RowNo";
            gb_RowNo.Size = new System.Drawing.Size(160, 65);
            gb_RowNo.TabIndex = 1;
            gb_RowNo.TabStop = false;
            gb_RowNo.Text = "行号";
            // 
            // lab_RowNo
            // 
            lab_RowNo.AutoSize = true;
            lab_RowNo.Dock = System.Windows.Forms.DockStyle.Top;
            lab_RowNo.Font = new System.Drawing.Font("Microsoft YaHei UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            lab_RowNo.Location = new System.Drawing.Point(3, 19);
            lab_RowNo.Name = "lab_RowNo";
            lab_RowNo.Size = new System.Drawing.Size(0, 30);
            lab_RowNo.TabIndex = 1;
            // 
            // gb_Translate
            // 
            gb_Translate.Controls.Add(pgb_Translate);
            gb_Translate.Dock = System.Windows.Forms.DockStyle.Bottom;
            gb_Translate.Location = new System.Drawing.Point(0, 699);
            gb_Translate.Name = "gb_Translate";
            gb_Translate.Padding = new System.Windows.Forms.Padding(5);
            gb_Translate.Size = new System.Drawing.Size(912, 55);
            gb_Translate.TabIndex = 2;
            gb_Translate.TabStop = false;
            gb_Translate.Text = "总体进度";
            // 
            // gb_Cooldown
            // 
            gb_Cooldown.Controls.Add(pgb_Cooldown);
            gb_Cooldown.Dock = System.Windows.Forms.DockStyle.Bottom;
            gb_Cooldown.Location = new System.Drawing.Point(0, 644);
            gb_Cooldown.Name = "gb_Cooldown";
            gb_Cooldown.Padding = new System.Windows.Forms.Padding(5);
            gb_Cooldown.Size = new System.Drawing.Size(912, 55);
            gb_Cooldown.TabIndex = 0;
            gb_Cooldown.TabStop = false;
            gb_Cooldown.Text = "冷却时间";
            gb_Cooldown.Visible = false;
            // 
            // pgb_Cooldown
            // 
            pgb_Cooldown.Dock = System.Windows.Forms.DockStyle.Top;
            pgb_Cooldown.Location = new System.Drawing.Point(5, 21);
            pgb_Cooldown.Name = "pgb_Cooldown";
            pgb_Cooldown.Size = new System.Drawing.Size(902, 29);
            pgb_Cooldown.TabIndex = 1;
            // 
            // pnl_First
            // 
            pnl_First.Controls.Add(btn_First);
            pnl_First.Dock = System.Windows.Forms.DockStyle.Left;
            pnl_First.Location = new System.Drawing.Point(0, 0);
            pnl_First.Name = "pnl_First";
            pnl_First.Padding = new System.Windows.Forms.Padding(5);
            pnl_First.Size = new System.Drawing.Size(123, 45);
            pnl_First.TabIndex = 5;
            // 
            // btn_First
            // 
            btn_First.Dock = System.Windows.Forms.DockStyle.Top;
            btn_First.Location = new System.Drawing.Point(5, 5);
            btn_First.Name = "btn_First";
            btn_First.Size = new System.Drawing.Size(113, 35);
            btn_First.TabIndex = 0;
            btn_First.Text = "第一页（&F)";
            btn_First.UseVisualStyleBackColor = true;
            btn_First.Click += new System.EventHandler(this.btn_First_Click);
            // 
            // pnl_CurrentProgress
            // 
            pnl_CurrentProgress.Controls.Add(btn_CurrentProgress);
            pnl_CurrentProgress.Dock = System.Windows.Forms.DockStyle.Right;
            pnl_CurrentProgress.Location = new System.Drawing.Point(789, 0);
            pnl_CurrentProgress.Name = "pnl_CurrentProgress";
            pnl_CurrentProgress.Padding = new System.Windows.Forms.Padding(5);
            pnl_CurrentProgress.Size = new System.Drawing.Size(123, 45);
            pnl_CurrentProgress.TabIndex = 6;
            // 
            // btn_CurrentProgress
            // 
            btn_CurrentProgress.Dock = System.Windows.Forms.DockStyle.Top;
            btn_CurrentProgress.Location = new System.Drawing.Point(5, 5);
            btn_CurrentProgress.Name = "btn_CurrentProgress";
            btn_CurrentProgress.Size = new System.Drawing.Size(113, 35);
            btn_CurrentProgress.TabIndex = 0;
            btn_CurrentProgress.Text = "当前进度(&P)";
            btn_CurrentProgress.UseVisualStyleBackColor = true;
            btn_CurrentProgress.Click += new System.EventHandler(this.btn_CurrentProgress_Click);
            // 
            // TranslateProgress
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(912, 754);
            Controls.Add(pnl_Content);
            Controls.Add(pnl_Show);
            Controls.Add(gb_Cooldown);
            Controls.Add(gb_Translate);
            Name = "TranslateProgress";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "正在翻译中……";
            Load += new System.EventHandler(TranslateProgress_Load);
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
    }
}
