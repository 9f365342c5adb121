/*
 * Reads fixed-layout binary index files made of a header struct followed by a run of item structs.
 * Load opens the file through Win32 CreateFile and GetFileSizeEx and works out how many whole
 * items fit after the header. It reads each struct with Read, which copies raw bytes into a pinned
 * buffer and marshals them to T. GetBitField and GetFrameRate decode the packed fields that the
 * header and item structs expose.
 */
#pragma warning disable 1591, 618

using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Modules2.Replay.WPF
{
    public static class IndexLoader
    {
        /// <summary>
        /// Win32 access-right bits passed straight to CreateFile; these are distinct from
        /// System.IO.FileAccess.
        /// </summary>
        [Flags]
        public enum FileAccess : uint
        {
            GenericRead = 0x80000000U,
            GenericWrite = 0x40000000U,
            GenericExecute = 0x20000000U,
            GenericAll = 0x10000000U,
        }

        /// <summary>
        /// Win32 share-mode bits. Read lets other processes read the file while it is open here.
        /// </summary>
        [Flags]
        public enum FileShare : uint
        {
            None = 0,
            Read = 1,
            Write = 2,
            Delete = 4,
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern SafeFileHandle CreateFile
        (
            string lpFileName,
            FileAccess dwDesiredAccess,
            FileShare dwShareMode,
            IntPtr SecurityAttributes,
            FileMode dwCreationDisposition,
            UInt32 dwFlagsAndAttributes,
            IntPtr hTemplateFile
        );

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetFileSizeEx(SafeFileHandle hFile, out long lpFileSize);

        /// <summary>
        /// Shifts the field right by offset and then masks off length bits. Example: 0x0140 with
        /// offset 6 and length 4 gives 320 &gt;&gt; 6 = 5.
        /// </summary>
        public static UInt16 GetBitField(UInt16 field, int offset, int length)
        {
            return (UInt16)((field >> offset) & ((1 << length) - 1));
        }

        /// <summary>
        /// Same extraction for 64-bit fields. The mask clears any sign bits that an arithmetic
        /// shift of a negative value copies in above length.
        /// </summary>
        public static Int64 GetBitField(Int64 field, int offset, int length)
        {
            return (field >> offset) & ((1L << length) - 1L);
        }

        /// <summary>
        /// The table index is the frame-rate code from the header; a code above 8 throws
        /// IndexOutOfRangeException. The 29.97 and 59.94 rates are drop frame.
        /// </summary>
        public static double GetFrameRate(FrameRateValueType frv, out bool isDropFrame)
        {
            // Rows are ordered by code. Example: row 5 gives 30.0 without drop frame.
            var mappings = new[]
            {
                new { FrameRate = 0.0, IsDropFrame = false, },
                new { FrameRate = 23.976023976023978, IsDropFrame = false, },
                new { FrameRate = 24.0, IsDropFrame = false, },
                new { FrameRate = 25.0, IsDropFrame = false, },
                new { FrameRate = 29.970029970029973, IsDropFrame = true, },
                new { FrameRate = 30.0, IsDropFrame = false, },
                new { FrameRate = 50.0, IsDropFrame = false, },
                new { FrameRate = 59.940059940059946, IsDropFrame = true, },
                new { FrameRate = 60.0, IsDropFrame = false, },
            };

            isDropFrame = mappings[(uint)frv].IsDropFrame;
            return mappings[(uint)frv].FrameRate;
        }

        public static bool Read<T>(BinaryReader stream, out T val) where T : struct
        {
            GCHandle buffer = new GCHandle();

            try
            {
                // Marshal.SizeOf gives the unmanaged size. For the explicit layouts here, that is
                // the byte length of one record on disk.
                Int32 size = Marshal.SizeOf(typeof(T));
                Byte[] ptr = stream.ReadBytes(size);
                // A short read at the end of the stream fails and returns a default value. The
                // stream position still moves past the bytes that were read.
                if (ptr.Length != size)
                {
                    val = default(T);
                    return false;
                }

                // Pinning keeps the array from moving while PtrToStructure copies from its
                // address. The handle is freed in finally whether or not marshalling throws.
                buffer = GCHandle.Alloc(ptr, GCHandleType.Pinned);
                val = (T)Marshal.PtrToStructure(buffer.AddrOfPinnedObject(), typeof(T));
            }
            catch
            {
                val = default(T);
                return false;
            }
            finally
            {
                if (buffer.IsAllocated)
                    buffer.Free();
            }

            return true;
        }

        public static bool Load<T, U>(string path, ref T header, List<U> items, int numItemsToLoad) where T : struct where U : struct
        {
            var isMpgItem = typeof(U) == typeof(MpgItem);

            // Opened read-only with read sharing. Only a failed open makes Load return false.
            SafeFileHandle hFile = CreateFile(path, FileAccess.GenericRead, FileShare.Read, IntPtr.Zero, FileMode.Open, 0, IntPtr.Zero);
            if (hFile == null || hFile.IsInvalid)
                return false;

            long fileSize;
            // A file no larger than the header is skipped: header is left untouched, items stay
            // empty, and Load still returns true. A failed header read sets header to its default
            // and also returns true.
            if (GetFileSizeEx(hFile, out fileSize) && fileSize > Marshal.SizeOf(typeof(T)))
            {
                using (BinaryReader fs = new BinaryReader(new FileStream(hFile, System.IO.FileAccess.Read)))
                {
                    // load file header
                    if (Read<T>(fs, out header))
                    {
                        // A null list means only the header was wanted.
                        if (items == null)
                            return true;

                        // load index items
                        int numLoadableItems = Math.Min((int)(fileSize - Marshal.SizeOf(typeof(T))) / Marshal.SizeOf(typeof(U)), numItemsToLoad);

                        items.Capacity = numLoadableItems;
                        for (int i = 0; i < numLoadableItems; i++)
                        {
                            U val;
                            if (!Read<U>(fs, out val))
                            {
                                break;
                            }
                            else
                            {
                                // MPEG items are kept only when their stream ID is 0xE0. Skipped
                                // records still use up the loop count, so fewer than
                                // numLoadableItems can be added.
                                if (isMpgItem)
                                {
                                    if (((MpgItem)(object)val).StreamID != 0xE0)
                                        continue;
                                }

                                items.Add(val);
                            }
                        }

                        // Releases the capacity reserved above when items were filtered out or a
                        // read stopped early.
                        items.TrimExcess();
                    }
                }
            }

            return true;
        }
    }
}
#pragma warning restore 1591, 618
