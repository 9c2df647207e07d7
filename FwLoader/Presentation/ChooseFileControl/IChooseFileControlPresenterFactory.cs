/*
 * Creates a file-choosing presenter bound to the given view.
 */
using FwLoader.View;

namespace FwLoader.Presentation.ChooseFileControl
{
    public interface IChooseFileControlPresenterFactory
    {
        IChooseFileControlPresenter Create(IChooseFileControl view);
    }
}
