/*
 * Lists local pcap devices and wraps each one. The query is lazy, so every enumeration of Adapters
 * rescans the machine and creates new wrappers.
 */
using System.Linq;
using System.Collections.Generic;
using PcapDotNet.Core;

namespace FwLoaderCore.PCap
{
    /// <inheritdoc />
    public class AdapterService : IAdapterService
    {
        #region Construct

        public AdapterService()
        {

        }

        #endregion // Construct

        /// <inheritdoc />
        public IEnumerable<ILivePacketDeviceWrapper> Adapters => LivePacketDevice.AllLocalMachine.Select(x => new LivePacketDeviceWrapper(x));
    }
}
