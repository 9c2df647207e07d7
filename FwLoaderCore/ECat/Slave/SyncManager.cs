using System.Runtime.InteropServices;

namespace FwLoaderCore.ECat.Slave
{
    /// <summary>
    /// Sync manager entry as it lies in the ESC registers from 0x0800, 8 bytes each.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SyncManager
    {
        public ushort Start;
        public ushort Length;
        public byte Control;
        public byte Status;
        public byte Activate;
        public byte PdiControl;

        public SyncManager(ushort start, ushort length, byte control, byte status, byte activate)
        {
            Start = start;
            Length = length;
            Control = control;
            Status = status;
            Activate = activate;
            PdiControl = 0;
        }
    }
}
