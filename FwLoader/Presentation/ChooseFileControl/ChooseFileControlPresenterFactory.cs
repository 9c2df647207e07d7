/*
 * Builds presenters for file-choosing views. Each presenter subscribes to the view's Choosing
 * event, opens a file dialog that starts from the current name and filters to *.bin or all files,
 * and shows an accepted name back in the view. FileName can also be set from code, which updates
 * the view the same way.
 */
using System;
using FwLoader.Services.Tools.Dialogs;
using FwLoader.View;

namespace FwLoader.Presentation.ChooseFileControl
{
    public class ChooseFileControlPresenterFactory: IChooseFileControlPresenterFactory
    {
        private readonly IDialogsService _dlg;

        public ChooseFileControlPresenterFactory(IDialogsService dlg)
        {
            _dlg = dlg ?? throw new ArgumentNullException(nameof(dlg));
        }

        public IChooseFileControlPresenter Create(IChooseFileControl view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            return new ChooseFileControlPresenter(view, _dlg);
        }

        private class ChooseFileControlPresenter: IChooseFileControlPresenter
        {
            private const string FILTER = @"Бинарные файлы|*.bin|Все файлы|*.*";
            
            private readonly IChooseFileControl _view;
            private readonly IDialogsService _dlg;

            /// <summary>
            /// Shared by the dialog and the FileName property, so a name set from code becomes the
            /// dialog's starting name and a name picked in the dialog is what FileName returns.
            /// </summary>
            private string _fileName;
            
            public ChooseFileControlPresenter(IChooseFileControl view, IDialogsService dlg)
            {
                _view = view;
                _view.Choosing += _choose;
                _dlg = dlg;
            }
            
            private void _choose()
            {
                // Passed by ref, so the dialog starts from the current name and whatever it writes
                // back lands in the field directly; the view is refreshed only when the dialog
                // returns true.
                if (_dlg.ShowOpenFileDialog(ref _fileName, FILTER))
                {
                    _view.SetFileName(_fileName);
                }
            }
            
            public string FileName
            {
                get => _fileName;
                set
                {
                    // A null assignment is ignored, keeping both the stored name and what the view
                    // shows.
                    if (value == null)
                    {
                        return;
                    }

                    _fileName = value;
                    _view.SetFileName(_fileName);
                }
            }
        }
    }
}
