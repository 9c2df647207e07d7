using System.Collections.Generic;
using FwLoaderCore.PCap;
using FwLoaderCore.Repository;

namespace FwLoaderCore.RalsatoBus
{
    /// <summary>
    /// Scans the bus on Adapter and burns firmware into its modules; a failure throws an exception
    /// whose message says which module and step.
    /// </summary>
    public interface IEcatBusHandler
    {
        ILivePacketDeviceWrapper Adapter { get; set; }

        IEnumerable<IModuleInfo> Scan(IModuleRepository<IModuleRecord> repository);

        void BurnMc(IModuleInfo module, string fileName, byte[] data, BurnProgressDelegate progress);

        void BurnMcSub(IModuleInfo module, byte slot, string fileName, byte[] data, BurnProgressDelegate progress);
    }
}
