/*
 * Exposes the file name chosen by the user or set from code.
 */
namespace FwLoader.Presentation.ChooseFileControl
{
    public interface IChooseFileControlPresenter
    {
        string FileName { get; set; }
    }
}
