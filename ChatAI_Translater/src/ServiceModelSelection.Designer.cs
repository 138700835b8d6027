namespace ChatAI_Translater
{
    partial class ServiceModelSelection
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
            tableLayoutPanel1 = new TableLayoutPanel();
            gbModel = new GroupBox();
            lvwModel = new ListView();
            chModelName = new ColumnHeader();
            chModelPrice = new ColumnHeader();
            gbService = new GroupBox();
            lvwService = new ListView();
            chServiceName = new ColumnHeader();
            chServiceMark = new ColumnHeader();
            tableLayoutPanel1.SuspendLayout();
            gbModel.SuspendLayout();
            gbService.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(gbModel, 1, 0);
            tableLayoutPanel1.Controls.Add(gbService, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(635, 188);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // gbModel
            // 
            gbModel.Controls.Add(lvwModel);
            gbModel.Dock = DockStyle.Fill;
            gbModel.Location = new Point(320, 3);
            gbModel.Name = "gbModel";
            gbModel.Size = new Size(312, 182);
            gbModel.TabIndex = 1;
            gbModel.TabStop = false;
            gbModel.Text = "模型";
            // 
            // lvwModel
            // 
            lvwModel.Columns.AddRange(new ColumnHeader[] { chModelName, chModelPrice });
            lvwModel.Dock = DockStyle.Fill;
            lvwModel.FullRowSelect = true;
            lvwModel.GridLines = true;
            lvwModel.Location = new Point(3, 19);
            lvwModel.MultiSelect = false;
            lvwModel.Name = "lvwModel";
            lvwModel.ShowItemToolTips = true;
            lvwModel.Size = new Size(306, 160);
            lvwModel.TabIndex = 1;
            lvwModel.UseCompatibleStateImageBehavior = false;
            lvwModel.View = View.Details;
            lvwModel.SelectedIndexChanged += lvwModel_SelectedIndexChanged;
            // 
            // chModelName
            // 
            chModelName.Text = "模型名称";
            chModelName.Width = 150;
            // 
            // chModelPrice
            // 
            chModelPrice.Text = "费率";
            chModelPrice.Width = 150;
            // 
            // gbService
            // 
            gbService.Controls.Add(lvwService);
            gbService.Dock = DockStyle.Fill;
            gbService.Location = new Point(3, 3);
            gbService.Name = "gbService";
            gbService.Size = new Size(311, 182);
            gbService.TabIndex = 0;
            gbService.TabStop = false;
            gbService.Text = "服务";
            // 
            // lvwService
            // 
            lvwService.Columns.AddRange(new ColumnHeader[] { chServiceName, chServiceMark });
            lvwService.Dock = DockStyle.Fill;
            lvwService.FullRowSelect = true;
            lvwService.Location = new Point(3, 19);
            lvwService.MultiSelect = false;
            lvwService.Name = "lvwService";
            lvwService.ShowItemToolTips = true;
            lvwService.Size = new Size(305, 160);
            lvwService.TabIndex = 0;
            lvwService.UseCompatibleStateImageBehavior = false;
            lvwService.View = View.Details;
            lvwService.SelectedIndexChanged += lvwService_SelectedIndexChanged;
            // 
            // chServiceName
            // 
            chServiceName.Text = "服务名称";
            chServiceName.Width = 200;
            // 
            // chServiceMark
            // 
            chServiceMark.Text = "";
            chServiceMark.Width = 100;
            // 
            // ServiceModelSelection
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(635, 188);
            Controls.Add(tableLayoutPanel1);
            Name = "ServiceModelSelection";
            StartPosition = FormStartPosition.CenterParent;
            Text = "服务与模型选择";
            Load += ServiceModelSelection_Load;
            tableLayoutPanel1.ResumeLayout(false);
            gbModel.ResumeLayout(false);
            gbService.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox gbModel;
        private GroupBox gbService;
        private ListView lvwModel;
        private ListView lvwService;
        private ColumnHeader chServiceName;
        private ColumnHeader chServiceMark;
        private ColumnHeader chModelName;
        private ColumnHeader chModelPrice;
    }
}
