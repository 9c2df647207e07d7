using System;
using System.Linq;

namespace FwLoaderCore.ECat.Slave.EEPROM
{
    /// <inheritdoc />
    public class EepromData : IEepromData
    {
        private const int PDI_MODE_SIZE = 16;

        public EepromData(byte[] pdiMode, uint vendorId, uint productId, uint revision, uint serialNum)
        {
            PdiMode = pdiMode ?? throw new ArgumentNullException(nameof(pdiMode));
            VendorId = vendorId;
            ProductId = productId;
            Revision = revision;
            SerialNum = serialNum;
        }

        public byte[] PdiMode { get; }

        public uint VendorId { get; }

        public uint ProductId { get; }

        public uint Revision { get; }

        public uint SerialNum { get; }

        /// <summary>
        /// PDI mode padded or cut to 16 bytes, then vendor, product, revision and serial number as
        /// little-endian 32-bit values: 32 bytes.
        /// </summary>
        public byte[] RawData => PdiMode.Concat(new byte[PDI_MODE_SIZE]).Take(PDI_MODE_SIZE)
            .Concat(new[] { VendorId, ProductId, Revision, SerialNum }.SelectMany(BitConverter.GetBytes))
            .ToArray();
    }
}
