/*
 * Wraps MessageBox.Show in four static helpers that each show a single OK button with a fixed
 * icon: error, warning, information, or error for exception details. The one-argument overloads
 * forward to the two-argument ones with a default Japanese title, and callers get the DialogResult
 * back.
 */
namespace PluginBase {
    using System.Windows.Forms;

    public static class ErrorMessageBox {
        public static DialogResult Show(string str) {
            // Calls the two-argument overload by its full name, so both paths end in one
            // MessageBox call.
            return PluginBase.ErrorMessageBox.Show(str, "エラー");
        }

        public static DialogResult Show(string str, string title) {
            return MessageBox.Show(str, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

    }

    public static class WarningMessageBox {
        public static DialogResult Show(string str) {
            return PluginBase.WarningMessageBox.Show(str, "警告");
        }

        public static DialogResult Show(string str, string title) {
            return MessageBox.Show(str, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    public static class NoticeMessageBox {
        public static DialogResult Show(string str) {
            return PluginBase.NoticeMessageBox.Show(str, "通知");
        }

        public static DialogResult Show(string str, string title) {
            return MessageBox.Show(str, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    public static class ExceptionInfoMessageBox {

        public static DialogResult Show(string ExMessage, string StackTrace) {
            return PluginBase.ExceptionInfoMessageBox.Show(ExMessage, StackTrace, "例外情報");
        }


        public static DialogResult Show(string ExMessage, string StackTrace, string title) {
            // Message and stack trace are separated by a blank line (two CRLF pairs) in one text
            // body.
            return MessageBox.Show(ExMessage + "\r\n\r\n" + StackTrace, title, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }
    }



}
