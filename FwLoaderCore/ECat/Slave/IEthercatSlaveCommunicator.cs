namespace FwLoaderCore.ECat.Slave
{
    /// <summary>
    /// Register reads and writes of one slave, addressed by its position (Adp).
    /// </summary>
    public interface IEthercatSlaveCommunicator
    {
        ushort Adp { get; }

        bool Read(ushort regAddr, out byte res);

        bool Read(ushort regAddr, ushort len, out byte[] res);

        bool Write(ushort regAddr, params byte[] data);
    }
}
