/*
 * Shows a modal window with a marquee progress bar while an async task runs. Run stores the task
 * and the form in static fields, hooks DoAction to Load and blocks in ShowDialog; DoAction awaits
 * the task, then closes the form in a finally block, so the window closes even when the task
 * throws.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FunnelAnimation
{
    public class FunnelHelper
    {
        /// <summary>
        /// A nested call replaces both static fields, so DoAction keeps the form it was started for.
        /// </summary>
        private static Form? currentForm { get; set; } = null;
        private static Func<Task>? action { get; set; } = null;
        private static async void DoAction(object sender, EventArgs e)
        {
            var form = currentForm;
            try
            {
                if (action != null)
                    await action();
            }
            finally
            {
                if (form != null)
                    form.Close();
            }
        }
        public static void Run(Func<Task> action, string title = "正在处理中，请稍侯……")
        {
            // The form is disposed once ShowDialog returns, which happens after DoAction closes
            // it.
            using (FunnelForm form = new FunnelForm())
            {
                // Both fields must be set before ShowDialog, because Load fires inside that call.
                FunnelHelper.action = action;
                form.Load += DoAction;
                form.Text = title;
                currentForm = form;
                form.ShowDialog();
            }
        }
    }
    public class FunnelForm : Form
    {
        private ProgressBar progressBar1;

        public FunnelForm()
        {
            // 初始化組件
            progressBar1 = new ProgressBar();

            // 暫停布局，避免渲染錯誤
            this.SuspendLayout();

            // 設置窗體屬性
            this.ClientSize = new System.Drawing.Size(300, 50);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Padding = new Padding(8);

            // 設置進度條屬性
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.MarqueeAnimationSpeed = 50; // 跑馬燈動畫速度（值越大，速度越慢）
            // Fill together with the form's 8-pixel padding leaves a margin around the bar.
            progressBar1.Dock = DockStyle.Fill; // 填充窗體
            this.Controls.Add(progressBar1);

            // 恢復布局
            this.ResumeLayout(false);
        }
    }
}
