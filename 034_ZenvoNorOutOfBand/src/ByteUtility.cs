/*
 * Converts between structures and raw byte arrays by staging the data in a temporary unmanaged
 * buffer sized with Marshal.SizeOf. Each method allocates that buffer, copies the data in one
 * direction, then marshals or copies it back out. The buffer is freed in a finally block, so it is
 * released even when marshalling throws. The generic overloads size the buffer from the type
 * parameter. The object overload sizes it from the runtime instance and writes the new boxed value
 * back through its ref argument.
 */
using System;

using System.Runtime.InteropServices;
namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// バイト配列と構造体の相互変換を行うクラス
    /// </summary>
    class ByteUtility
    {
        /// <summary>
        /// 構造体からバイト配列に変換する
        /// </summary>
        /// <typeparam name="T">変換前の構造体の型</typeparam>
        /// <param name="obj">変換前の構造体</param>
        /// <returns>変換後のバイト列</returns>
        public static byte[] StructureToByteArray<T>(T obj)
        {
            int size = Marshal.SizeOf(typeof(T));
            byte[] readByteArray = new byte[size];
            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.AllocHGlobal(size);
                // Passing false means the newly allocated and uninitialized block is not treated
                // as an old structure to release before it is overwritten.
                Marshal.StructureToPtr(obj, ptr, false);
                Marshal.Copy(ptr, readByteArray, 0, size);
            }
            finally
            {
                // ptr stays IntPtr.Zero if AllocHGlobal itself throws, so nothing is freed in that
                // case.
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }

            return readByteArray;
        }

        /// <summary>
        /// バイト配列から構造体に変換する
        /// </summary>
        /// <param name="array">変換前のバイト列</param>
        /// <param name="obj">変換後の構造体</param>
        public static void ByteArrayToStructure(byte[] array, ref object obj)
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                //byteに格納
                int size = Marshal.SizeOf(obj);
                ptr = Marshal.AllocHGlobal(size);
                // Exactly size bytes are copied from the start of array, so a shorter array throws
                // and any extra trailing bytes are ignored.
                Marshal.Copy(array, 0, ptr, size);

                //objの型に変換
                obj = Marshal.PtrToStructure(ptr, obj.GetType());
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }

        /// <summary>
        /// バイト配列から構造体に変換する
        /// </summary>
        /// <typeparam name="T">変換後の構造体</typeparam>
        /// <param name="array">バイト列</param>
        /// <returns></returns>
        public static T ByteArrayToStructure<T>(byte[] array)
        {
            int size = Marshal.SizeOf(typeof(T));
            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.AllocHGlobal(size);
                Marshal.Copy(array, 0, ptr, size);
                // Returning from inside try still runs the finally block, so the buffer is freed
                // after PtrToStructure has finished reading it.
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }
    }
}
