using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using Components.UI.VideoControls;
using Components.UI.VideoControls.Entities;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// A tee config of the module parameters: <c>outputs/video/output</c> and
    /// <c>outputs/audio/output</c>, each output naming a destination by its category ("ndi": a
    /// network output, else a tee type) and channel. No element: no destinations.
    /// </summary>
    public abstract class ReplayTeeConfig
    {
        protected ReplayTeeConfig(XElement config)
        {
            XElement outputs = config != null ? config.Element("outputs") : null;
            Video = Read(outputs, "video");
            Audio = Read(outputs, "audio");
        }

        public List<TeeSource> Video { get; private set; }
        public List<TeeSource> Audio { get; private set; }

        /// <summary>Each destination of both kinds takes source(n), n counting the kind's outputs.</summary>
        protected void Route(Func<int, TeeSource> source)
        {
            for (int i = 0; i < Video.Count; ++i)
                TeeManager.SingletonInstance.SetAndSendMapping("video", source(i), Video[i]);
            for (int i = 0; i < Audio.Count; ++i)
                TeeManager.SingletonInstance.SetAndSendMapping("audio", source(i), Audio[i]);
        }

        private static List<TeeSource> Read(XElement outputs, string kind)
        {
            List<TeeSource> result = new List<TeeSource>();
            XElement list = outputs != null ? outputs.Element(kind) : null;
            if (list == null) return result;
            foreach (XElement output in list.Elements("output"))
            {
                string category = (string)output.Attribute("category");
                TeeSourceType type;
                int channel;
                if (category == "ndi")
                    type = TeeSourceType.output_network;
                else if (!Enum.TryParse(category, out type))
                    continue;
                if (int.TryParse((string)output.Attribute("channel"), NumberStyles.Integer, CultureInfo.InvariantCulture, out channel))
                    result.Add(new TeeSource(type, channel));
            }
            return result;
        }
    }

    /// <summary>The input tee: camera n goes to the n-th destination of each kind from the start.</summary>
    public class InputTeeConfig : ReplayTeeConfig
    {
        public InputTeeConfig(XElement config)
            : base(config)
        {
            Route(i => new TeeSource(TeeSourceType.input, i));
        }
    }

    /// <summary>The output tee: every destination shows the active output.</summary>
    public class OutputTeeConfig : ReplayTeeConfig
    {
        public OutputTeeConfig(XElement config)
            : base(config)
        {
        }

        public void SetActiveOutput(int output)
        {
            Route(i => new TeeSource(TeeSourceType.output, output));
        }
    }
}
