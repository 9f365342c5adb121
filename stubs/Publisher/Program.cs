// Stand-in for the publishing helper program that the Framework assembly's Plugin runs (Publisher.exe beside the
// application). It takes the arguments PublishingServices and Plugin.DeleteToken pass:
//   -mode Publish -site <site> -user <user> -file <file> -title <title> -comment <comment> -location <account's location>
//   -mode DeleteToken -user <user> [-showbrowser]
// Publish to an account whose location is a folder on this machine copies the file there, printing "[n%]" as it
// goes and "link:<file URL>" at the end. Any other site (a web site, FTP, e-mail) needs the sign-in and upload
// services, which are not rebuilt: it prints "Error: <hex>" (the failure's HRESULT), as for any failed copy.
// DeleteToken has no stored token to forget (no sign-in is ever made), so it does nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace Publisher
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

            string mode;
            options.TryGetValue("mode", out mode);
            if (!string.Equals(mode, "Publish", StringComparison.OrdinalIgnoreCase))
                return 0;

            try
            {
                string file = options["file"], location;
                if (!options.TryGetValue("location", out location) || !Directory.Exists(location))
                    throw new NotSupportedException("Publishing to " + options["site"] + " needs its sign-in service, which is not rebuilt.");

                string target = Path.Combine(location, Path.GetFileName(file));
                using (var source = File.OpenRead(file))
                using (var copy = File.Create(target))
                {
                    var buffer = new byte[1 << 16];
                    long done = 0;
                    int read, shown = 0;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        copy.Write(buffer, 0, read);
                        int percent = (int)((done += read) * 100 / source.Length);
                        if (percent != shown)
                            Console.WriteLine("[{0}%]", shown = percent);
                    }
                }
                Console.WriteLine("link:" + new Uri(Path.GetFullPath(target)).AbsoluteUri);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.WriteLine("Error: {0:x8}", e.HResult);
                return 1;
            }
        }
    }
}
