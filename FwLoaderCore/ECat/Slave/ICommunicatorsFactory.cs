namespace FwLoaderCore.ECat.Slave
{
    /// <summary>
    /// Creates the register access to the slave at position num.
    /// </summary>
    public interface ICommunicatorsFactory
    {
        IEthercatSlaveCommunicator Create(IEthercatMaster master, ushort num);
    }
}
