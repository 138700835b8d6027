namespace ChatAI_Translater
{
    partial class ModelForms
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
            cbx_Models = new ComboBox();
            gb_Models = new GroupBox();
            pnl_Select = new Panel();
            btn_Select = new Button();
            gb_Models.SuspendLayout();
            pnl_Select.SuspendLayout();
            SuspendLayout();
            // 
            // cbx_Models
            // 
            cbx_Models.Dock = DockStyle.Fill;
            cbx_Models.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx_Models.FormattingEnabled = true;
            cbx_Models.Location = new Point(5, 21);
            cbx_Models.Name = "cbx_Models";
            cbx_Models.Size = new Size(285, 25);
            cbx_Models.TabIndex = 0;
            cbx_Models.SelectedIndexChanged += cbx_Models_SelectedIndexChanged;
            // 
            // gb_Models
            // 
            gb_Models.Controls.Add(cbx_Models);
            gb_Models.Dock = DockStyle.Top;
            gb_Models.Location = new Point(0, 0);
            gb_Models.Name = "gb_Models";
            gb_Models.Padding = new Padding(5);
            gb_Models.Size = new Size(295, 55);
            gb_Models.TabIndex = 1;
            gb_Models.TabStop = false;
            gb_Models.Text = "可用模型列表";
            // 
            // pnl_Select
            // 
            pnl_Select.Controls.Add(btn_Select);
            pnl_Select.Dock = DockStyle.Bottom;
            pnl_Select.Location = new Point(0, 60);
            pnl_Select.Name = "pnl_Select";
            pnl_Select.Padding = new Padding(5);
            pnl_Select.Size = new Size(295, 45);
            pnl_Select.TabIndex = 2;
            // 
            // btn_Select
            // 
            btn_Select.Dock = DockStyle.Fill;
            btn_Select.Location = new Point(5, 5);
            btn_Select.Name = "btn_Select";
            btn_Select.Size = new Size(285, 35);
            btn_Select.TabIndex = 0;
            btn_Select.Text = "选择";
            btn_Select.UseVisualStyleBackColor = true;
            btn_Select.Click += btn_Select_Click;
            // 
            // ModelForms
            // 
            AcceptButton = btn_Select;
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(295, 105);
            Controls.Add(pnl_Select);
            Controls.Add(gb_Models);
            Name = "ModelForms";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "选择模型";
            Load += ModelForms_Load;
            gb_Models.ResumeLayout(false);
            pnl_Select.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private ComboBox cbx_Models;
        private GroupBox gb_Models;
        private Panel pnl_Select;
        private Button btn_Select;
    }
}
