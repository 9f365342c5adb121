// Stand-in for the network-video recorder program that Components.UI.Record's NDIStandaloneRecorder runs
// (Application.NDIRecording.x64.exe beside Components.UI.Record.dll). It takes the arguments the recorder passes:
//   -i <source> -o <file, no extension> [-u <url>] -fr_n <n> -fr_d <d> -newtek -no_channels <c> [-offset <ms>]
// and writes <file>.mov (<file> (k).mov when that is taken): a QuickTime movie, its media data atom at once and its
// movie atom (header, one video track whose time-to-sample table holds the frames) when the recording ends, so the
// file reads as still recording until then. The network video SDK is not rebuilt (its stand-in finds no sources):
// the frames are counted at the frame rate from the start, with no picture or sound. One tag a line on its standard
// output (UTF-8): <record_started filename frame_rate_n frame_rate_d/>, then <recording no_frames start_timecode
// timecode/> as frames pass (at most ten a second; timecodes in seconds of the day). On <exit/> on its standard
// input, or at its end, it writes the movie atom, prints <record_stopped/> and ends. <record_level> and <record_agc>
// have no sound to act on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace NDIRecording
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("-"))
                    options[args[i].Substring(1)] = i + 1 < args.Length && !args[i + 1].StartsWith("-") ? args[++i] : string.Empty;
            }
            uint n = uint.Parse(options["fr_n"]), d = uint.Parse(options["fr_d"]);
            string file = options["o"] + ".mov";
            for (int k = 1; File.Exists(file); k++)
                file = options["o"] + " (" + k + ").mov";

            var output = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            var exit = new ManualResetEvent(false);
            new Thread(() =>
            {
                for (string line = Console.In.ReadLine(); line != null && !line.Contains("<exit"); line = Console.In.ReadLine()) { }
                exit.Set();
            }) { IsBackground = true }.Start();

            using (var movie = new FileStream(file, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
            {
                movie.Write(Atom("mdat"), 0, 8);
                movie.Flush();
                output.WriteLine(Line(new XElement("record_started", new XAttribute("filename", Path.GetFullPath(file)),
                    new XAttribute("frame_rate_n", n), new XAttribute("frame_rate_d", d))));

                DateTime start = DateTime.Now;
                double startTimecode = start.TimeOfDay.TotalSeconds;
                uint frames = 0;
                do
                {
                    uint now = (uint)((DateTime.Now - start).TotalSeconds * n / d);
                    if (now == frames)
                        continue;
                    frames = now;
                    output.WriteLine(Line(new XElement("recording", new XAttribute("no_frames", frames),
                        new XAttribute("start_timecode", startTimecode), new XAttribute("timecode", startTimecode + (double)frames * d / n))));
                } while (!exit.WaitOne(100));

                byte[] moov = Atom("moov", Atom("mvhd", U32(0), U32(0), U32(0), U32(n), U32(frames * d), U32(0x10000), U16(0x100), new byte[10],
                        U32(0x10000), U32(0), U32(0), U32(0), U32(0x10000), U32(0), U32(0), U32(0), U32(0x40000000), new byte[24], U32(2)),
                    Atom("trak", Atom("mdia", Atom("mdhd", U32(0), U32(0), U32(0), U32(n), U32(frames * d), U16(0), U16(0)),
                        Atom("hdlr", U32(0), Encoding.ASCII.GetBytes("mhlrvide"), U32(0), U32(0), U32(0), new byte[1]),
                        Atom("minf", Atom("stbl", Atom("stts", U32(0), U32(1), U32(frames), U32(d)))))));
                movie.Write(moov, 0, moov.Length);
            }
            output.WriteLine("<record_stopped />");
            return 0;
        }

        private static string Line(XElement tag) { return tag.ToString(SaveOptions.DisableFormatting); }

        /// <summary>An atom: its size and type, then its parts.</summary>
        private static byte[] Atom(string type, params byte[][] parts)
        {
            byte[] body = parts.SelectMany(part => part).ToArray();
            return U32((uint)body.Length + 8).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
        }

        private static byte[] U32(uint value) { return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }
        private static byte[] U16(ushort value) { return new[] { (byte)(value >> 8), (byte)value }; }
    }
}
