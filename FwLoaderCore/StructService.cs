/*
 * Copies packed structs to and from byte arrays through a pinned buffer, so the bytes follow the
 * struct's marshalled layout.
 */
using System.Runtime.InteropServices;

namespace FwLoaderCore
{
    /// <summary>
    /// Converts the packed protocol structures to and from their bytes.
    /// </summary>
    public static class StructService
    {
        public static byte[] StructToBytes<T>(T value) where T : struct
        {
            var buffer = new byte[Marshal.SizeOf<T>()];
            // Pinning stops the garbage collector from moving the buffer while its address is in
            // use. The finally block releases the pin even if marshalling throws.
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return buffer;
        }

        public static T ReadStructFromBytes<T>(byte[] data) where T : struct
        {
            // data must hold at least Marshal.SizeOf<T>() bytes. Reading starts at offset 0, and
            // any bytes past the struct are ignored.
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
