using System;
using PcapDotNet.Core;
using PcapDotNet.Packets;

namespace FwLoaderCore.PCap
{
    /// <summary>
    /// An open adapter: sends frames and receives captured ones.
    /// </summary>
    public interface IPacketCommunicatorWrapper : IDisposable
    {
        void Send(Packet pkt);

        PacketCommunicatorReceiveResult ReceivePacket(out Packet packet);
    }
}
