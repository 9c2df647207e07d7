namespace FwLoaderCore.ECat
{
    /// <summary>
    /// One EtherCAT datagram: UpdateData fills Data and WKC from the reply frame.
    /// </summary>
    public interface IEcatDatagram
    {
        byte[] Data { get; }

        ushort WKC { get; }

        byte[] BuildPacket();

        bool UpdateData(byte[] rawData);
    }
}
