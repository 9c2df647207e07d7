/*
 * Row data shown for every scanned module: description, product id and serial.
 */
namespace FwLoader.View.ModuleControlView
{
    public interface IModuleControl
    {
        string Description { get; set; }

        string ProductIdStr { get; set; }

        string SerialNumStr { get; set; }
    }
}
