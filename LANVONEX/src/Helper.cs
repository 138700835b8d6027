/*
 * Wraps MessageBox.Show so callers can show a modal box with a given text and caption.
 */
namespace LANVONEX
{
    using System.Windows.Forms;

    public static class Helper
    {
        /// <summary>
        /// 显示消息框
        /// </summary>
        public static void ShowMessage(string Message, string Title)
        {
            MessageBox.Show(Message, Title);
        }
    }
}
