// Stand-in for the engine launcher's state record: writes "Launcher.configuration" (session name and
// tag, video format and colour coding, audio format, tagged folders) from launcher.xml into the state record store, creating the folders.
using System;
using System.IO;
using System.Xml.Linq;
using FrameWork.Communication4.CLR;
using FrameWork.Data.Launcher;
using static FrameWork.Data.Launcher.configuration.Types;

namespace EngineStandIn
{
    internal static class Launcher
    {
        public static void WriteConfiguration(string path)
        {
            XElement launcher = XElement.Load(path);
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            XElement video = launcher.Element("video");
            XElement audio = launcher.Element("audio");
            XElement session = launcher.Element("session");

            using (var record = new StateData<configuration.Builder>("Launcher.configuration", configuration.CreateBuilder()))
            {
                do
                {
                    configuration.Builder data = record.GetData();
                    data.Clear();
                    data.SetSessionName((string)session.Attribute("name")).SetSessionTag((string)session.Attribute("tag"));
                    data.SetVideoSettings(video_settings_type.CreateBuilder()
                        .SetXres((int)video.Attribute("xres"))
                        .SetYres((int)video.Attribute("yres"))
                        .SetFielded((bool)video.Attribute("fielded"))
                        .SetFrameRate(video_settings_type.Types.rational_type.CreateBuilder()
                            .SetN((int)video.Attribute("frame_rate_n"))
                            .SetD((int)video.Attribute("frame_rate_d")))
                        .SetAspectRatio((float)video.Attribute("aspect_ratio"))
                        .SetColorCoding((video_settings_type.Types.e_color_coding)Enum.Parse(typeof(video_settings_type.Types.e_color_coding), (string)video.Attribute("color_coding"))));
                    data.SetAudioSettings(audio_settings_type.CreateBuilder().SetNoChannels((int)audio.Attribute("no_channels")).SetSampleRate((int)audio.Attribute("sample_rate")));
                    foreach (XElement directory in launcher.Elements("directory"))
                    {
                        directory_pair_type.Builder pair = directory_pair_type.CreateBuilder().SetTag((string)directory.Attribute("tag"));
                        foreach (XElement entry in directory.Elements("path"))
                        {
                            string full = Path.Combine(folder, Environment.ExpandEnvironmentVariables(entry.Value));
                            Directory.CreateDirectory(full);
                            pair.AddPaths(full);
                        }
                        data.AddDirectoryPair(pair);
                    }
                } while (!record.ChangedAndSync());
            }
        }
    }
}
