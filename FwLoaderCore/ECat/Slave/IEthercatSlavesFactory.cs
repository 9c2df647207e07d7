namespace FwLoaderCore.ECat.Slave
{
    /// <summary>
    /// Creates the slave at position num of the master's bus.
    /// </summary>
    public interface IEthercatSlavesFactory
    {
        IEthercatSlave Create(IEthercatMaster master, ushort num);
    }
}
