using System.Runtime.InteropServices;

namespace FwLoaderCore.ECat.Slave.Mailbox.VoE.MDP
{
    /// <summary>
    /// MDP header: module, channel and the length of the CoE packet that follows
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MdpHeader
    {
        public ushort Module;
        public ushort Channel;
        public ushort Length;

        public MdpHeader(ushort module, ushort channel, ushort length)
        {
            Module = module;
            Channel = channel;
            Length = length;
        }
    }

    /// <summary>
    /// CoE header over MDP: number and the slot of the sub-module addressed
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CoEMdpHeader
    {
        public byte Number;
        public byte Slot;

        public CoEMdpHeader(byte number, byte slot)
        {
            Number = number;
            Slot = slot;
        }
    }
}
