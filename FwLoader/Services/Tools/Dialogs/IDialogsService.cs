/*
 * Shows message boxes and an open-file dialog; the dialog takes the file name by reference, and
 * callers treat true as accepted.
 */
using System.Windows.Forms;

namespace FwLoader.Services.Tools.Dialogs
{
    public interface IDialogsService
    {
        void ShowMsg(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

        void ShowError(string text, string caption);

        void ShowWarning(string text, string caption);

        bool ShowOpenFileDialog(ref string fileName, string filter);
    }
}
