/*
 * Finds the firmware repository on the first read of Repo and caches it. Candidate file names come
 * from the text file "repos", one per line, tried in order until the factory builds a repository.
 * A missing candidate is passed over silently, other load errors are shown, and when a later
 * candidate succeeds the user is told which file is in use. If none works the user is asked to
 * pick an XML file; cancelling or a failed load leaves Repo null, so the search runs again on the
 * next read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FwLoader.Services.FirmwareRepository;
using FwLoader.Services.Tools.Dialogs;
using FwLoader.Services.Tools.FileReader;

namespace FwLoader.Services.FirmwareRepoFinder
{
    public class FirmwareRepoFinder: IFirmwareRepoFinder
    {
        private const string FILE_NAME = "repos";
        private const string FILE_REPO_FILTER = @"Файлы репозитория прошивок|*.xml";
        private readonly IFileReader _reader;
        private readonly IFirmwareRepoFactory _factory;
        private readonly IDialogsService _dlg;
        private IFirmwareRepository _repo;

        public FirmwareRepoFinder(IFileReader reader, IFirmwareRepoFactory repoFactory, IDialogsService dlg)
        {
            _reader = reader ?? throw new ArgumentNullException(nameof(reader));
            _factory = repoFactory ?? throw new ArgumentNullException(nameof(repoFactory));
            _dlg = dlg ?? throw new ArgumentNullException(nameof(dlg));
        }

        public IFirmwareRepository Repo
        {
            get
            {
                if (_repo == null)
                {
                    string filesStr;
                    try
                    {
                        filesStr = _reader.ReadText(FILE_NAME);
                    }
                    catch (Exception)
                    {
                        // ignored: with no list the user is asked for a file below
                        filesStr = string.Empty;
                    }

                    // Split on LF; trimming and the regex strip any CR from CRLF endings, e.g.
                    // "a.xml\r" → "a.xml".
                    var fNames = filesStr.Split('\n')
                        .Select(s => Regex.Replace(s.Trim(), @"[\r\n]*", string.Empty));

                    // Turns false after any failed candidate, so the notice appears only when the
                    // file used is not the first listed.
                    var bFirst = true;
                    foreach (var fName in fNames)
                    {
                        try
                        {
                            _repo = _factory.Create(fName);
                            if (!bFirst)
                            {
                                _dlg.ShowMsg(@"Используется файл репозитория " + fName + @".", @"",
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                            break;
                        }
                        catch (FileNotFoundException)
                        {
                            bFirst = false;
                        }
                        catch (Exception e)
                        {
                            bFirst = false;
                            _dlg.ShowError(@"Файл репозитория " + fName + @" содержит следующие ошибки:"
                                + "\n" + e.Message, @"Ошибка");
                        }
                    }

                    if (_repo == null)
                    {
                        _dlg.ShowMsg(@"Выберите файл репозитория прошивок", @"Репозиторий прошивок не найден", 
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        var flName = "";
                        // A cancelled dialog leaves _repo null, which is what the getter returns.
                        if (_dlg.ShowOpenFileDialog(ref flName, FILE_REPO_FILTER))
                        {
                            try
                            {
                                _repo = _factory.Create(flName);
                            }
                            catch (Exception e)
                            {
                                _dlg.ShowError(@"Файл репозитория " + flName + @" содержит следующие ошибки:"
                                    + "\n" + e.Message, @"Ошибка");
                                // _repo stays null here, so the next read searches again.
                                return null;
                            }
                        }
                    }
                }

                return _repo;
            }
        }
    }
}
