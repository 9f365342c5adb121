using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

using Framework.UI;
using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay station's switcher: which output is on program (main) and which on preview,
    /// the takes between them, the reverse key of each output and the clean outputs. A cut
    /// completes the take at once; an auto transition completes it after the transition time.
    /// </summary>
    public class SwitcherConfig
    {
        private const string SwitcherServer = "switcher:command";

        private readonly MainController m_controller;
        private readonly MainModel m_model;
        private readonly bool[] m_reverse_key;
        private DeferredAction m_transition_done;
        private PreviewWindowHandler m_preview_handler;

        public SwitcherConfig(MainController controller, MainModel model)
        {
            m_controller = controller;
            m_model = model;
            m_reverse_key = new bool[model.NumOutputs];
            MainOutputNum = 0;
            PreviewOutputNum = model.NumOutputs > 1 ? 1 : 0;
        }

        /// <summary>The output on program.</summary>
        public int MainOutputNum { get; private set; }

        /// <summary>The output on preview, the next one a take puts on program.</summary>
        public int PreviewOutputNum { get; private set; }

        /// <summary>Angle thumbnails can be shown (setting /features/thumbs_preview).</summary>
        public bool ThumbsPreviewFeature
        {
            get { return FrameWork.Versions.CLR.Access.Setting("/features/thumbs_preview") == "true"; }
        }

        /// <summary>Runs the transition from preview onto program and completes the take after it.</summary>
        public void PreviewOntoProgram(bool bAuto)
        {
            double seconds = 0.0;
            if (bAuto)
            {
                string text = Application.Current != null ? Application.Current.Properties["transitions.duration"] as string : null;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    seconds = 1.0;
            }
            Send(new XElement(bAuto ? "auto" : "take",
                new XAttribute("from", PreviewOutputNum), new XAttribute("to", MainOutputNum),
                new XAttribute("duration", seconds.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("reverse", m_model.AutoTransParams.Reverse)));
            if (!bAuto)
            {
                m_controller.PushToProgramComplete(false);
                return;
            }
            if (m_transition_done != null)
                m_transition_done.Dispose();
            m_transition_done = DeferredAction.Create(new Action(() => m_controller.PushToProgramComplete(true)));
            m_transition_done.Defer(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>The two outputs traded players and playlists: their reverse keys go with them.</summary>
        public void SwapReverseKey(int output_a, int output_b)
        {
            bool mem = m_reverse_key[output_a];
            m_reverse_key[output_a] = m_reverse_key[output_b];
            m_reverse_key[output_b] = mem;
            if (m_preview_handler != null)
                m_preview_handler.UpdatePreviews(true, false);
        }

        /// <summary>The window's previews, resent after a take since their outputs traded places.</summary>
        public void SetPreviewHandler(PreviewWindowHandler handler)
        {
            m_preview_handler = handler;
        }

        /// <summary>Tells the switcher each output's reverse key.</summary>
        public void RefreshReverseVirtualInputs()
        {
            Send(new XElement("reverse_keys",
                m_reverse_key.Select((on, i) => new XElement("output", new XAttribute("index", i), new XAttribute("reverse", on)))));
        }

        /// <summary>Tells the switcher which output each clean network output shows (program, then preview).</summary>
        public void RefreshCleanOutputs()
        {
            int[] sources = { MainOutputNum, PreviewOutputNum };
            Send(new XElement("clean_outputs",
                m_model.NetoutCleanOutputs.Select((output, i) => new XElement("output",
                    new XAttribute("id", output.Id ?? string.Empty), new XAttribute("source", sources[Math.Min(i, sources.Length - 1)])))));
        }

        private static void Send(XElement command)
        {
            new Xml(command.ToString()).Send(SwitcherServer);
        }
    }
}
