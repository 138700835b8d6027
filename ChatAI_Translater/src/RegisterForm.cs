/*
 * Collects registration details, checks them on a background worker, then posts them to a server
 * endpoint. The click handler snapshots the five fields, disables the form and starts the worker.
 * The worker's result holds the first validation message, or nothing when every check passes. The
 * completion handler then sends the data with the password hashed by getMd5 and closes the form
 * with OK on success; otherwise it shows the message and re-enables the form. Both HTTP helpers
 * return an error text instead of throwing, so callers only ever see a string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using LANVONEX;

namespace ChatAI_Translater
{
    public partial class RegisterForm : System.Windows.Forms.Form
    {
        public RegisterForm()
        {
            InitializeComponent();
        }

        public event System.EventHandler StartSave;
        public string IP {  get; set; }
        public string Port { get; set; }
        public bool IsSSL { get; set; }
        public string Password2 { get => txt_Password2.Text; set => txt_Password2.Text = value; }
        public string UserName { get => txt_UserName.Text; set => txt_UserName.Text = value; }
        public string Password { get => txt_Password.Text; set => txt_Password.Text = value; }
        public string Mail { get => txt_Mail.Text; set => txt_Mail.Text = value; }
        public string Phone { get => txt_Phone.Text; set => txt_Phone.Text = value; }
        public async Task<string> HandleGetApi(string APIName)
        {
            string json = string.Empty;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string url = IP + ':' + Port + '/' + APIName;
                    // The body is read whatever the status code, so a server error page is
                    // returned like any other reply.
                    HttpResponseMessage response = await client.GetAsync(url);
                    json = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                // This text replaces any failure, including a malformed URL, and callers can only
                // tell it from a server reply by its content.
                json = "网络连接失败，请确认连接参数是否正确";
            }
            return json;
        }

        public async Task<string> HandlePostApi(string APIName, string[] parameters)
        {
            string json = string.Empty;
            try
            {
                List<string> list = new List<string>();
                // The values are copied into a List for the JSON serializer; a null array throws
                // here and ends in the error text.
                for (int i = 0; i < parameters.Length; i++)
                    list.Add(parameters[i]);
                StringContent content = new StringContent(LANVONEX.工.WebConvert.ListToJson(list), Encoding.UTF8, "application/json");
                using (HttpClient client = new HttpClient())
                {
                    string url = IP + ':' + Port + '/' + APIName;
                    HttpResponseMessage response = await client.PostAsync(url, content);
                    json = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                json = "网络连接失败，请确认连接参数是否正确";
            }
            return json;
        }

        private void btn_Register_Click(object sender, EventArgs e)
        {
            try
            {
                System.ComponentModel.BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += Register_DoWork;
                worker.RunWorkerCompleted += Register_RunWorkerCompleted;
                // Register_DoWork reads this array by position, so the order of these five values
                // must match its indexes 0 to 4.
                worker.RunWorkerAsync(new string[] { UserName, Password, Password2, Mail, Phone });
                // Blocks a second submission; the completion handler re-enables the form unless
                // registration succeeds.
                this.Enabled = false;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                this.Enabled = true;
            }
        }

        private async void Register_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string message = LANVONEX.工.转.ToString(e.Result);
                // An empty result means every field check passed, so only then is the server
                // called.
                if (string.IsNullOrEmpty(message))
                {
                    // Password2 is not sent; the password goes as its getMd5 hash, followed by
                    // mail and phone.
                    string reply = await HandlePostApi("Register", new string[] { UserName, LANVONEX.工应.WebAPI.getMd5(Password), Mail, Phone });
                    // Success is judged by the reply containing "成功"; the network error text lacks
                    // it and is shown as the message.
                    if (reply.Contains("成功"))
                    {
                        MessageBox.Show("注册成功");
                        // Setting DialogResult closes the modal form, and the return skips
                        // re-enabling it.
                        this.DialogResult = DialogResult.OK;
                        return;
                    }
                    else message = reply;
                }

                MessageBox.Show(message);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                MessageBox.Show("注册失败");
            }
            this.Enabled = true;
        }
        
        /// <summary>
        /// Checks stop at the first failure: an empty user name with mismatched passwords reports
        /// only the user name, and an empty confirmation with a filled password reports a mismatch.
        /// </summary>
        private void Register_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The text boxes are read on the UI thread, when the worker starts.
                var fields = (string[])e.Argument;
                string userName = fields[0], password = fields[1], password2 = fields[2], mail = fields[3], phone = fields[4];
                if (string.IsNullOrEmpty(userName))
                {
                    e.Result = "请填写用户名";
                    return;
                }
                if (string.IsNullOrEmpty(password))
                {
                    e.Result = "请填写密码";
                    return;
                }

                if (password != password2)
                {
                    e.Result = "两次输入的密码不一致";
                    return;
                }
                if (string.IsNullOrEmpty(mail))
                {
                    e.Result = "请填写邮箱地址";
                    return;
                }
                if (string.IsNullOrEmpty(phone))
                {
                    e.Result = "请填写手机/QQ号码";
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed so the worker still returns its message.
                try { Logger.Instance.Log(ex.Message + ":" + ex.StackTrace); } catch { }
                e.Result = "注册失败";
            }
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            // Closes the modal form with Cancel; the Esc key reaches this too through
            // CancelButton.
            DialogResult = DialogResult.Cancel;
        }
    }
}
