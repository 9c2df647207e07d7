using System.Runtime.InteropServices;

namespace FwLoaderCore.ECat.Slave.Mailbox
{
    /// <summary>
    /// CoE header: number and service (0x20 SDO request, 0x30 SDO response)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CoEHeader
    {
        public byte Number;
        public byte Service;

        public CoEHeader(byte number, byte service)
        {
            Number = number;
            Service = service;
        }
    }

    /// <summary>
    /// SDO header: command, object index and subindex, value
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SdoHeader
    {
        public byte Command;
        public ushort Index;
        public byte SubIndex;
        public uint Value;

        public SdoHeader(byte command, ushort index, byte subIndex, uint value)
        {
            Command = command;
            Index = index;
            SubIndex = subIndex;
            Value = value;
        }
    }
}
