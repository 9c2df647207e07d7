/*
 * Creates rows for modules without a microcontroller, with one, and for submodules, from
 * preformatted strings.
 */
namespace FwLoader.View.ModuleControlView
{
    public interface IModuleControlFactory
    {
        INoMcModuleControl CreateNoMc(string description, string prodId, string serialNum, bool isTerminator);

        IMcModuleControl CreateWithMc(string description, string prodId, string serialNum); 

        ISubModuleControl CreateWithMcSub(string description, string prodId, string serialNum); 
    }
}
