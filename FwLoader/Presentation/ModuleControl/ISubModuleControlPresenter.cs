/*
 * Module presenter for a submodule, adding the slot used when burning it.
 */
namespace FwLoader.Presentation.ModuleControl
{
    public interface ISubModuleControlPresenter: IModuleControlPresenter
    {
        byte Slot { get; set; }
    }
}
