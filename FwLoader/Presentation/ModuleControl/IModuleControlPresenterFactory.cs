/*
 * Builds presenters for module and submodule rows, each bound to a default firmware file path.
 */
using FwLoader.View.ModuleControlView;

namespace FwLoader.Presentation.ModuleControl
{
    public interface IModuleControlPresenterFactory
    {
        IModuleControlPresenter CreateModule(IMcModuleControl view, string fwFilePath);

        ISubModuleControlPresenter CreateSubModule(ISubModuleControl view, string fwFilePath);
    }
}
