/*
 * Loads channel names once, in the static constructor, from avconfig.xml in a channeltemplates
 * folder at the root of the system drive, then answers lookups from a physical input number to a
 * channel name. Each child of the videoconfig and audioconfig sections becomes a VideoConfig or
 * AudioConfig, which reads a name and a number from its attributes and uses -1 when the number is
 * absent. Lookups return null when the file was missing, failed to load or has no matching entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Components.UI.VideoControls;

namespace Components.UI.Switcher
{
    public static class VerdiCrosspointConfig
    {
        static VerdiCrosspointConfig()
        {
            // With a system directory of C:\Windows\System32 this gives C:\channeltemplates. If
            // the folder or the file is missing, the constructor returns early and both lists stay
            // null.
            var rootpath = Path.Combine(Path.GetPathRoot(System.Environment.SystemDirectory), "channeltemplates");
            if (!Directory.Exists(rootpath))
                return;
            var filename = Path.Combine(rootpath, "avconfig.xml");
            if (!File.Exists(filename))
                return;

            try
            {
                var xDocument = XElement.Load(filename);

                if (xDocument != null)
                {
                    foreach (var xElement in xDocument.Elements())
                    {
                        if (xElement == null)
                            continue;

                        // If a section appears more than once, the later one replaces the list
                        // built from the earlier one.
                        if (xElement.Name == "videoconfig")
                            VideoConfigList = xElement.Elements("vchannels").Elements().Select(x => new VideoConfig(x)).ToList();
                        else if (xElement.Name == "audioconfig")
                            AudioConfigList = xElement.Elements("audio_channels").Elements().Select(x => new AudioConfig(x)).ToList();
                    }
                }

            }

            catch
            {
                // Any load or parse failure, including a non-integer number attribute, leaves both
                // lists null, even a list that was already built.
                VideoConfigList = null;
                AudioConfigList = null;
            }


        }

        public static List<VideoConfig> VideoConfigList { get; private set; }
        public static List<AudioConfig> AudioConfigList { get; private set; }



        public static string GetVideoChannelName(int index)
        {
            if (VideoConfigList==null)
                return null;

            // The >= 0 test skips entries that had no number (-1), so asking for -1 finds nothing.
            // When numbers repeat, the first match wins.
            var result = VideoConfigList.Where(x => x != null && x.PhysicalInputNumber >= 0 && x.PhysicalInputNumber == index).FirstOrDefault();
            if (result == null)
                return null;

            return result.ChannelName;
        }

        public static string GetAudioChannelName(int index)
        {

            if (AudioConfigList == null)
                return null;

            var result = AudioConfigList.Where(x => x != null && x.PhysicalInputNumber >= 0 && x.PhysicalInputNumber == index).FirstOrDefault();
            if (result == null)
                return null;

            return result.ChannelName;
        }
    }


    public class VideoConfig : IAVConfig
    {
        public VideoConfig(XElement xElement)
        {
            // A null element leaves the number at 0, not -1.
            if (xElement == null)
                return;

            ChannelName = (string)xElement.Attribute("name");
            var  physicalNumber = (int?)xElement.Attribute("inputchannel");
            PhysicalInputNumber = physicalNumber??-1;
        }

        public string ChannelName { get; set; }
        public int PhysicalInputNumber { get; set; }
    }

    public class AudioConfig : IAVConfig
    {
        public AudioConfig(XElement xElement)
        {
            // The name comes from s3000_name and the number from faderNr; a missing faderNr gives
            // -1.
            ChannelName = (string)xElement.Attribute("s3000_name");
            var physicalNumber = (int?)xElement.Attribute("faderNr");
            PhysicalInputNumber = physicalNumber ?? -1;
        }

        public string ChannelName { get; set; }
        public int PhysicalInputNumber { get; set; }
    }
}
