using System.Collections.Generic;

namespace FwLoaderCore.PCap
{
    /// <summary>
    /// The network adapters an EtherCAT master can open.
    /// </summary>
    public interface IAdapterService
    {
        IEnumerable<ILivePacketDeviceWrapper> Adapters { get; }
    }
}
