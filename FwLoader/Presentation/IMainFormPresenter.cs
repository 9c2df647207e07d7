/*
 * Contract for a presenter that starts the main form through Run.
 */
namespace FwLoader.Presentation
{
    public interface IMainFormPresenter
    {
        void Run();
    }
}
