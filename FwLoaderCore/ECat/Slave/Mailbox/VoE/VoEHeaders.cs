using System.Runtime.InteropServices;

namespace FwLoaderCore.ECat.Slave.Mailbox.VoE
{
    /// <summary>
    /// VoE header: vendor protocol type
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VoEHeader
    {
        public ushort Type;

        public VoEHeader(ushort type)
        {
            Type = type;
        }
    }

    /// <summary>
    /// VoE frame header: frame type, flags and the length of what follows
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VoEFrameHeader
    {
        public byte Type;
        public byte Flags;
        public ushort Length;

        public VoEFrameHeader(byte type, byte flags, ushort length)
        {
            Type = type;
            Flags = flags;
            Length = length;
        }
    }
}
