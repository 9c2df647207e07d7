namespace FwLoaderCore.ECat.Slave.EEPROM
{
    /// <summary>
    /// Creates the EEPROM access of the slave behind a communicator.
    /// </summary>
    public interface IEepromInterfacesFactory
    {
        IEepromInterface Create(IEthercatSlaveCommunicator communicator);
    }
}
