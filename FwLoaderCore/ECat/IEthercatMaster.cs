using System;

namespace FwLoaderCore.ECat
{
    /// <summary>
    /// EtherCAT master on one adapter: builds datagrams and sends them, waiting for the reply.
    /// </summary>
    public interface IEthercatMaster : IDisposable
    {
        void Open();

        void Close();

        bool SendPacket(IEcatDatagram datagram);

        IEcatDatagram Aprd(ushort adp, ushort ado);

        IEcatDatagram Aprd(ushort adp, ushort ado, ushort length);

        IEcatDatagram Apwr(ushort adp, ushort ado, byte[] data);

        IEcatDatagram Bwr(ushort ado, params byte[] data);
    }
}
