/*
 * Two in-memory doubles for the presenter and repository tests. MemoryFiles is an IFileReader over
 * a dictionary keyed by file name. RecordingDialogs is an IDialogsService that records every
 * message shown and answers the open-file dialog from a preset name.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FwLoader.Services.Tools.Dialogs;
using FwLoader.Services.Tools.FileReader;

namespace FwLoader.Tests
{
    /// <summary>
    /// Files held in memory, by name.
    /// </summary>
    internal class MemoryFiles : Dictionary<string, byte[]>, IFileReader
    {
        /// <summary>
        /// This uses the indexer rather than Dictionary.Add, so adding a name that already exists
        /// replaces its content instead of throwing.
        /// </summary>
        public void Add(string fileName, string text) => this[fileName] = Encoding.UTF8.GetBytes(text);

        /// <summary>
        /// A missing name throws FileNotFoundException rather than the dictionary's
        /// KeyNotFoundException.
        /// </summary>
        public byte[] ReadBytes(string fileName) => IsFileExist(fileName) ? this[fileName] : throw new FileNotFoundException(fileName);

        public string ReadText(string fileName) => Encoding.UTF8.GetString(ReadBytes(fileName));

        /// <summary>
        /// A null name gives false instead of the ArgumentNullException that ContainsKey would
        /// throw.
        /// </summary>
        public bool IsFileExist(string fileName) => fileName != null && ContainsKey(fileName);
    }

    /// <summary>
    /// Records the messages shown; the open-file dialog answers FileToOpen, or is cancelled.
    /// </summary>
    internal class RecordingDialogs : IDialogsService
    {
        public List<string> Messages { get; } = new List<string>();

        public string FileToOpen { get; set; }

        public int OpenDialogs { get; private set; }

        /// <summary>
        /// All three kinds of message land in the same list; captions, buttons and icons are
        /// dropped.
        /// </summary>
        public void ShowMsg(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Messages.Add(text);

        public void ShowError(string text, string caption) => Messages.Add(text);

        public void ShowWarning(string text, string caption) => Messages.Add(text);

        /// <summary>
        /// Every call is counted, including the cancelled ones.
        /// </summary>
        public bool ShowOpenFileDialog(ref string fileName, string filter)
        {
            OpenDialogs++;
            // With no preset answer the dialog counts as cancelled and fileName is left unchanged.
            if (FileToOpen == null)
                return false;
            fileName = FileToOpen;
            return true;
        }
    }
}
