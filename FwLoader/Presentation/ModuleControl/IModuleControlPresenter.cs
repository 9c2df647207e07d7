/*
 * State of one flashable module row: burn choice, firmware bytes and file name, CPU identity.
 */
namespace FwLoader.Presentation.ModuleControl
{
    public interface IModuleControlPresenter
    {
        bool BurnMc { get; }

        byte[] Mc { get; }

        string FwFileName { get; }

        uint McFwVersion { get; set; }

        uint McProductId { get; set; }

        uint McSerialNum { get; set; }
    }
}
