namespace FwLoaderCore.ECat.Slave.Mailbox
{
    /// <summary>
    /// Mailbox of BufSize bytes: a 6-byte header (length, address, channel/priority,
    /// type/counter) and up to MaxDataLength bytes of data.
    /// </summary>
    public interface IMailbox
    {
        ushort BufSize { get; }

        int MaxDataLength { get; }

        ushort Address { get; set; }

        byte Priority { get; set; }

        byte MbType { get; set; }

        byte MbCnt { get; set; }

        ushort Length { get; }

        byte[] Data { get; }

        void ClearData();

        void AddData(byte[] data);

        byte[] GetBytes();

        bool FillFromBuf(byte[] buf);
    }
}
