namespace ChatAI_Translater
{
    partial class Question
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
            pnl_Label = new Panel();
            label1 = new Label();
            pnl_Text = new Panel();
            textBox1 = new TextBox();
            pnl_Action = new Panel();
            pnl_Accept = new Panel();
            btn_Accept = new Button();
            pnl_Cancel = new Panel();
            btn_Cancel = new Button();
            pnl_Label.SuspendLayout();
            pnl_Text.SuspendLayout();
            pnl_Action.SuspendLayout();
            pnl_Accept.SuspendLayout();
            pnl_Cancel.SuspendLayout();
            SuspendLayout();
            // 
            // pnl_Label
            // 
            pnl_Label.Controls.Add(label1);
            pnl_Label.Dock = DockStyle.Top;
            pnl_Label.Location = new Point(0, 0);
            pnl_Label.Name = "pnl_Label";
            pnl_Label.Padding = new Padding(5);
            pnl_Label.Size = new Size(252, 28);
            pnl_Label.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Location = new Point(5, 5);
            label1.Name = "label1";
            label1.Size = new Size(176, 17);
            label1.TabIndex = 0;
            label1.Text = "请给这轮对话记录提供一个名字";
            label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // pnl_Text
            // 
            pnl_Text.Controls.Add(textBox1);
            pnl_Text.Dock = DockStyle.Fill;
            pnl_Text.Location = new Point(0, 28);
            pnl_Text.Name = "pnl_Text";
            pnl_Text.Padding = new Padding(5);
            pnl_Text.Size = new Size(252, 59);
            pnl_Text.TabIndex = 1;
            // 
            // textBox1
            // 
            textBox1.Dock = DockStyle.Fill;
            textBox1.Location = new Point(5, 5);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.Size = new Size(242, 49);
            textBox1.TabIndex = 0;
            // 
            // pnl_Action
            // 
            pnl_Action.Controls.Add(pnl_Accept);
            pnl_Action.Controls.Add(pnl_Cancel);
            pnl_Action.Dock = DockStyle.Bottom;
            pnl_Action.Location = new Point(0, 87);
            pnl_Action.Name = "pnl_Action";
            pnl_Action.Padding = new Padding(5);
            pnl_Action.Size = new Size(252, 51);
            pnl_Action.TabIndex = 2;
            // 
            // pnl_Accept
            // 
            pnl_Accept.Controls.Add(btn_Accept);
            pnl_Accept.Dock = DockStyle.Right;
            pnl_Accept.Location = new Point(7, 5);
            pnl_Accept.Name = "pnl_Accept";
            pnl_Accept.Padding = new Padding(5);
            pnl_Accept.Size = new Size(120, 41);
            pnl_Accept.TabIndex = 1;
            // 
            // btn_Accept
            // 
            btn_Accept.Dock = DockStyle.Fill;
            btn_Accept.Location = new Point(5, 5);
            btn_Accept.Name = "btn_Accept";
            btn_Accept.Size = new Size(110, 31);
            btn_Accept.TabIndex = 0;
            btn_Accept.Text = "确定(&O)";
            btn_Accept.UseVisualStyleBackColor = true;
            btn_Accept.Click += btn_Accept_Click;
            // 
            // pnl_Cancel
            // 
            pnl_Cancel.Controls.Add(btn_Cancel);
            pnl_Cancel.Dock = DockStyle.Right;
            pnl_Cancel.Location = new Point(127, 5);
            pnl_Cancel.Name = "pnl_Cancel";
            pnl_Cancel.Padding = new Padding(5);
            pnl_Cancel.Size = new Size(120, 41);
            pnl_Cancel.TabIndex = 0;
            // 
            // btn_Cancel
            // 
            btn_Cancel.Dock = DockStyle.Fill;
            btn_Cancel.Location = new Point(5, 5);
            btn_Cancel.Name = "btn_Cancel";
            btn_Cancel.Size = new Size(110, 31);
            btn_Cancel.TabIndex = 1;
            btn_Cancel.Text = "取消(&C)";
            btn_Cancel.UseVisualStyleBackColor = true;
            btn_Cancel.Click += btn_Cancel_Click;
            // 
            // Question
            // 
            AcceptButton = btn_Accept;
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btn_Cancel;
            ClientSize = new Size(252, 138);
            Controls.Add(pnl_Text);
            Controls.Add(pnl_Action);
            Controls.Add(pnl_Label);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "Question";
            StartPosition = FormStartPosition.CenterParent;
            Text = "请提供记录名";
            pnl_Label.ResumeLayout(false);
            pnl_Label.PerformLayout();
            pnl_Text.ResumeLayout(false);
            pnl_Text.PerformLayout();
            pnl_Action.ResumeLayout(false);
            pnl_Accept.ResumeLayout(false);
            pnl_Cancel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private Panel pnl_Label;
        private Panel pnl_Text;
        private Panel pnl_Action;
        private Panel pnl_Accept;
        private Button btn_Accept;
        private Panel pnl_Cancel;
        private Button btn_Cancel;
        public TextBox textBox1;
        public Label label1;
    }
}
