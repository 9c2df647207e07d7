/*
 * Row for a module without a microcontroller; it can be marked as a terminator.
 */
namespace FwLoader.View.ModuleControlView
{
    public interface INoMcModuleControl: IModuleControl
    {
        bool IsTerminator { set; }
    }
}
