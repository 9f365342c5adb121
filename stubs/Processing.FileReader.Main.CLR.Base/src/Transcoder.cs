// Stand-in for Processing.FileReader.Main.CLR.Base.Transcoder: the engine's transcoder, which
// rewrites a media file for the players. Here it copies the file as it is, in chunks, reporting
// progress in percent; Stop ends it early and the copy then fails.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace Processing.FileReader.Main.CLR.Base
{
    public class Transcoder
    {
        private volatile bool _stop;

        public Transcoder(bool isProRes)
        {
        }

        /// <summary>Arguments: "input" "output" and options; true when the output was written in full.</summary>
        public bool Start(string arguments, Action<float> progress, ProcessPriorityClass priority)
        {
            var files = Regex.Matches(arguments, "\"([^\"]*)\"");
            if (files.Count < 2)
                return false;
            try
            {
                using (var input = File.OpenRead(files[0].Groups[1].Value))
                using (var output = File.Create(files[1].Groups[1].Value))
                {
                    var buffer = new byte[1 << 20];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (_stop)
                            return false;
                        output.Write(buffer, 0, read);
                        progress(input.Length == 0 ? 100f : input.Position * 100f / input.Length);
                    }
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void Stop()
        {
            _stop = true;
        }
    }
}
