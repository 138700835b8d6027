namespace ChatAI_Translater
{
    partial class RegisterForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnl_RegisterAction = new System.Windows.Forms.Panel();
            this.pnl_Submit = new System.Windows.Forms.Panel();
            this.btn_Submit = new System.Windows.Forms.Button();
            this.pnl_Cancel = new System.Windows.Forms.Panel();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.gb_Password = new System.Windows.Forms.GroupBox();
            this.txt_Password = new System.Windows.Forms.TextBox();
            this.gb_UserName = new System.Windows.Forms.GroupBox();
            this.txt_UserName = new System.Windows.Forms.TextBox();
            this.gb_Password2 = new System.Windows.Forms.GroupBox();
            this.txt_Password2 = new System.Windows.Forms.TextBox();
            this.gb_Mail = new System.Windows.Forms.GroupBox();
            this.txt_Mail = new System.Windows.Forms.TextBox();
            this.gb_Phone = new System.Windows.Forms.GroupBox();
            this.txt_Phone = new System.Windows.Forms.TextBox();
            this.pnl_RegisterAction.SuspendLayout();
            this.pnl_Submit.SuspendLayout();
            this.pnl_Cancel.SuspendLayout();
            this.gb_Password.SuspendLayout();
            this.gb_UserName.SuspendLayout();
            this.gb_Password2.SuspendLayout();
            this.gb_Mail.SuspendLayout();
            this.gb_Phone.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnl_RegisterAction
            // 
            this.pnl_RegisterAction.Controls.Add(this.pnl_Submit);
            this.pnl_RegisterAction.Controls.Add(this.pnl_Cancel);
            this.pnl_RegisterAction.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnl_RegisterAction.Location = new System.Drawing.Point(0, 414);
            this.pnl_RegisterAction.Margin = new System.Windows.Forms.Padding(4);
            this.pnl_RegisterAction.Name = "pnl_RegisterAction";
            this.pnl_RegisterAction.Size = new System.Drawing.Size(428, 47);
            this.pnl_RegisterAction.TabIndex = 5;
            // 
            // pnl_Submit
            // 
            this.pnl_Submit.Controls.Add(this.btn_Submit);
            this.pnl_Submit.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnl_Submit.Location = new System.Drawing.Point(170, 0);
            this.pnl_Submit.Margin = new System.Windows.Forms.Padding(4);
            this.pnl_Submit.Name = "pnl_Submit";
            this.pnl_Submit.Padding = new System.Windows.Forms.Padding(6);
            this.pnl_Submit.Size = new System.Drawing.Size(129, 47);
            this.pnl_Submit.TabIndex = 6;
            // 
            // btn_Submit
            // 
            this.btn_Submit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_Submit.Location = new System.Drawing.Point(6, 6);
            this.btn_Submit.Margin = new System.Windows.Forms.Padding(4);
            this.btn_Submit.Name = "btn_Submit";
            this.btn_Submit.Size = new System.Drawing.Size(117, 35);
            this.btn_Submit.TabIndex = 5;
            this.btn_Submit.Text = "提交(&S)";
            this.btn_Submit.UseVisualStyleBackColor = true;
            this.btn_Submit.Click += new System.EventHandler(this.btn_Register_Click);
            // 
            // pnl_Cancel
            // 
            this.pnl_Cancel.Controls.Add(this.btn_Cancel);
            this.pnl_Cancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnl_Cancel.Location = new System.Drawing.Point(299, 0);
            this.pnl_Cancel.Margin = new System.Windows.Forms.Padding(4);
            this.pnl_Cancel.Name = "pnl_Cancel";
            this.pnl_Cancel.Padding = new System.Windows.Forms.Padding(6);
            this.pnl_Cancel.Size = new System.Drawing.Size(129, 47);
            this.pnl_Cancel.TabIndex = 7;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_Cancel.Location = new System.Drawing.Point(6, 6);
            this.btn_Cancel.Margin = new System.Windows.Forms.Padding(4);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(117, 35);
            this.btn_Cancel.TabIndex = 6;
            this.btn_Cancel.Text = "取消(&C)";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // gb_Password
            // 
            this.gb_Password.Controls.Add(this.txt_Password);
            this.gb_Password.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb_Password.Location = new System.Drawing.Point(0, 62);
            this.gb_Password.Margin = new System.Windows.Forms.Padding(6);
            this.gb_Password.Name = "gb_Password";
            this.gb_Password.Padding = new System.Windows.Forms.Padding(6);
            this.gb_Password.Size = new System.Drawing.Size(428, 62);
            this.gb_Password.TabIndex = 1;
            this.gb_Password.TabStop = false;
            this.gb_Password.Text = "密码";
            // 
            // txt_Password
            // 
            this.txt_Password.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_Password.Location = new System.Drawing.Point(6, 26);
            this.txt_Password.Margin = new System.Windows.Forms.Padding(4);
            this.txt_Password.Name = "txt_Password";
            this.txt_Password.Size = new System.Drawing.Size(416, 27);
            this.txt_Password.TabIndex = 1;
            this.txt_Password.UseSystemPasswordChar = true;
            // 
            // gb_UserName
            // 
            this.gb_UserName.Controls.Add(this.txt_UserName);
            this.gb_UserName.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb_UserName.Location = new System.Drawing.Point(0, 0);
            this.gb_UserName.Margin = new System.Windows.Forms.Padding(6);
            this.gb_UserName.Name = "gb_UserName";
            this.gb_UserName.Padding = new System.Windows.Forms.Padding(6);
            this.gb_UserName.Size = new System.Drawing.Size(428, 62);
            this.gb_UserName.TabIndex = 0;
            this.gb_UserName.TabStop = false;
            this.gb_UserName.Text = "用户名";
            // 
            // txt_UserName
            // 
            this.txt_UserName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_UserName.Location = new System.Drawing.Point(6, 26);
            this.txt_UserName.Margin = new System.Windows.Forms.Padding(4);
            this.txt_UserName.Name = "txt_UserName";
            this.txt_UserName.Size = new System.Drawing.Size(416, 27);
            this.txt_UserName.TabIndex = 0;
            // 
            // gb_Password2
            // 
            this.gb_Password2.Controls.Add(this.txt_Password2);
            this.gb_Password2.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb_Password2.Location = new System.Drawing.Point(0, 124);
            this.gb_Password2.Margin = new System.Windows.Forms.Padding(6);
            this.gb_Password2.Name = "gb_Password2";
            this.gb_Password2.Padding = new System.Windows.Forms.Padding(6);
            this.gb_Password2.Size = new System.Drawing.Size(428, 62);
            this.gb_Password2.TabIndex = 2;
            this.gb_Password2.TabStop = false;
            this.gb_Password2.Text = "确认密码";
            // 
            // txt_Password2
            // 
            this.txt_Password2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_Password2.Location = new System.Drawing.Point(6, 26);
            this.txt_Password2.Margin = new System.Windows.Forms.Padding(4);
            this.txt_Password2.Name = "txt_Password2";
            this.txt_Password2.Size = new System.Drawing.Size(416, 27);
            this.txt_Password2.TabIndex = 2;
            this.txt_Password2.UseSystemPasswordChar = true;
            // 
            // gb_Mail
            // 
            this.gb_Mail.Controls.Add(this.txt_Mail);
            this.gb_Mail.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb_Mail.Location = new System.Drawing.Point(0, 186);
            this.gb_Mail.Margin = new System.Windows.Forms.Padding(6);
            this.gb_Mail.Name = "gb_Mail";
            this.gb_Mail.Padding = new System.Windows.Forms.Padding(6);
            this.gb_Mail.Size = new System.Drawing.Size(428, 62);
            this.gb_Mail.TabIndex = 3;
            this.gb_Mail.TabStop = false;
            this.gb_Mail.Text = "邮箱地址(用于账号找回和修改密码)";
            // 
            // txt_Mail
            // 
            this.txt_Mail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_Mail.Location = new System.Drawing.Point(6, 26);
            this.txt_Mail.Margin = new System.Windows.Forms.Padding(4);
            this.txt_Mail.Name = "txt_Mail";
            this.txt_Mail.Size = new System.Drawing.Size(416, 27);
            this.txt_Mail.TabIndex = 3;
            // 
            // gb_Phone
            // 
            this.gb_Phone.Controls.Add(this.txt_Phone);
            this.gb_Phone.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb_Phone.Location = new System.Drawing.Point(0, 248);
            this.gb_Phone.Margin = new System.Windows.Forms.Padding(6);
            this.gb_Phone.Name = "gb_Phone";
            this.gb_Phone.Padding = new System.Windows.Forms.Padding(6);
            this.gb_Phone.Size = new System.Drawing.Size(428, 62);
            this.gb_Phone.TabIndex = 4;
            this.gb_Phone.TabStop = false;
            this.gb_Phone.Text = "手机或QQ号码(用于账号找回和修改密码)";
            // 
            // txt_Phone
            // 
            this.txt_Phone.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt_Phone.Location = new System.Drawing.Point(6, 26);
            this.txt_Phone.Margin = new System.Windows.Forms.Padding(4);
            this.txt_Phone.Name = "txt_Phone";
            this.txt_Phone.Size = new System.Drawing.Size(416, 27);
            this.txt_Phone.TabIndex = 4;
            // 
            // RegisterForm
            // 
            this.AcceptButton = this.btn_Submit;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(428, 461);
            this.ControlBox = false;
            this.Controls.Add(this.pnl_RegisterAction);
            this.Controls.Add(this.gb_Phone);
            this.Controls.Add(this.gb_Mail);
            this.Controls.Add(this.gb_Password2);
            this.Controls.Add(this.gb_Password);
            this.Controls.Add(this.gb_UserName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "RegisterForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "注册新用户";
            this.pnl_RegisterAction.ResumeLayout(false);
            this.pnl_Submit.ResumeLayout(false);
            this.pnl_Cancel.ResumeLayout(false);
            this.gb_Password.ResumeLayout(false);
            this.gb_Password.PerformLayout();
            this.gb_UserName.ResumeLayout(false);
            this.gb_UserName.PerformLayout();
            this.gb_Password2.ResumeLayout(false);
            this.gb_Password2.PerformLayout();
            this.gb_Mail.ResumeLayout(false);
            this.gb_Mail.PerformLayout();
            this.gb_Phone.ResumeLayout(false);
            this.gb_Phone.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gb_UserName;
        private System.Windows.Forms.TextBox txt_UserName;
        private System.Windows.Forms.GroupBox gb_Password;
        private System.Windows.Forms.TextBox txt_Password;
        private System.Windows.Forms.Panel pnl_RegisterAction;
        private System.Windows.Forms.Panel pnl_Submit;
        private System.Windows.Forms.Button btn_Submit;
        private System.Windows.Forms.Panel pnl_Cancel;
        private System.Windows.Forms.Button btn_Cancel;
        private System.Windows.Forms.GroupBox gb_Password2;
        private System.Windows.Forms.TextBox txt_Password2;
        private System.Windows.Forms.GroupBox gb_Mail;
        private System.Windows.Forms.TextBox txt_Mail;
        private System.Windows.Forms.GroupBox gb_Phone;
        private System.Windows.Forms.TextBox txt_Phone;
    }
}
