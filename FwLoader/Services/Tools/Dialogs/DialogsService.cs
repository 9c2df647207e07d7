/*
 * Thin wrapper over WinForms message boxes and the open-file dialog. The error and warning helpers
 * fix the OK button and the icon and delegate to ShowMsg.
 */
using System.Windows.Forms;

namespace FwLoader.Services.Tools.Dialogs
{
    public class DialogsService : IDialogsService
    {
        #region Public Methods
        
        public void ShowMsg(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            MessageBox.Show(text, caption, buttons, icon);
        }
        
        public void ShowError(string text, string caption)
        {
            ShowMsg(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowWarning(string text, string caption)
        {
            ShowMsg(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// fileName is both the suggestion and the result. A non-empty value preselects that file,
        /// and the value is overwritten only when the user confirms with OK. On cancel it stays
        /// unchanged and false is returned.
        /// </summary>
        public bool ShowOpenFileDialog(ref string fileName, string filter)
        {
            // The using block disposes the dialog on both return paths.
            using (var ofd = new OpenFileDialog())
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    ofd.FileName = fileName;
                }

                ofd.Filter = filter;
                
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    fileName = ofd.FileName;
                    return true;
                }

                return false;
            }
        }

        #endregion
    }
}
