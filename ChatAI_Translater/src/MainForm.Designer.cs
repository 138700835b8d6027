namespace ChatAI_Translater
{
    partial class MainForm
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
            menuStrip1 = new MenuStrip();
            mnu_Account = new ToolStripMenuItem();
            mnu_SignIn = new ToolStripMenuItem();
            mnu_Register = new ToolStripMenuItem();
            mnu_Services = new ToolStripMenuItem();
            mnu_Service = new ToolStripMenuItem();
            mnu_Model = new ToolStripMenuItem();
            statusStrip1 = new StatusStrip();
            lbl_State = new ToolStripStatusLabel();
            gb_Language = new GroupBox();
            txt_Language = new TextBox();
            tabControl1 = new TabControl();
            tab_Dialog = new TabPage();
            gb_Chat = new GroupBox();
            txt_Chat = new TextBox();
            pnl_DialogAction = new Panel();
            btn_SaveChat = new Button();
            btn_Translate = new Button();
            cbx_ChatLog = new ComboBox();
            lbl_ChatLog = new Label();
            gb_Source = new GroupBox();
            txt_Source = new TextBox();
            gb_Background = new GroupBox();
            txt_Background = new TextBox();
            tab_Batch = new TabPage();
            dgv_Columns = new DataGridView();
            col_Key = new DataGridViewCheckBoxColumn();
            col_Translate = new DataGridViewCheckBoxColumn();
            col_Name = new DataGridViewTextBoxColumn();
            col_Limit = new DataGridViewTextBoxColumn();
            col_ToColumn = new DataGridViewTextBoxColumn();
            pnl_BatchAction = new Panel();
            btn_Start = new Button();
            gb_MoreInfo = new GroupBox();
            txt_MoreInfo = new TextBox();
            gb_TranslateType = new GroupBox();
            cbx_TranslateType = new ComboBox();
            pnl_BatchSource = new Panel();
            lbl_Source = new Label();
            cbx_Table = new ComboBox();
            cbx_Database = new ComboBox();
            btn_Connect = new Button();
            btn_OpenSheet = new Button();
            menuStrip1.SuspendLayout();
            statusStrip1.SuspendLayout();
            gb_Language.SuspendLayout();
            tabControl1.SuspendLayout();
            tab_Dialog.SuspendLayout();
            gb_Chat.SuspendLayout();
            pnl_DialogAction.SuspendLayout();
            gb_Source.SuspendLayout();
            gb_Background.SuspendLayout();
            tab_Batch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgv_Columns).BeginInit();
            pnl_BatchAction.SuspendLayout();
            gb_MoreInfo.SuspendLayout();
            gb_TranslateType.SuspendLayout();
            pnl_BatchSource.SuspendLayout();
            SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new ToolStripItem[] { mnu_Account, mnu_Services });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(640, 25);
            menuStrip1.TabIndex = 0;
            // 
            // mnu_Account
            // 
            mnu_Account.DropDownItems.AddRange(new ToolStripItem[] { mnu_SignIn, mnu_Register });
            mnu_Account.Name = "mnu_Account";
            mnu_Account.Text = "账户(&A)";
            // 
            // mnu_SignIn
            // 
            mnu_SignIn.Name = "mnu_SignIn";
            mnu_SignIn.Text = "登录(&L)";
            mnu_SignIn.Click += mnu_SignIn_Click;
            // 
            // mnu_Register
            // 
            mnu_Register.Name = "mnu_Register";
            mnu_Register.Text = "注册新用户(&R)";
            mnu_Register.Click += mnu_Register_Click;
            // 
            // mnu_Services
            // 
            mnu_Services.DropDownItems.AddRange(new ToolStripItem[] { mnu_Service, mnu_Model });
            mnu_Services.Name = "mnu_Services";
            mnu_Services.Text = "服务(&S)";
            // 
            // mnu_Service
            // 
            mnu_Service.Name = "mnu_Service";
            mnu_Service.Text = "选择服务与模型(&S)";
            mnu_Service.Click += mnu_Service_Click;
            // 
            // mnu_Model
            // 
            mnu_Model.Name = "mnu_Model";
            mnu_Model.Text = "切换模型(&M)";
            mnu_Model.Click += mnu_Model_Click;
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new ToolStripItem[] { lbl_State });
            statusStrip1.Location = new Point(0, 458);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new Size(640, 22);
            statusStrip1.TabIndex = 3;
            // 
            // lbl_State
            // 
            lbl_State.Name = "lbl_State";
            // 
            // gb_Language
            // 
            gb_Language.Controls.Add(txt_Language);
            gb_Language.Dock = DockStyle.Top;
            gb_Language.Location = new Point(0, 25);
            gb_Language.Name = "gb_Language";
            gb_Language.Padding = new Padding(5);
            gb_Language.Size = new Size(640, 53);
            gb_Language.TabIndex = 1;
            gb_Language.TabStop = false;
            gb_Language.Text = "目标语言";
            // 
            // txt_Language
            // 
            txt_Language.Dock = DockStyle.Fill;
            txt_Language.Location = new Point(5, 21);
            txt_Language.Name = "txt_Language";
            txt_Language.Size = new Size(630, 23);
            txt_Language.TabIndex = 0;
            txt_Language.Text = "英语";
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tab_Dialog);
            tabControl1.Controls.Add(tab_Batch);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 78);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(640, 380);
            tabControl1.TabIndex = 2;
            // 
            // tab_Dialog
            // 
            tab_Dialog.Controls.Add(gb_Chat);
            tab_Dialog.Controls.Add(pnl_DialogAction);
            tab_Dialog.Controls.Add(gb_Source);
            tab_Dialog.Controls.Add(gb_Background);
            tab_Dialog.Location = new Point(4, 26);
            tab_Dialog.Name = "tab_Dialog";
            tab_Dialog.Padding = new Padding(5);
            tab_Dialog.Size = new Size(632, 350);
            tab_Dialog.TabIndex = 0;
            tab_Dialog.Text = "对话翻译";
            tab_Dialog.UseVisualStyleBackColor = true;
            // 
            // gb_Chat
            // 
            gb_Chat.Controls.Add(txt_Chat);
            gb_Chat.Dock = DockStyle.Fill;
            gb_Chat.Location = new Point(5, 215);
            gb_Chat.Name = "gb_Chat";
            gb_Chat.Padding = new Padding(5);
            gb_Chat.Size = new Size(622, 130);
            gb_Chat.TabIndex = 3;
            gb_Chat.TabStop = false;
            gb_Chat.Text = "对话记录";
            // 
            // txt_Chat
            // 
            txt_Chat.Dock = DockStyle.Fill;
            txt_Chat.Location = new Point(5, 21);
            txt_Chat.Multiline = true;
            txt_Chat.Name = "txt_Chat";
            txt_Chat.ReadOnly = true;
            txt_Chat.ScrollBars = ScrollBars.Vertical;
            txt_Chat.Size = new Size(612, 104);
            txt_Chat.TabIndex = 0;
            // 
            // pnl_DialogAction
            // 
            pnl_DialogAction.Controls.Add(btn_Translate);
            pnl_DialogAction.Controls.Add(btn_SaveChat);
            pnl_DialogAction.Controls.Add(cbx_ChatLog);
            pnl_DialogAction.Controls.Add(lbl_ChatLog);
            pnl_DialogAction.Dock = DockStyle.Top;
            pnl_DialogAction.Location = new Point(5, 175);
            pnl_DialogAction.Name = "pnl_DialogAction";
            pnl_DialogAction.Padding = new Padding(5);
            pnl_DialogAction.Size = new Size(622, 40);
            pnl_DialogAction.TabIndex = 2;
            // 
            // btn_SaveChat
            // 
            btn_SaveChat.Dock = DockStyle.Right;
            btn_SaveChat.Location = new Point(517, 5);
            btn_SaveChat.Name = "btn_SaveChat";
            btn_SaveChat.Size = new Size(100, 30);
            btn_SaveChat.TabIndex = 1;
            btn_SaveChat.Text = "保存对话(&V)";
            btn_SaveChat.UseVisualStyleBackColor = true;
            btn_SaveChat.Click += btn_SaveChat_Click;
            // 
            // btn_Translate
            // 
            btn_Translate.Dock = DockStyle.Right;
            btn_Translate.Location = new Point(417, 5);
            btn_Translate.Name = "btn_Translate";
            btn_Translate.Size = new Size(100, 30);
            btn_Translate.TabIndex = 0;
            btn_Translate.Text = "翻译(&T)";
            btn_Translate.UseVisualStyleBackColor = true;
            btn_Translate.Click += btn_Translate_Click;
            // 
            // cbx_ChatLog
            // 
            cbx_ChatLog.Dock = DockStyle.Left;
            cbx_ChatLog.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx_ChatLog.Location = new Point(95, 5);
            cbx_ChatLog.Name = "cbx_ChatLog";
            cbx_ChatLog.Size = new Size(180, 25);
            cbx_ChatLog.TabIndex = 3;
            cbx_ChatLog.SelectedIndexChanged += cbx_ChatLog_SelectedIndexChanged;
            // 
            // lbl_ChatLog
            // 
            lbl_ChatLog.Dock = DockStyle.Left;
            lbl_ChatLog.Location = new Point(5, 5);
            lbl_ChatLog.Name = "lbl_ChatLog";
            lbl_ChatLog.Size = new Size(90, 30);
            lbl_ChatLog.TabIndex = 2;
            lbl_ChatLog.Text = "保存的对话：";
            lbl_ChatLog.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // gb_Source
            // 
            gb_Source.Controls.Add(txt_Source);
            gb_Source.Dock = DockStyle.Top;
            gb_Source.Location = new Point(5, 75);
            gb_Source.Name = "gb_Source";
            gb_Source.Padding = new Padding(5);
            gb_Source.Size = new Size(622, 100);
            gb_Source.TabIndex = 1;
            gb_Source.TabStop = false;
            gb_Source.Text = "原文";
            // 
            // txt_Source
            // 
            txt_Source.Dock = DockStyle.Fill;
            txt_Source.Location = new Point(5, 21);
            txt_Source.Multiline = true;
            txt_Source.Name = "txt_Source";
            txt_Source.ScrollBars = ScrollBars.Vertical;
            txt_Source.Size = new Size(612, 74);
            txt_Source.TabIndex = 0;
            // 
            // gb_Background
            // 
            gb_Background.Controls.Add(txt_Background);
            gb_Background.Dock = DockStyle.Top;
            gb_Background.Location = new Point(5, 5);
            gb_Background.Name = "gb_Background";
            gb_Background.Padding = new Padding(5);
            gb_Background.Size = new Size(622, 70);
            gb_Background.TabIndex = 0;
            gb_Background.TabStop = false;
            gb_Background.Text = "背景资料";
            // 
            // txt_Background
            // 
            txt_Background.Dock = DockStyle.Fill;
            txt_Background.Location = new Point(5, 21);
            txt_Background.Multiline = true;
            txt_Background.Name = "txt_Background";
            txt_Background.Size = new Size(612, 44);
            txt_Background.TabIndex = 0;
            // 
            // tab_Batch
            // 
            tab_Batch.Controls.Add(dgv_Columns);
            tab_Batch.Controls.Add(pnl_BatchAction);
            tab_Batch.Controls.Add(pnl_BatchSource);
            tab_Batch.Location = new Point(4, 26);
            tab_Batch.Name = "tab_Batch";
            tab_Batch.Padding = new Padding(5);
            tab_Batch.Size = new Size(632, 350);
            tab_Batch.TabIndex = 1;
            tab_Batch.Text = "表格与数据库翻译";
            tab_Batch.UseVisualStyleBackColor = true;
            // 
            // dgv_Columns
            // 
            dgv_Columns.AllowUserToAddRows = false;
            dgv_Columns.AllowUserToDeleteRows = false;
            dgv_Columns.Columns.AddRange(new DataGridViewColumn[] { col_Key, col_Translate, col_Name, col_Limit, col_ToColumn });
            dgv_Columns.Dock = DockStyle.Fill;
            dgv_Columns.Location = new Point(5, 45);
            dgv_Columns.Name = "dgv_Columns";
            dgv_Columns.RowHeadersVisible = false;
            dgv_Columns.Size = new Size(622, 247);
            dgv_Columns.TabIndex = 1;
            // 
            // col_Key
            // 
            col_Key.HeaderText = "键列";
            col_Key.Name = "col_Key";
            col_Key.Width = 50;
            // 
            // col_Translate
            // 
            col_Translate.HeaderText = "翻译";
            col_Translate.Name = "col_Translate";
            col_Translate.Width = 50;
            // 
            // col_Name
            // 
            col_Name.HeaderText = "列名";
            col_Name.Name = "col_Name";
            col_Name.ReadOnly = true;
            col_Name.Width = 180;
            // 
            // col_Limit
            // 
            col_Limit.HeaderText = "字数上限";
            col_Limit.Name = "col_Limit";
            col_Limit.Width = 90;
            // 
            // col_ToColumn
            // 
            col_ToColumn.HeaderText = "写入列";
            col_ToColumn.Name = "col_ToColumn";
            col_ToColumn.Width = 180;
            // 
            // pnl_BatchAction
            // 
            pnl_BatchAction.Controls.Add(gb_MoreInfo);
            pnl_BatchAction.Controls.Add(gb_TranslateType);
            pnl_BatchAction.Controls.Add(btn_Start);
            pnl_BatchAction.Dock = DockStyle.Bottom;
            pnl_BatchAction.Location = new Point(5, 292);
            pnl_BatchAction.Name = "pnl_BatchAction";
            pnl_BatchAction.Size = new Size(622, 53);
            pnl_BatchAction.TabIndex = 2;
            // 
            // btn_Start
            // 
            btn_Start.Dock = DockStyle.Right;
            btn_Start.Location = new Point(522, 0);
            btn_Start.Name = "btn_Start";
            btn_Start.Size = new Size(100, 53);
            btn_Start.TabIndex = 2;
            btn_Start.Text = "开始翻译(&G)";
            btn_Start.UseVisualStyleBackColor = true;
            btn_Start.Click += btn_Start_Click;
            // 
            // gb_TranslateType
            // 
            gb_TranslateType.Controls.Add(cbx_TranslateType);
            gb_TranslateType.Dock = DockStyle.Left;
            gb_TranslateType.Location = new Point(0, 0);
            gb_TranslateType.Name = "gb_TranslateType";
            gb_TranslateType.Padding = new Padding(5);
            gb_TranslateType.Size = new Size(180, 53);
            gb_TranslateType.TabIndex = 0;
            gb_TranslateType.TabStop = false;
            gb_TranslateType.Text = "翻译哪些单元格";
            // 
            // cbx_TranslateType
            // 
            cbx_TranslateType.DisplayMember = "ShowText";
            cbx_TranslateType.Dock = DockStyle.Fill;
            cbx_TranslateType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx_TranslateType.Location = new Point(5, 21);
            cbx_TranslateType.Name = "cbx_TranslateType";
            cbx_TranslateType.Size = new Size(170, 25);
            cbx_TranslateType.TabIndex = 0;
            // 
            // gb_MoreInfo
            // 
            gb_MoreInfo.Controls.Add(txt_MoreInfo);
            gb_MoreInfo.Dock = DockStyle.Fill;
            gb_MoreInfo.Location = new Point(180, 0);
            gb_MoreInfo.Name = "gb_MoreInfo";
            gb_MoreInfo.Padding = new Padding(5);
            gb_MoreInfo.Size = new Size(342, 53);
            gb_MoreInfo.TabIndex = 1;
            gb_MoreInfo.TabStop = false;
            gb_MoreInfo.Text = "更多信息";
            // 
            // txt_MoreInfo
            // 
            txt_MoreInfo.Dock = DockStyle.Fill;
            txt_MoreInfo.Location = new Point(5, 21);
            txt_MoreInfo.Name = "txt_MoreInfo";
            txt_MoreInfo.Size = new Size(332, 23);
            txt_MoreInfo.TabIndex = 0;
            // 
            // pnl_BatchSource
            // 
            pnl_BatchSource.Controls.Add(lbl_Source);
            pnl_BatchSource.Controls.Add(cbx_Table);
            pnl_BatchSource.Controls.Add(cbx_Database);
            pnl_BatchSource.Controls.Add(btn_Connect);
            pnl_BatchSource.Controls.Add(btn_OpenSheet);
            pnl_BatchSource.Dock = DockStyle.Top;
            pnl_BatchSource.Location = new Point(5, 5);
            pnl_BatchSource.Name = "pnl_BatchSource";
            pnl_BatchSource.Padding = new Padding(0, 5, 0, 5);
            pnl_BatchSource.Size = new Size(622, 40);
            pnl_BatchSource.TabIndex = 0;
            // 
            // btn_OpenSheet
            // 
            btn_OpenSheet.Dock = DockStyle.Left;
            btn_OpenSheet.Location = new Point(0, 5);
            btn_OpenSheet.Name = "btn_OpenSheet";
            btn_OpenSheet.Size = new Size(100, 30);
            btn_OpenSheet.TabIndex = 0;
            btn_OpenSheet.Text = "打开表格(&O)";
            btn_OpenSheet.UseVisualStyleBackColor = true;
            btn_OpenSheet.Click += btn_OpenSheet_Click;
            // 
            // btn_Connect
            // 
            btn_Connect.Dock = DockStyle.Left;
            btn_Connect.Location = new Point(100, 5);
            btn_Connect.Name = "btn_Connect";
            btn_Connect.Size = new Size(100, 30);
            btn_Connect.TabIndex = 1;
            btn_Connect.Text = "连接数据库(&D)";
            btn_Connect.UseVisualStyleBackColor = true;
            btn_Connect.Click += btn_Connect_Click;
            // 
            // cbx_Database
            // 
            cbx_Database.Dock = DockStyle.Left;
            cbx_Database.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx_Database.Location = new Point(200, 5);
            cbx_Database.Name = "cbx_Database";
            cbx_Database.Size = new Size(140, 25);
            cbx_Database.TabIndex = 2;
            cbx_Database.SelectedIndexChanged += cbx_Database_SelectedIndexChanged;
            // 
            // cbx_Table
            // 
            cbx_Table.Dock = DockStyle.Left;
            cbx_Table.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx_Table.Location = new Point(340, 5);
            cbx_Table.Name = "cbx_Table";
            cbx_Table.Size = new Size(140, 25);
            cbx_Table.TabIndex = 3;
            cbx_Table.SelectedIndexChanged += cbx_Table_SelectedIndexChanged;
            // 
            // lbl_Source
            // 
            lbl_Source.Dock = DockStyle.Fill;
            lbl_Source.Location = new Point(480, 5);
            lbl_Source.Name = "lbl_Source";
            lbl_Source.Size = new Size(142, 30);
            lbl_Source.TabIndex = 4;
            lbl_Source.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(640, 480);
            Controls.Add(tabControl1);
            Controls.Add(gb_Language);
            Controls.Add(statusStrip1);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "AI翻译机";
            FormClosed += MainForm_FormClosed;
            Shown += MainForm_Shown;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            gb_Language.ResumeLayout(false);
            gb_Language.PerformLayout();
            tabControl1.ResumeLayout(false);
            tab_Dialog.ResumeLayout(false);
            gb_Chat.ResumeLayout(false);
            gb_Chat.PerformLayout();
            pnl_DialogAction.ResumeLayout(false);
            gb_Source.ResumeLayout(false);
            gb_Source.PerformLayout();
            gb_Background.ResumeLayout(false);
            gb_Background.PerformLayout();
            tab_Batch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgv_Columns).EndInit();
            pnl_BatchAction.ResumeLayout(false);
            gb_MoreInfo.ResumeLayout(false);
            gb_MoreInfo.PerformLayout();
            gb_TranslateType.ResumeLayout(false);
            pnl_BatchSource.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private MenuStrip menuStrip1;
        private ToolStripMenuItem mnu_Account;
        private ToolStripMenuItem mnu_SignIn;
        private ToolStripMenuItem mnu_Register;
        private ToolStripMenuItem mnu_Services;
        private ToolStripMenuItem mnu_Service;
        private ToolStripMenuItem mnu_Model;
        private StatusStrip statusStrip1;
        internal ToolStripStatusLabel lbl_State;
        private GroupBox gb_Language;
        internal TextBox txt_Language;
        private TabControl tabControl1;
        private TabPage tab_Dialog;
        private GroupBox gb_Chat;
        internal TextBox txt_Chat;
        private Panel pnl_DialogAction;
        private Button btn_SaveChat;
        private Button btn_Translate;
        internal ComboBox cbx_ChatLog;
        private Label lbl_ChatLog;
        private GroupBox gb_Source;
        internal TextBox txt_Source;
        private GroupBox gb_Background;
        internal TextBox txt_Background;
        private TabPage tab_Batch;
        internal DataGridView dgv_Columns;
        internal DataGridViewCheckBoxColumn col_Key;
        internal DataGridViewCheckBoxColumn col_Translate;
        internal DataGridViewTextBoxColumn col_Name;
        internal DataGridViewTextBoxColumn col_Limit;
        internal DataGridViewTextBoxColumn col_ToColumn;
        private Panel pnl_BatchAction;
        private Button btn_Start;
        private GroupBox gb_MoreInfo;
        internal TextBox txt_MoreInfo;
        private GroupBox gb_TranslateType;
        internal ComboBox cbx_TranslateType;
        private Panel pnl_BatchSource;
        private Label lbl_Source;
        internal ComboBox cbx_Table;
        internal ComboBox cbx_Database;
        private Button btn_Connect;
        private Button btn_OpenSheet;
    }
}
