/*
 * Submodule row: a microcontroller module row with a slot label.
 */
namespace FwLoader.View.ModuleControlView
{
    public interface ISubModuleControl: IMcModuleControl
    {
        string Slot { get; set; }
    }
}
