/*
 * Packed layouts of the FoE headers that follow the mailbox header, turned to and from bytes by
 * StructService. Pack = 1 keeps the fields back to back, so FoEHeader takes 2 bytes and each of
 * the other headers takes 4. As the simulator reads them, opcode 2 opens a write with the
 * password, 3 carries a numbered data part, 4 acknowledges a number and 5 reports an error code.
 */
using System.Runtime.InteropServices;

namespace FwLoaderCore.ECat.Slave.Mailbox.FoE
{
    /// <summary>
    /// FoE header: opcode
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FoEHeader
    {
        public byte OpCode;
        /// <summary>
        /// The constructor sets this to 0. The simulator skips this byte and reads the password or
        /// packet number from offset 2.
        /// </summary>
        public byte Reserved;

        public FoEHeader(byte opCode)
        {
            OpCode = opCode;
            Reserved = 0;
        }
    }

    /// <summary>
    /// Write request: password, then the file name
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FoEWriteReqHeader
    {
        public uint Password;

        public FoEWriteReqHeader(uint password)
        {
            Password = password;
        }
    }

    /// <summary>
    /// Data request: packet number, then the data
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FoEDataReqHeader
    {
        public uint PacketNum;

        public FoEDataReqHeader(int packetNum)
        {
            PacketNum = (uint) packetNum;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FoEAckReqHeader
    {
        public uint PacketNum;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FoEErrReqHeader
    {
        public uint ErrorCode;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FoEBusyReqHeader
    {
        public ushort Done;
        public ushort Entire;
    }
}
