/*
 * Shows the program's modal message boxes, each with a fixed set of caption, buttons and icon, so
 * that every dialog of one kind looks the same. Each caption goes through T._, so it follows the
 * current translation. The question and confirm variants return the button the user pressed. The
 * others return nothing.
 */
using System.Windows.Forms;

namespace LanroVel.Utils
{
    /// <summary>
    /// The program's message boxes.
    /// </summary>
    public static class Message
    {
        public static void ShowInfo(string text)
        {
            MessageBox.Show(text, T._("提示"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowError(string text)
        {
            MessageBox.Show(text, T._("错误"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string text)
        {
            MessageBox.Show(text, T._("警告"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Has the same caption and icon as ShowWarning, but offers Yes/No. Callers compare the
        /// result with DialogResult.Yes.
        /// </summary>
        public static DialogResult ShowWarningQuestion(string text)
        {
            return MessageBox.Show(text, T._("警告"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowQuestion(string text)
        {
            return MessageBox.Show(text, T._("提示"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult ShowConfirm(string text)
        {
            return MessageBox.Show(text, T._("确认"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }
    }
}
