/*
 * A prompt for naming a chat log. The buttons only set DialogResult, which closes a modally shown
 * form, and callers read the public textBox1.
 */
using System;
using System.Windows.Forms;

namespace ChatAI_Translater
{
    public partial class Question : Form
    {
        public Question()
        {
            InitializeComponent();
        }

        private void btn_Accept_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
