/*
 * A dialog that lists the given strings in a drop-down list. Clicking the button sets DialogResult
 * to OK, and the caller then reads the chosen string through Selection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using static LANVONEX.工;

namespace ChatAI_Translater
{
    public partial class ModelForms : Form
    {
        public ModelForms(string[] options)
        {
            InitializeComponent();
            _options = options;
            cbx_Models.Items.AddRange(_options);
        }
        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public string Selection => (string)cbx_Models.SelectedItem;
        private readonly string[] _options = null;
        private void cbx_Models_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void ModelForms_Load(object sender, EventArgs e)
        {
            // Preselects "gpt-3.5-turbo" only when some offered item contains that text.
            if (cbx_Models.Items.Cast<string>().Any(item => item.Contains("gpt-3.5-turbo")))
            {
                cbx_Models.SelectedItem = "gpt-3.5-turbo";

            }
        }

        private void btn_Select_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
