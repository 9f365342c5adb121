// Stand-in for Processing.FileReader.Main.CLR.MediaInfoReader, the engine's reader of what a media file holds.
// It reads the file's first bytes: a PNG, JPEG, BMP, GIF or TIFF image is a still, any other file a clip; a
// QuickTime movie's duration and frame rate come from its atoms (through the QuickTime stand-in), other
// clips' stay 0. A file that can't be read, is empty, or whose movie atoms are cut short has an error.
// Nothing is decoded.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Processing.FileReader.Main.CLR.Base;
using Processing.QuickTime.CLR;

namespace Processing.FileReader.Main.CLR
{
    public class MediaInfoReader : BaseMediaInfoReader
    {
        private static readonly byte[][] ImageSignatures =
        {
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new byte[] { 0xFF, 0xD8, 0xFF }, new byte[] { (byte)'B', (byte)'M' },
            new byte[] { (byte)'G', (byte)'I', (byte)'F', (byte)'8' }, new byte[] { (byte)'I', (byte)'I', 42, 0 }, new byte[] { (byte)'M', (byte)'M', 0, 42 }
        };

        private static readonly string[] MovieAtoms = { "ftyp", "moov", "mdat", "wide", "free", "skip" };

        public MediaInfoReader(string path)
            : this(path, false)
        {
        }

        /// <summary>The second argument (the importer passes true) changes nothing here.</summary>
        public MediaInfoReader(string path, bool fullRead)
        {
            byte[] head = new byte[8];
            try
            {
                using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    HasError = file.Read(head, 0, head.Length) == 0;
                IsClip = !HasError && !ImageSignatures.Any(s => head.Take(s.Length).SequenceEqual(s));
                if (IsClip && MovieAtoms.Contains(Encoding.ASCII.GetString(head, 4, 4)))
                {
                    RecordingFileInfo movie = new RecordingFileInfo(path);
                    Duration = movie.Duration();
                    Framerate = Duration > 0 ? movie.NumberOfFrames() / Duration : 0;
                }
            }
            catch (Exception)
            {
                // missing, unreadable, or a movie whose atoms are cut short
                HasError = true;
            }
        }
    }
}
