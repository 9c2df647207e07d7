using System;

namespace FwLoaderCore.ECat.Slave.Mailbox
{
    /// <inheritdoc />
    public class Mailbox : IMailbox
    {
        private const int HEADER_SIZE = 6;

        private readonly byte[] _data;

        public Mailbox(ushort size)
        {
            BufSize = size;
            _data = new byte[MaxDataLength];
        }

        public ushort BufSize { get; }

        public int MaxDataLength => BufSize - HEADER_SIZE;

        public ushort Address { get; set; }

        /// <summary>
        /// Priority, bits 6-7 of the channel byte
        /// </summary>
        public byte Priority { get; set; }

        /// <summary>
        /// Mailbox type, bits 0-3 of the type byte
        /// </summary>
        public byte MbType { get; set; }

        /// <summary>
        /// Counter, bits 4-6 of the type byte
        /// </summary>
        public byte MbCnt { get; set; }

        public ushort Length { get; private set; }

        /// <summary>
        /// The data part; its first Length bytes are used.
        /// </summary>
        public byte[] Data => _data;

        public void ClearData()
        {
            Array.Clear(_data, 0, _data.Length);
            Length = 0;
        }

        public void AddData(byte[] data)
        {
            Array.Copy(data, 0, _data, Length, data.Length);
            Length += (ushort) data.Length;
        }

        /// <summary>
        /// The whole buffer of BufSize bytes, as the sync manager takes it.
        /// </summary>
        public byte[] GetBytes()
        {
            var buf = new byte[BufSize];
            BitConverter.GetBytes(Length).CopyTo(buf, 0);
            BitConverter.GetBytes(Address).CopyTo(buf, 2);
            buf[4] = (byte) ((Priority & 0x03) << 6);
            buf[5] = (byte) ((MbType & 0x0F) | ((MbCnt & 0x07) << 4));
            Array.Copy(_data, 0, buf, HEADER_SIZE, Length);
            return buf;
        }

        /// <summary>
        /// Takes a received buffer; false when it is shorter than the header or its length field
        /// does not fit.
        /// </summary>
        public bool FillFromBuf(byte[] buf)
        {
            if (buf == null || buf.Length < HEADER_SIZE)
                return false;

            var length = BitConverter.ToUInt16(buf, 0);
            if (length > MaxDataLength || HEADER_SIZE + length > buf.Length)
                return false;

            ClearData();
            Address = BitConverter.ToUInt16(buf, 2);
            Priority = (byte) (buf[4] >> 6);
            MbType = (byte) (buf[5] & 0x0F);
            MbCnt = (byte) ((buf[5] >> 4) & 0x07);
            Array.Copy(buf, HEADER_SIZE, _data, 0, length);
            Length = length;
            return true;
        }
    }
}
