/*
 * A Windows Forms sign-in dialog. It collects a user name, password and station name, checks them
 * on a background worker, then posts the password (run through WebAPI.getMd5) as JSON to the
 * server's login endpoint. The Address text box supplies the base URL for every HTTP helper in the
 * class. A second path runs a worker, calls TryConnection and raises StartSave when the server
 * answers. Both paths disable the form when they start, and their completion handlers enable it
 * again. The properties wrap the controls so a caller can preload settings and read results, and
 * SavePass must be set before Password.
 */
using BlazorSystem.Shared.DTO.Base;
using BlazorSystem.Shared.DTO.Login;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using LANVONEX;
using static LANVONEX.工;
using static LANVONEX.工应;

namespace ChatAI_Translater
{
    /// <summary>
    /// Modal sign-in dialog. It closes with OK only after the server accepts the credentials, with
    /// AuthCode and UserName taken from its reply. Cancel closes it with Cancel.
    /// </summary>
    public class LoginForm : Form
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only when called through Dispose(). The components container owns
            // toolTip1, so the tooltip is released together with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tabControl1 = new TabControl();
            tab_Login = new TabPage();
            pnl_SavePass = new Panel();
            chk_SavePass = new CheckBox();
            pnl_LoginAction = new Panel();
            pnl_Register = new Panel();
            btn_Register = new Button();
            pnl_Login = new Panel();
            btn_Login = new Button();
            pnl_Cancel = new Panel();
            btn_Cancel = new Button();
            gb_Password = new GroupBox();
            txt_Password = new TextBox();
            gb_UserName = new GroupBox();
            txt_UserName = new TextBox();
            tab_Services = new TabPage();
            gb_Station = new GroupBox();
            txt_Station = new TextBox();
            gb_Address = new GroupBox();
            txt_Address = new TextBox();
            toolTip1 = new ToolTip(components);
            tabControl1.SuspendLayout();
            tab_Login.SuspendLayout();
            pnl_SavePass.SuspendLayout();
            pnl_LoginAction.SuspendLayout();
            pnl_Register.SuspendLayout();
            pnl_Login.SuspendLayout();
            pnl_Cancel.SuspendLayout();
            gb_Password.SuspendLayout();
            gb_UserName.SuspendLayout();
            tab_Services.SuspendLayout();
            gb_Station.SuspendLayout();
            gb_Address.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tab_Login);
            tabControl1.Controls.Add(tab_Services);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(342, 299);
            tabControl1.TabIndex = 0;
            // 
            // tab_Login
            // 
            tab_Login.Controls.Add(pnl_SavePass);
            tab_Login.Controls.Add(pnl_LoginAction);
            tab_Login.Controls.Add(gb_Password);
            tab_Login.Controls.Add(gb_UserName);
            tab_Login.Location = new System.Drawing.Point(4, 26);
            tab_Login.Name = "tab_Login";
            tab_Login.Padding = new Padding(5);
            tab_Login.Size = new Size(334, 269);
            tab_Login.TabIndex = 0;
            tab_Login.Text = "用户身份";
            tab_Login.UseVisualStyleBackColor = true;
            // 
            // pnl_SavePass
            // 
            pnl_SavePass.Controls.Add(chk_SavePass);
            pnl_SavePass.Dock = DockStyle.Top;
            pnl_SavePass.Location = new Point(5, 111);
            pnl_SavePass.Margin = new Padding(5);
            pnl_SavePass.Name = "pnl_SavePass";
            pnl_SavePass.Padding = new Padding(5);
            pnl_SavePass.Size = new Size(324, 35);
            pnl_SavePass.TabIndex = 2;
            // 
            // chk_SavePass
            // 
            chk_SavePass.AutoSize = true;
            chk_SavePass.Dock = DockStyle.Fill;
            chk_SavePass.Location = new Point(5, 5);
            chk_SavePass.Name = "chk_SavePass";
            chk_SavePass.Size = new Size(314, 25);
            chk_SavePass.TabIndex = 0;
            chk_SavePass.Text = "保存密码(&S)";
            chk_SavePass.UseVisualStyleBackColor = true;
            // 
            // pnl_LoginAction
            // 
            pnl_LoginAction.Controls.Add(pnl_Register);
            pnl_LoginAction.Controls.Add(pnl_Login);
            pnl_LoginAction.Controls.Add(pnl_Cancel);
            pnl_LoginAction.Dock = DockStyle.Bottom;
            pnl_LoginAction.Location = new Point(5, 224);
            pnl_LoginAction.Name = "pnl_LoginAction";
            pnl_LoginAction.Size = new Size(324, 40);
            pnl_LoginAction.TabIndex = 3;
            // 
            // pnl_Register
            // 
            pnl_Register.Controls.Add(btn_Register);
            pnl_Register.Dock = DockStyle.Right;
            pnl_Register.Location = new Point(24, 0);
            pnl_Register.Name = "pnl_Register";
            pnl_Register.Padding = new Padding(5);
            pnl_Register.Size = new Size(100, 40);
            pnl_Register.TabIndex = 4;
            pnl_Register.Visible = false;
            // 
            // btn_Register
            // 
            btn_Register.Dock = DockStyle.Fill;
            btn_Register.Location = new Point(5, 5);
            btn_Register.Name = "btn_Register";
            btn_Register.Size = new Size(90, 30);
            btn_Register.TabIndex = 5;
            btn_Register.Text = "新用户(&N)";
            btn_Register.UseVisualStyleBackColor = true;
            btn_Register.Click += btn_Register_Click;
            // 
            // pnl_Login
            // 
            pnl_Login.Controls.Add(btn_Login);
            pnl_Login.Dock = DockStyle.Right;
            pnl_Login.Location = new Point(124, 0);
            pnl_Login.Name = "pnl_Login";
            pnl_Login.Padding = new Padding(5);
            pnl_Login.Size = new Size(100, 40);
            pnl_Login.TabIndex = 5;
            // 
            // btn_Login
            // 
            btn_Login.Dock = DockStyle.Fill;
            btn_Login.Location = new Point(5, 5);
            btn_Login.Name = "btn_Login";
            btn_Login.Size = new Size(90, 30);
            btn_Login.TabIndex = 5;
            btn_Login.Text = "登录(&L)";
            btn_Login.UseVisualStyleBackColor = true;
            btn_Login.Click += btn_Login_Click;
            // 
            // pnl_Cancel
            // 
            pnl_Cancel.Controls.Add(btn_Cancel);
            pnl_Cancel.Dock = DockStyle.Right;
            pnl_Cancel.Location = new Point(224, 0);
            pnl_Cancel.Name = "pnl_Cancel";
            pnl_Cancel.Padding = new Padding(5);
            pnl_Cancel.Size = new Size(100, 40);
            pnl_Cancel.TabIndex = 6;
            // 
            // btn_Cancel
            // 
            btn_Cancel.Dock = DockStyle.Fill;
            btn_Cancel.Location = new Point(5, 5);
            btn_Cancel.Name = "btn_Cancel";
            btn_Cancel.Size = new Size(90, 30);
            btn_Cancel.TabIndex = 4;
            btn_Cancel.Text = "关闭(&C)";
            btn_Cancel.UseVisualStyleBackColor = true;
            btn_Cancel.Click += btn_Cancel_Click;
            // 
            // gb_Password
            // 
            gb_Password.Controls.Add(txt_Password);
            gb_Password.Dock = DockStyle.Top;
            gb_Password.Location = new Point(5, 58);
            gb_Password.Margin = new Padding(5);
            gb_Password.Name = "gb_Password";
            gb_Password.Padding = new Padding(5);
            gb_Password.Size = new Size(324, 53);
            gb_Password.TabIndex = 1;
            gb_Password.TabStop = false;
            gb_Password.Text = "密码";
            // 
            // txt_Password
            // 
            txt_Password.Dock = DockStyle.Fill;
            txt_Password.Location = new Point(5, 21);
            txt_Password.Name = "txt_Password";
            txt_Password.Size = new Size(314, 23);
            txt_Password.TabIndex = 0;
            txt_Password.UseSystemPasswordChar = true;
            // 
            // gb_UserName
            // 
            gb_UserName.Controls.Add(txt_UserName);
            gb_UserName.Dock = DockStyle.Top;
            gb_UserName.Location = new Point(5, 5);
            gb_UserName.Margin = new Padding(5);
            gb_UserName.Name = "gb_UserName";
            gb_UserName.Padding = new Padding(5);
            gb_UserName.Size = new Size(324, 53);
            gb_UserName.TabIndex = 0;
            gb_UserName.TabStop = false;
            gb_UserName.Text = "用户名";
            // 
            // txt_UserName
            // 
            txt_UserName.Dock = DockStyle.Fill;
            txt_UserName.Location = new Point(5, 21);
            txt_UserName.Name = "txt_UserName";
            txt_UserName.Size = new Size(314, 23);
            txt_UserName.TabIndex = 0;
            // 
            // tab_Services
            // 
            tab_Services.Controls.Add(gb_Station);
            tab_Services.Controls.Add(gb_Address);
            tab_Services.Location = new System.Drawing.Point(4, 26);
            tab_Services.Name = "tab_Services";
            tab_Services.Padding = new Padding(3);
            tab_Services.Size = new Size(334, 269);
            tab_Services.TabIndex = 1;
            tab_Services.Text = "设置";
            tab_Services.UseVisualStyleBackColor = true;
            // 
            // gb_Station
            // 
            gb_Station.Controls.Add(txt_Station);
            gb_Station.Dock = DockStyle.Top;
            gb_Station.Location = new Point(3, 56);
            gb_Station.Margin = new Padding(5);
            gb_Station.Name = "gb_Station";
            gb_Station.Padding = new Padding(5);
            gb_Station.Size = new Size(328, 53);
            gb_Station.TabIndex = 4;
            gb_Station.TabStop = false;
            gb_Station.Text = "站点名称";
            // 
            // txt_Station
            // 
            txt_Station.Dock = DockStyle.Fill;
            txt_Station.Location = new Point(5, 21);
            txt_Station.Name = "txt_Station";
            txt_Station.Size = new Size(318, 23);
            txt_Station.TabIndex = 0;
            txt_Station.Text = "翻译机";
            // 
            // gb_Address
            // 
            gb_Address.Controls.Add(txt_Address);
            gb_Address.Dock = DockStyle.Top;
            gb_Address.Location = new Point(3, 3);
            gb_Address.Margin = new Padding(5);
            gb_Address.Name = "gb_Address";
            gb_Address.Padding = new Padding(5);
            gb_Address.Size = new Size(328, 53);
            gb_Address.TabIndex = 3;
            gb_Address.TabStop = false;
            gb_Address.Text = "服务器";
            gb_Address.Visible = false;
            // 
            // txt_Address
            // 
            txt_Address.Dock = DockStyle.Fill;
            txt_Address.Location = new Point(5, 21);
            txt_Address.Name = "txt_Address";
            txt_Address.Size = new Size(318, 23);
            txt_Address.TabIndex = 0;
            txt_Address.Text = "https://www.translator-service.example:443";
            // 
            // LoginForm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(342, 299);
            ControlBox = false;
            Controls.Add(tabControl1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "LoginForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "身份识别";
            Load += LoginForm_Load;
            tabControl1.ResumeLayout(false);
            tab_Login.ResumeLayout(false);
            pnl_SavePass.ResumeLayout(false);
            pnl_SavePass.PerformLayout();
            pnl_LoginAction.ResumeLayout(false);
            pnl_Register.ResumeLayout(false);
            pnl_Login.ResumeLayout(false);
            pnl_Cancel.ResumeLayout(false);
            gb_Password.ResumeLayout(false);
            gb_Password.PerformLayout();
            gb_UserName.ResumeLayout(false);
            gb_UserName.PerformLayout();
            tab_Services.ResumeLayout(false);
            gb_Station.ResumeLayout(false);
            gb_Station.PerformLayout();
            gb_Address.ResumeLayout(false);
            gb_Address.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Raised only from Save_RunWorkerCompleted, with the worker's RunWorkerCompletedEventArgs
        /// as its argument, after TryConnection has returned usable text.
        /// </summary>
        public event EventHandler StartSave;
        /// <summary>
        /// This is empty until a login succeeds, and then holds the token the server returned.
        /// </summary>
        public string AuthCode { get; set; } = "";


        /// <summary>
        /// InitializeComponent creates these fields, and the properties below read and write them
        /// directly. Property values are therefore always the current state of the controls.
        /// </summary>
        private TabControl tabControl1;
        private TabPage tab_Login;
        private GroupBox gb_UserName;
        private TextBox txt_UserName;
        private GroupBox gb_Password;
        private TextBox txt_Password;
        private Panel pnl_LoginAction;
        private Panel pnl_Login;
        private Button btn_Login;
        private Panel pnl_Cancel;
        private Button btn_Cancel;
        private Panel pnl_SavePass;
        private CheckBox chk_SavePass;
        private Panel pnl_Register;
        private Button btn_Register;
        private ToolTip toolTip1;
        private TabPage tab_Services;
        private GroupBox gb_Address;
        private TextBox txt_Address;
        private GroupBox gb_Station;
        private TextBox txt_Station;

        public LoginForm()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because the Address setter writes into
            // txt_Address, which is still null before that call.
            Address = "https://www.translator-service.example:443";
        }
        #region 属性

        /// <summary>
        /// The base URL for every request. HandleGetApi and HandlePostApi join it with "/" plus the
        /// API name, and PostLoginAsync appends "/Login/v2" directly. For example, Address "X" with
        /// "TryConnection" gives "X/TryConnection", so Address should not end with a slash.
        /// </summary>
        public string Address
        {
            get
            {
                return this.txt_Address.Text;
            }
            set
            {
                // Null or empty values are ignored, so the current address is kept.
                if (!string.IsNullOrEmpty(value))
                {
                    this.txt_Address.Text = value;
                }
            }
        }
        /// <summary>
        /// Unlike Address and Station, this setter accepts empty values. After a successful login,
        /// Login_RunWorkerCompleted overwrites it with the name from the server.
        /// </summary>
        public string UserName
        {
            get
            {
                return this.txt_UserName.Text;
            }
            set
            {
                this.txt_UserName.Text = value;
            }
        }
        public string Password
        {
            get
            {
                return this.txt_Password.Text;
            }
            set
            {
                // This setter ignores the value unless SavePass is already true, so restore
                // SavePass before Password when loading saved settings.
                if (SavePass)
                {
                    this.txt_Password.Text = value;
                }
            }
        }
        /// <summary>
        /// Inside this form, the checkbox state only controls whether the Password setter accepts a
        /// value.
        /// </summary>
        public bool SavePass
        {
            get
            {
                return this.chk_SavePass.Checked;
            }
            set
            {
                this.chk_SavePass.Checked = value;
            }
        }
        public string Station
        {
            get
            {
                return this.txt_Station.Text;
            }
            set
            {
                // Null or empty values are ignored, so the current station name is kept.
                if(!string.IsNullOrEmpty(value))
                {
                    this.txt_Station.Text = value;
                }
            }
        }
        /// <summary>
        /// Constant false, whatever scheme Address uses.
        /// </summary>
        public bool IsSSL { get { return false; } }
        #endregion

        #region 保存设置
        /// <summary>
        /// Runs on the UI thread when the save worker finishes. An empty Result means the
        /// connection test should run. Any other text is shown as it is. Because the handler
        /// awaits, the form stays disabled until the final line.
        /// </summary>
        private async void Save_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string Result = LANVONEX.工.转.ToString(e.Result);
                if (string.IsNullOrEmpty(Result))
                {
                    string VersionString = await HandleGetApi("TryConnection");
                    // This text must match the failure string HandleGetApi returns, or a failed
                    // connection test would count as a successful save.
                    if (!string.IsNullOrEmpty(VersionString) && VersionString != "网络连接失败，请确认连接参数是否正确")
                    {
                        // StartSave is raised only after the server has answered TryConnection
                        // with a non-empty body that is not the failure text.
                        if (StartSave != null)
                        {
                            StartSave(this, e);
                        }
                        Result = "保存成功";
                        // After a successful save, the dialog returns to the login tab.
                        tabControl1.SelectedTab = tab_Login;
                    }
                    else
                    {
                        Result = "保存失败:\r\n" + VersionString;
                    }
                }

                MessageBox.Show(Result);
            }
            catch (Exception ez)
            {
                LANVONEX.Logger.Instance.Log(ez.Message + ":" + ez.StackTrace);
                MessageBox.Show("保存失败");
            }
            // Reached on every path, including the catch, which undoes the disable done in
            // btn_Save_Click.
            this.Enabled = true;
        }

        private void Save_DoWork(object? sender, DoWorkEventArgs e)
        {
            try
            {
            }
            catch (Exception ez)
            {
                LANVONEX.Logger.Instance.Log(ez.Message + ":" + ez.StackTrace);
                // Setting Result here makes the completion handler show this text and skip the
                // connection test.
                e.Result = "连接失败，请检查你的服务器IP和端口是否正确";
                return;
            }
        }
        #endregion

        #region 通用方法
        /// <summary>
        /// Creates an HttpClient for the call and disposes it with using. Exceptions inside the try
        /// are logged and replaced by the failure text, so callers receive a string instead of an
        /// exception.
        /// </summary>
        public async Task<string> HandleGetApi(string APIName)
        {
            string result = string.Empty;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string strUrl = this.Address + "/" + APIName;
                    // The body is returned whatever the status code. Only thrown exceptions turn
                    // into the failure text.
                    HttpResponseMessage response = await client.GetAsync(strUrl);
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ez)
            {
                LANVONEX.Logger.Instance.Log(ez.Message + ":" + ez.StackTrace);
                // Save_RunWorkerCompleted compares this text verbatim, so change both places
                // together.
                result = "网络连接失败，请确认连接参数是否正确";
            }
            return result;
        }

        /// <summary>
        /// Copies parameters into a list and sends it as the JSON body built by
        /// WebConvert.ListToJson. As with HandleGetApi, it returns the response body or the shared
        /// failure text.
        /// </summary>
        public async Task<string> HandlePostApi(string APIName, string[] parameters)
        {
            string result = string.Empty;
            try
            {
                List<string> values = new List<string>();
                // A null parameters array throws here, and the catch turns that into the failure
                // text.
                for (int i = 0; i < parameters.Length; i++)
                {
                    values.Add(parameters[i]);
                }
                // The body is sent as UTF-8 with content type application/json.
                var content = new StringContent(LANVONEX.工.WebConvert.ListToJson(values), Encoding.UTF8, "application/json");
                using (HttpClient client = new HttpClient())
                {
                    string strUrl = this.Address + "/" + APIName;
                    HttpResponseMessage response = await client.PostAsync(strUrl, content);
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ez)
            {
                LANVONEX.Logger.Instance.Log(ez.Message + ":" + ez.StackTrace);
                result = "网络连接失败，请确认连接参数是否正确";
            }
            return result;
        }
        #endregion

        #region 登录
        private void btn_Login_Click(object sender, EventArgs e)
        {
            try
            {
                System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Login_DoWork);
                worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.Login_RunWorkerCompleted);
                // Index 0 holds the user name and index 1 the password, which is the layout
                // Login_DoWork reads.
                worker.RunWorkerAsync(new string[] { this.UserName, this.Password });
                // The form stays disabled until RunWorkerCompleted, so a second click cannot start
                // another login.
                this.Enabled = false;
            }
            catch (Exception ez)
            {
                LANVONEX.Logger.Instance.Log(ez.Message + ":" + ez.StackTrace);
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread after the validation worker. The await on PostLoginAsync keeps the
        /// form disabled until the server replies or the call throws.
        /// </summary>
        private async void Login_RunWorkerCompleted(object? sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string Result = LANVONEX.工.转.ToString(e.Result);
                // An empty Result means the input checks in Login_DoWork passed. Any other text is
                // a message for the user, shown below.
                if (string.IsNullOrEmpty(Result))
                {
                    // The request reads the controls again instead of using the worker's argument
                    // array. Since the form is disabled, the values match. Only the password is
                    // transformed, by getMd5, before sending.
                    LoginRequest request = new LoginRequest
                    {
                        UserName = this.UserName,
                        Password = LANVONEX.工应.WebAPI.getMd5(this.Password),
                        Station = this.txt_Station.Text
                    };
                    var response = await PostLoginAsync(request);
                    // PostLoginAsync either returns a non-null result or throws, so a failed login
                    // ends up in the catch below.
                    if (response!=null)
                    {
                        AuthCode = response.Token;
                        // The user name is replaced with the one the server confirms.
                        this.UserName = response.UserName;
                        // Setting DialogResult closes the modal dialog. The return skips
                        // re-enabling the form.
                        this.DialogResult = DialogResult.OK;
                        return;
                    }
                }

                // Shows the validation message from Login_DoWork. For example, an empty user name
                // shows the user-name prompt and no request is sent.
                if (!string.IsNullOrEmpty(Result))
                {
                    MessageBox.Show(Result);
                }
            }
            catch (Exception ez)
            {
                LANVONEX.Logger.Instance.Log(ez.Message + ":" + ez.StackTrace);
                // ez.Message is either the server's message thrown by PostLoginAsync or the HTTP
                // or parse error raised inside it.
                MessageBox.Show("登录失败:\r\n" + ez.Message);
            }
            // The form is re-enabled on every path except a successful login.
            this.Enabled = true;
        }

        /// <summary>
        /// Runs on a worker thread and only inspects e.Argument, never the controls. For example,
        /// {"", ""} sets the user-name prompt and returns before the password check.
        /// </summary>
        private void Login_DoWork(object? sender, DoWorkEventArgs e)
        {
            try
            {
                // The text boxes are read on the UI thread, when the worker starts.
                var fields = (string[])e.Argument;
                if (string.IsNullOrEmpty(fields[0]))
                {
                    e.Result = "请填写用户名";
                    // Returning here means only the first missing field is reported.
                    return;
                }

                if (string.IsNullOrEmpty(fields[1]))
                {
                    e.Result = "请填写密码";
                }
            }
            catch (Exception ez)
            {
                LANVONEX.Logger.Instance.Log(ez.Message + ":" + ez.StackTrace);
                return;
            }
        }
        #endregion

        /// <summary>
        /// Setting DialogResult closes the modal dialog with AuthCode still empty and no request
        /// made.
        /// </summary>
        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The button's panel starts hidden. The handler warns only when Address is empty and
        /// otherwise does nothing.
        /// </summary>
        private void btn_Register_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.Address))
            {
                MessageBox.Show("请先确保服务器信息正确再注册");
            }
        }

        /// <summary>
        /// Focus moves from the tab page through the group box to the user name box, so typing
        /// starts in that box.
        /// </summary>
        private void LoginForm_Load(object sender, EventArgs e)
        {
            this.tab_Login.Focus();
            this.gb_UserName.Focus();
            this.txt_UserName.Focus();
        }

        /// <summary>
        /// Works like btn_Login_Click but passes no argument. The form stays disabled until
        /// Save_RunWorkerCompleted runs.
        /// </summary>
        private void btn_Save_Click(object sender, EventArgs e)
        {
            try
            {
                System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Save_DoWork);
                worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.Save_RunWorkerCompleted);
                worker.RunWorkerAsync();
                this.Enabled = false;
            }
            catch (Exception ez)
            {
                LANVONEX.Logger.Instance.Log(ez.Message + ":" + ez.StackTrace);
                this.Enabled = true;
            }
        }
        /// <summary>
        /// 调用登录接口，成功时返回登录结果，否则抛出服务器返回的错误信息
        /// </summary>
        public async Task<LoginResponse> PostLoginAsync(LoginRequest request)
        {
            // Begins with a slash because it is appended to Address without the "/" joining used
            // by the other helpers.
            const string url = "/Login/v2";
            using (HttpClient client = new HttpClient())
            {
                // Asks the server for a JSON reply, which the code below parses as
                // Response<LoginResponse>.
                client.DefaultRequestHeaders.Add("Accept", "application/json");
                // 序列化请求数据为 JSON
                string jsonData = JsonConvert.SerializeObject(request);
                StringContent content = new StringContent(jsonData, Encoding.UTF8, "application/json");

                // 发送 POST 请求
                HttpResponseMessage response = await client.PostAsync(this.Address + url, content);

                // 检查响应是否成功
                response.EnsureSuccessStatusCode();  // 如果响应状态不是 2xx，会抛出异常

                // 读取响应内容
                string responseContent = await response.Content.ReadAsStringAsync();

                // 反序列化 JSON 响应
                var result = JsonConvert
                    .DeserializeObject<Response<LoginResponse>>(responseContent);

                // Success needs both status 0 and a non-null result. Otherwise the server's
                // message is thrown, and the caller's catch logs it and shows it.
                if (result?.status == 0 && result!.result != null)
                {
                    // The caller stores Token as AuthCode and replaces its user name with UserName
                    // from this object.
                    return result!.result;
                }
                else
                {
                    throw new Exception(result.message);
                }
            }
        }
    }
}
