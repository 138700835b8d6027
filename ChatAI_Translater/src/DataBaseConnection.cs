/*
 * Provides a modal dialog that collects a server type, address, port, user name and password, then
 * tests them before closing. Saving builds a connection string for MySQL or SQL Server, creates
 * the matching LANVONEX connection and runs SELECT 1. The dialog closes with OK only when that
 * query returns a positive value. Picking a type fills in that type's default port. The input
 * controls are public fields, so code outside the form can preset or read them around ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Windows.Forms;

namespace ChatAI_Translater
{
    public class DataBaseConnection : Form
    {
        private IContainer components;
        private GroupBox gb_dbAddress;
        private GroupBox gb_dbPort;
        private GroupBox gb_dbUser;
        private GroupBox gb_dbPass;
        private Panel pnl_Action;
        private Panel pnl_Save;
        private Button btn_Save;
        private GroupBox gb_ServerType;

        public DataBaseConnection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog, so a failed check leaves it open for
        /// correction.
        /// </summary>
        private void btn_Save_Click(object sender, EventArgs e)
        {
            if (ConnectionCheck())
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// The builder quotes values that contain separators such as ';' or '='; null becomes
        /// empty.
        /// </summary>
        private static string BuildConnectionString(params (string Key, string Value)[] pairs)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            foreach (var (key, value) in pairs)
            {
                builder[key] = value ?? "";
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// Returns false without a message when a field is empty or no type is selected; connection
        /// errors are shown in a message box.
        /// </summary>
        private bool ConnectionCheck()
        {
            // Starts false, so every path that does not reach a successful SELECT 1 returns false.
            bool result = false;
            try
            {
                // Stays null unless a known type is selected and every field is filled, which
                // skips the query entirely.
                LANVONEX.连接 conn = null;

                string conStr = "";

                // The combo box is a DropDownList, so Text is "MySQL", "SQL Server" or empty when
                // nothing is selected; empty falls through to default.
                switch (cbx_dbType.Text)
                {
                    case "MySQL":
                        // The string is built before the empty-field test, so its value is
                        // discarded when any field is blank.
                        conStr = BuildConnectionString(("server", txt_dbAddress.Text), ("port", txt_dbPort.Text), ("user", txt_dbUser.Text), ("password", txt_dbPass.Text));
                        // All four fields are required; otherwise conn stays null and the check
                        // fails.
                        if (!(string.IsNullOrEmpty(txt_dbAddress.Text) || string.IsNullOrEmpty(txt_dbPort.Text) || string.IsNullOrEmpty(txt_dbUser.Text) || string.IsNullOrEmpty(txt_dbPass.Text)))
                        {
                            conn = new LANVONEX.MySql连接(conStr);
                        }
                        break;
                    case "SQL Server":
                        // SQL Server takes the port after a comma, e.g. "db1" and "1433" give
                        // "db1,1433"; master exists on every server, so no database name is
                        // needed.
                        conStr = BuildConnectionString(("Data Source", $"{txt_dbAddress.Text},{txt_dbPort.Text}"), ("Initial Catalog", "master"), ("User ID", txt_dbUser.Text), ("Password", txt_dbPass.Text), ("Application Name", Application.ProductName));
                        if (!(string.IsNullOrEmpty(txt_dbAddress.Text) || string.IsNullOrEmpty(txt_dbPort.Text) || string.IsNullOrEmpty(txt_dbUser.Text) || string.IsNullOrEmpty(txt_dbPass.Text)))
                        {
                            conn = new LANVONEX.SqlServer连接(conStr);
                        }
                        break;
                    default: break;
                }

                // A null conn means the check fails silently, with no message box.
                if (conn != null)
                {
                    try
                    {
                        // Success means the server returned a positive value for SELECT 1.
                        if (LANVONEX.工.转.ToInt(conn.Scalar("SELECT 1")) > 0)
                        {
                            result = true;
                        }
                    }
                    catch (Exception ex1)
                    {
                        // Errors from running the query are reported here and leave result false,
                        // so the dialog stays open.
                        MessageBox.Show(ex1.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures in building the connection string or creating conn.
                MessageBox.Show(ex.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Runs whenever the selection changes, whether the user picks an item or code sets
        /// SelectedIndex.
        /// </summary>
        private void cbx_dbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Swaps the port only when it is empty or the other type's default, so a custom port
            // like 3307 survives switching.
            switch (cbx_dbType.Text)
            {
                case "MySQL":
                    if (string.IsNullOrEmpty(txt_dbPort.Text) || txt_dbPort.Text == "1433")
                    {
                        txt_dbPort.Text = "3306";
                    }
                    break;
                case "SQL Server":
                    if (string.IsNullOrEmpty(txt_dbPort.Text) || txt_dbPort.Text == "3306")
                    {
                        txt_dbPort.Text = "1433";
                    }
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Top-docked group boxes stack in reverse of their Controls.Add order, which is why
        /// gb_ServerType, added last, sits at the top. AcceptButton makes Enter trigger the same
        /// check as clicking Save.
        /// </summary>
        private void InitializeComponent()
        {
            gb_dbAddress = new GroupBox();
            txt_dbAddress = new TextBox();
            gb_dbPort = new GroupBox();
            txt_dbPort = new TextBox();
            gb_dbUser = new GroupBox();
            txt_dbUser = new TextBox();
            gb_dbPass = new GroupBox();
            txt_dbPass = new TextBox();
            pnl_Action = new Panel();
            pnl_Save = new Panel();
            btn_Save = new Button();
            gb_ServerType = new GroupBox();
            cbx_dbType = new ComboBox();
            gb_dbAddress.SuspendLayout();
            gb_dbPort.SuspendLayout();
            gb_dbUser.SuspendLayout();
            gb_dbPass.SuspendLayout();
            pnl_Action.SuspendLayout();
            pnl_Save.SuspendLayout();
            gb_ServerType.SuspendLayout();
            SuspendLayout();
            // 
            // gb_dbAddress
            // 
            gb_dbAddress.Controls.Add(txt_dbAddress);
            gb_dbAddress.Dock = DockStyle.Top;
            gb_dbAddress.Location = new System.Drawing.Point(0, 52);
            gb_dbAddress.Name = "gb_dbAddress";
            gb_dbAddress.Padding = new Padding(5);
            gb_dbAddress.Size = new System.Drawing.Size(245, 52);
            gb_dbAddress.TabIndex = 1;
            gb_dbAddress.TabStop = false;
            gb_dbAddress.Text = "数据库地址";
            // 
            // txt_dbAddress
            // 
            txt_dbAddress.Dock = DockStyle.Fill;
            txt_dbAddress.Location = new System.Drawing.Point(5, 21);
            txt_dbAddress.Name = "txt_dbAddress";
            txt_dbAddress.Size = new System.Drawing.Size(235, 23);
            txt_dbAddress.TabIndex = 1;
            // 
            // gb_dbPort
            // 
            gb_dbPort.Controls.Add(txt_dbPort);
            gb_dbPort.Dock = DockStyle.Top;
            gb_dbPort.Location = new System.Drawing.Point(0, 104);
            gb_dbPort.Name = "gb_dbPort";
            gb_dbPort.Padding = new Padding(5);
            gb_dbPort.Size = new System.Drawing.Size(245, 52);
            gb_dbPort.TabIndex = 2;
            gb_dbPort.TabStop = false;
            gb_dbPort.Text = "数据库端口";
            // 
            // txt_dbPort
            // 
            txt_dbPort.Dock = DockStyle.Fill;
            txt_dbPort.Location = new System.Drawing.Point(5, 21);
            txt_dbPort.Name = "txt_dbPort";
            txt_dbPort.Size = new System.Drawing.Size(235, 23);
            txt_dbPort.TabIndex = 2;
            // 
            // gb_dbUser
            // 
            gb_dbUser.Controls.Add(txt_dbUser);
            gb_dbUser.Dock = DockStyle.Top;
            gb_dbUser.Location = new System.Drawing.Point(0, 156);
            gb_dbUser.Name = "gb_dbUser";
            gb_dbUser.Padding = new Padding(5);
            gb_dbUser.Size = new System.Drawing.Size(245, 52);
            gb_dbUser.TabIndex = 3;
            gb_dbUser.TabStop = false;
            gb_dbUser.Text = "数据库用户名";
            // 
            // txt_dbUser
            // 
            txt_dbUser.Dock = DockStyle.Fill;
            txt_dbUser.Location = new System.Drawing.Point(5, 21);
            txt_dbUser.Name = "txt_dbUser";
            txt_dbUser.Size = new System.Drawing.Size(235, 23);
            txt_dbUser.TabIndex = 3;
            // 
            // gb_dbPass
            // 
            gb_dbPass.Controls.Add(txt_dbPass);
            gb_dbPass.Dock = DockStyle.Top;
            gb_dbPass.Location = new System.Drawing.Point(0, 208);
            gb_dbPass.Name = "gb_dbPass";
            gb_dbPass.Padding = new Padding(5);
            gb_dbPass.Size = new System.Drawing.Size(245, 52);
            gb_dbPass.TabIndex = 4;
            gb_dbPass.TabStop = false;
            gb_dbPass.Text = "数据库密码";
            // 
            // txt_dbPass
            // 
            txt_dbPass.Dock = DockStyle.Fill;
            txt_dbPass.Location = new System.Drawing.Point(5, 21);
            txt_dbPass.Name = "txt_dbPass";
            txt_dbPass.Size = new System.Drawing.Size(235, 23);
            txt_dbPass.TabIndex = 4;
            txt_dbPass.UseSystemPasswordChar = true;
            // 
            // pnl_Action
            // 
            pnl_Action.Controls.Add(pnl_Save);
            pnl_Action.Dock = DockStyle.Bottom;
            pnl_Action.Location = new System.Drawing.Point(0, 262);
            pnl_Action.Name = "pnl_Action";
            pnl_Action.Size = new System.Drawing.Size(245, 42);
            pnl_Action.TabIndex = 5;
            // 
            // pnl_Save
            // 
            pnl_Save.Controls.Add(btn_Save);
            pnl_Save.Dock = DockStyle.Right;
            pnl_Save.Location = new System.Drawing.Point(126, 0);
            pnl_Save.Name = "pnl_Save";
            pnl_Save.Padding = new Padding(5);
            pnl_Save.Size = new System.Drawing.Size(119, 42);
            pnl_Save.TabIndex = 5;
            // 
            // btn_Save
            // 
            btn_Save.Dock = DockStyle.Fill;
            btn_Save.Location = new System.Drawing.Point(5, 5);
            btn_Save.Name = "btn_Save";
            btn_Save.Size = new System.Drawing.Size(109, 32);
            btn_Save.TabIndex = 5;
            btn_Save.Text = "保存(&S)";
            btn_Save.UseVisualStyleBackColor = true;
            btn_Save.Click += btn_Save_Click;
            // 
            // gb_ServerType
            // 
            gb_ServerType.Controls.Add(cbx_dbType);
            gb_ServerType.Dock = DockStyle.Top;
            gb_ServerType.Location = new System.Drawing.Point(0, 0);
            gb_ServerType.Name = "gb_ServerType";
            gb_ServerType.Padding = new Padding(5);
            gb_ServerType.Size = new System.Drawing.Size(245, 52);
            gb_ServerType.TabIndex = 0;
            gb_ServerType.TabStop = false;
            gb_ServerType.Text = "服务器类型";
            // 
            // cbx_dbType
            // 
            cbx_dbType.Dock = DockStyle.Fill;
            cbx_dbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx_dbType.FormattingEnabled = true;
            cbx_dbType.Items.AddRange(new object[] { "MySQL", "SQL Server" });
            cbx_dbType.Location = new System.Drawing.Point(5, 21);
            cbx_dbType.Name = "cbx_dbType";
            cbx_dbType.Size = new System.Drawing.Size(235, 25);
            cbx_dbType.TabIndex = 0;
            cbx_dbType.SelectedIndexChanged += cbx_dbType_SelectedIndexChanged;
            // 
            // DataBaseConnection
            // 
            AcceptButton = btn_Save;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(245, 304);
            Controls.Add(pnl_Action);
            Controls.Add(gb_dbPass);
            Controls.Add(gb_dbUser);
            Controls.Add(gb_dbPort);
            Controls.Add(gb_dbAddress);
            Controls.Add(gb_ServerType);
            Name = "DataBaseConnection";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "数据库连接";
            gb_dbAddress.ResumeLayout(false);
            gb_dbAddress.PerformLayout();
            gb_dbPort.ResumeLayout(false);
            gb_dbPort.PerformLayout();
            gb_dbUser.ResumeLayout(false);
            gb_dbUser.PerformLayout();
            gb_dbPass.ResumeLayout(false);
            gb_dbPass.PerformLayout();
            pnl_Action.ResumeLayout(false);
            pnl_Save.ResumeLayout(false);
            gb_ServerType.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Public so the caller can read the entered values after the dialog returns OK.
        /// </summary>
        public TextBox txt_dbAddress;
        public TextBox txt_dbPort;
        public TextBox txt_dbUser;
        public TextBox txt_dbPass;
        public ComboBox cbx_dbType;
    }
}
