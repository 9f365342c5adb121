// Stand-in for Processing.QuickTime.CLR.RecordingFileInfo, the engine's reader of a QuickTime (.mov/.mp4)
// file that may still be recording. It reads the atom structure: a movie with its media data ("mdat")
// but without its movie atom ("moov") is still being written (a file of another kind is not); a
// fragmented file ("moof" atoms) can play while it records; the duration comes from the movie header
// and the frame count from the first video track's sample table.
// Decoding frames (RenderIcon) and the engine's own preview/index tracks are not in the stand-in.
using System;
using System.IO;
using System.Text;

namespace Processing.QuickTime.CLR
{
    public class RecordingFileInfo : IDisposable
    {
        private readonly string m_path;

        public RecordingFileInfo(string path)
        {
            m_path = path;
        }

        /// <summary>The reader is present.</summary>
        public static bool Available
        {
            get { return true; }
        }

        public bool IsRecording()
        {
            return Find("moov") < 0 && Find("mdat") >= 0;
        }

        public bool CanPlayWhileRecording()
        {
            return Find("moof") >= 0;
        }

        /// <summary>Seconds, from the movie header; 0 while the movie atom is missing.</summary>
        public double Duration()
        {
            using (BinaryReader file = Open())
            {
                long moov = Find(file, "moov", 0, file.BaseStream.Length);
                long mvhd = moov < 0 ? -1 : Find(file, "mvhd", moov + 8, moov + Size(file, moov));
                if (mvhd < 0)
                    return 0;
                file.BaseStream.Position = mvhd + 8;
                bool wide = file.ReadByte() == 1;
                file.BaseStream.Position = mvhd + (wide ? 28 : 20);
                uint timescale = ReadUInt32(file);
                ulong duration = wide ? ReadUInt64(file) : ReadUInt32(file);
                return timescale == 0 ? 0 : (double)duration / timescale;
            }
        }

        /// <summary>Samples of the first video track (its time-to-sample table); 0 when unknown.</summary>
        public int NumberOfFrames()
        {
            using (BinaryReader file = Open())
            {
                long moov = Find(file, "moov", 0, file.BaseStream.Length);
                if (moov < 0)
                    return 0;
                long end = moov + Size(file, moov);
                for (long trak = Find(file, "trak", moov + 8, end); trak >= 0; trak = Find(file, "trak", trak + Size(file, trak), end))
                {
                    long trakEnd = trak + Size(file, trak);
                    long mdia = Find(file, "mdia", trak + 8, trakEnd);
                    long mdiaEnd = mdia < 0 ? -1 : mdia + Size(file, mdia);
                    long hdlr = mdia < 0 ? -1 : Find(file, "hdlr", mdia + 8, mdiaEnd);
                    if (hdlr < 0)
                        continue;
                    file.BaseStream.Position = hdlr + 16;
                    if (Encoding.ASCII.GetString(file.ReadBytes(4)) != "vide")
                        continue;
                    long minf = Find(file, "minf", mdia + 8, mdiaEnd);
                    long stbl = minf < 0 ? -1 : Find(file, "stbl", minf + 8, minf + Size(file, minf));
                    long stts = stbl < 0 ? -1 : Find(file, "stts", stbl + 8, stbl + Size(file, stbl));
                    if (stts < 0)
                        return 0;
                    file.BaseStream.Position = stts + 12;
                    uint entries = ReadUInt32(file);
                    long frames = 0;
                    for (uint i = 0; i < entries; i++)
                    {
                        frames += ReadUInt32(file);
                        ReadUInt32(file);
                    }
                    return (int)frames;
                }
                return 0;
            }
        }

        /// <summary>The engine's preview track: not known to the stand-in.</summary>
        public bool HasPreviewStream()
        {
            return false;
        }

        /// <summary>The engine's video index track: not known to the stand-in.</summary>
        public bool HasVideoIndexStream()
        {
            return false;
        }

        public void RenderIcon(string iconPath, int frame)
        {
            throw new NotSupportedException("The QuickTime stand-in has no video decoder.");
        }

        public void Dispose()
        {
        }

        private BinaryReader Open()
        {
            return new BinaryReader(new FileStream(m_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
        }

        private long Find(string type)
        {
            using (BinaryReader file = Open())
                return Find(file, type, 0, file.BaseStream.Length);
        }

        // The offset of the first atom of that type among the atoms between start and end, or -1.
        private static long Find(BinaryReader file, string type, long start, long end)
        {
            for (long at = start; at + 8 <= end && at + 8 <= file.BaseStream.Length; )
            {
                long size = Size(file, at);
                file.BaseStream.Position = at + 4;
                if (Encoding.ASCII.GetString(file.ReadBytes(4)) == type)
                    return at;
                if (size < 8)
                    return -1; // an atom running to the end of the file, or a broken one
                at += size;
            }
            return -1;
        }

        private static long Size(BinaryReader file, long at)
        {
            file.BaseStream.Position = at;
            long size = ReadUInt32(file);
            if (size == 1)
            {
                file.BaseStream.Position = at + 8;
                size = (long)ReadUInt64(file);
            }
            else if (size == 0)
            {
                size = file.BaseStream.Length - at;
            }
            return size;
        }

        private static uint ReadUInt32(BinaryReader file)
        {
            byte[] b = file.ReadBytes(4);
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        private static ulong ReadUInt64(BinaryReader file)
        {
            return (ulong)ReadUInt32(file) << 32 | ReadUInt32(file);
        }
    }
}
