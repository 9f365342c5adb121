/*
 * Defines the on-disk record layouts of two index formats, each with a header struct and an item
 * struct. IndexLoader.Load reads them byte for byte through explicit field offsets with no
 * padding. Packed words are exposed through properties that call IndexLoader.GetBitField, and
 * header frame-rate codes are turned into rates by IndexLoader.GetFrameRate. Both item types sort
 * by TimeCode, so lists of either type can be ordered or searched against any IIndexItem.
 */
#pragma warning disable 1591, 618

using System;
using System.Runtime.InteropServices;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Sixteen bytes on disk. Every offset must match the file, since Load copies raw bytes
    /// straight into the struct.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct MpgHeader
    {
        [FieldOffset(0)]
        public UInt64 StartTimeOffset;

        [FieldOffset(8)]
        public UInt16 xRes;

        [FieldOffset(10)]
        public UInt16 yRes;

        /// <summary>
        /// Packed word split up by the accessors below; bits 13 to 15 are not read.
        /// </summary>
        [FieldOffset(12)]
        private UInt16 InformationFields;       // see the bitfield accessors

        [FieldOffset(14)]
        private UInt16 Reserved;

        //------------------------------ unpacked fields ------------------------------
        public UInt16 AspectRatioInformation
        {
            get { return IndexLoader.GetBitField(InformationFields, 0, 4); }
        }

        public UInt16 ChromaFormat
        {
            get { return IndexLoader.GetBitField(InformationFields, 4, 2); }
        }

        public FrameRateValueType FrameRateValue
        {
            // Example: a packed word of 0x0140 gives code 5, which GetFrameRate maps to 30.0.
            get { return (FrameRateValueType)IndexLoader.GetBitField(InformationFields, 6, 4); }
        }

        public bool Progressive
        {
            get { return IndexLoader.GetBitField(InformationFields, 10, 1) != 0; }
        }

        public bool IntraOnly
        {
            get { return IndexLoader.GetBitField(InformationFields, 11, 1) != 0; }
        }

        public bool FracturedAudio
        {
            get { return IndexLoader.GetBitField(InformationFields, 12, 1) != 0; }
        }

        public double FrameRate
        {
            get
            {
                bool isDropFrame;
                // The drop-frame result is discarded; only the rate is returned.
                return IndexLoader.GetFrameRate(FrameRateValue, out isDropFrame);
            }
        }
    }

    /// <summary>
    /// Twenty-four bytes on disk: a stream word, a size, a file offset and a stored time value.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct MpgItem : IIndexItem, IComparable, IComparable<IIndexItem>
    {
        /// <summary>
        /// Only the low 8 bits are read, as StreamID.
        /// </summary>
        [FieldOffset(0)]
        private UInt32 StreamIDFields;        // includes stream ID

        [FieldOffset(4)]
        public UInt32 Size;

        [FieldOffset(8)]
        public UInt64 FileOffset;

        [FieldOffset(16)]
        private Int64 m_PTS;

        /// <summary>
        /// Stores the time code scaled by 9/1000 using integer division, which loses precision.
        /// Example: 1000 becomes 9 and reads back as 1000, but 1001 also becomes 9 and also reads
        /// back as 1000.
        /// </summary>
        public MpgItem(long timeCode)
        {
            StreamIDFields = 0;
            Size = 0;
            FileOffset = 0;
            m_PTS = timeCode * 9 / 1000;
        }

        public byte StreamID
        {
            // The UInt32 widens to the Int64 overload of GetBitField. Load keeps only items whose
            // value here is 0xE0.
            get { return (byte)IndexLoader.GetBitField(StreamIDFields, 0, 8); }
        }

        public long PTS
        {
            // Returns the same value as TimeCode; both multiply the stored field by 1000 and
            // divide by 9.
            get { return m_PTS * 1000 / 9; }
        }

        public long TimeCode
        {
            get { return m_PTS * 1000 / 9; }
        }

        //======================================
        // IComparable, IComparable<T> interface
        //======================================
        int IComparable.CompareTo(object other)
        {
            // Both comparisons order by TimeCode alone, so items with equal time codes compare as
            // equal. An argument that is not an IIndexItem throws InvalidCastException.
            return TimeCode.CompareTo(((IIndexItem)other).TimeCode);
        }
        int IComparable<IIndexItem>.CompareTo(IIndexItem other)
        {
            return TimeCode.CompareTo(other.TimeCode);
        }
    }

    /// <summary>
    /// Twenty-four bytes on disk. DataFormat at offset 8 shifts the resolution and the packed word
    /// four bytes later than in MpgHeader.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct MovHeader
    {
        [FieldOffset(0)]
        public UInt64 StartTimeOffset;

        [FieldOffset(8)]
        public UInt32 DataFormat;

        [FieldOffset(12)]
        public UInt16 xRes;

        [FieldOffset(14)]
        public UInt16 yRes;

        /// <summary>
        /// Uses the same bit layout as MpgHeader's packed word and is decoded by the accessors
        /// below.
        /// </summary>
        [FieldOffset(16)]
        UInt16 InformationFields;

        [FieldOffset(18)]
        public UInt16 FrameDuration;

        [FieldOffset(20)]
        private UInt32 Reserved;

        //------------------------------ unpacked fields ------------------------------
        public UInt16 AspectRatioInformation
        {
            get { return IndexLoader.GetBitField(InformationFields, 0, 4); }
        }

        public UInt16 ChromaFormat
        {
            get { return IndexLoader.GetBitField(InformationFields, 4, 2); }
        }

        public FrameRateValueType FrameRateValue
        {
            get { return (FrameRateValueType)IndexLoader.GetBitField(InformationFields, 6, 4); }
        }

        public bool Progressive
        {
            get { return IndexLoader.GetBitField(InformationFields, 10, 1) != 0; }
        }

        public bool IntraOnly
        {
            get { return IndexLoader.GetBitField(InformationFields, 11, 1) != 0; }
        }

        public bool FracturedAudio
        {
            get { return IndexLoader.GetBitField(InformationFields, 12, 1) != 0; }
        }

        public double FrameRate
        {
            get
            {
                bool isDropFrame;
                return IndexLoader.GetFrameRate(FrameRateValue, out isDropFrame);
            }
        }
    }

    /// <summary>
    /// Twenty-four bytes on disk: a file offset, a packed size and time-stamp word, and a stored
    /// time code.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct MovItem : IIndexItem, IComparable, IComparable<IIndexItem>
    {
        [FieldOffset(0)]
        public Int64 FileOffset;

        /// <summary>
        /// The low 28 bits hold the size and the upper 36 bits hold the time stamp.
        /// </summary>
        [FieldOffset(8)]
        private Int64 TimeStampSizeFields;        // Includes time stamp and size

        [FieldOffset(16)]
        private Int64 m_TimeCode;

        //-------------------------------- Construction -----------------------------
        public MovItem(long timeCode)
        {
            FileOffset = 0;
            TimeStampSizeFields = 0;
            m_TimeCode = timeCode;
        }

        public Int64 Size
        {
            // With 28 bits, sizes are capped at 268,435,455.
            get { return IndexLoader.GetBitField(TimeStampSizeFields, 0, 28); }
        }

        public long PTS
        {
            // The upper 36 bits are scaled by 1000/9. Example: a raw value of 90 gives 10000.
            get { return IndexLoader.GetBitField(TimeStampSizeFields, 28, 36) * 1000 / 9; }
        }

        public long TimeCode
        {
            // Unlike MpgItem, the time code is stored unscaled and is kept separate from PTS.
            get { return m_TimeCode; }
        }

        //======================================
        // IComparable, IComparable<T> interface
        //======================================
        int IComparable.CompareTo(object other)
        {
            return TimeCode.CompareTo(((IIndexItem)other).TimeCode);
        }
        int IComparable<IIndexItem>.CompareTo(IIndexItem other)
        {
            return TimeCode.CompareTo(other.TimeCode);
        }
    }
}
#pragma warning restore 1591, 618
