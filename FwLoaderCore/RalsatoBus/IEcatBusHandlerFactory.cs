using FwLoaderCore.PCap;

namespace FwLoaderCore.RalsatoBus
{
    /// <summary>
    /// Creates the bus handler working on an adapter.
    /// </summary>
    public interface IEcatBusHandlerFactory
    {
        IEcatBusHandler Create(ILivePacketDeviceWrapper adapter);
    }
}
