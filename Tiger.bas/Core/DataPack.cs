using System;
using System.Runtime.InteropServices;

namespace Tiger.bas.Core
{
    /// <summary>
    /// A struct as the bytes of its fixed layout, and back: the payloads of the device protocol.
    /// </summary>
    public static class DataPack
    {
        public static byte[] ToBytes(object structure)
        {
            int size = Marshal.SizeOf(structure);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, buffer, false);
                Marshal.Copy(buffer, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return bytes;
        }

        public static T FromBytes<T>(byte[] bytes, int offset = 0)
        {
            int size = Marshal.SizeOf(typeof(T));
            if (bytes == null || bytes.Length - offset < size)
                throw new ArgumentException("too few bytes for " + typeof(T).Name);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, offset, buffer, size);
                return (T)Marshal.PtrToStructure(buffer, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public static int SizeOf<T>()
        {
            return Marshal.SizeOf(typeof(T));
        }
    }
}
