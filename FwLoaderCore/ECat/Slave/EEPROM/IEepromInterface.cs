namespace FwLoaderCore.ECat.Slave.EEPROM
{
    /// <summary>
    /// Word access to a slave's EEPROM through the ESC; throws when the bus fails or the EEPROM
    /// stays busy.
    /// </summary>
    public interface IEepromInterface
    {
        ushort Read(uint word);

        void Write(uint word, ushort value);

        void Reload();
    }
}
