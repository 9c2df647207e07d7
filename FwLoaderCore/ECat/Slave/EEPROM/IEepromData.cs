namespace FwLoaderCore.ECat.Slave.EEPROM
{
    /// <summary>
    /// The EEPROM's first 16 words; RawData holds them in the order ReadEeprom parses.
    /// </summary>
    public interface IEepromData
    {
        byte[] PdiMode { get; }

        uint VendorId { get; }

        uint ProductId { get; }

        uint Revision { get; }

        uint SerialNum { get; }

        byte[] RawData { get; }
    }
}
