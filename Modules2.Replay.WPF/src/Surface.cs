using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Linq;

using Components.UI.Shortcuts;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay control surface: its buttons reach the controller as shortcuts (transport,
    /// record, output, take), and its lights follow the model. The clip being marked on the
    /// surface starts where the recording started and is completed when the recording stops.
    /// </summary>
    public class Surface
    {
        private readonly MainController m_controller;
        private readonly string m_output_name;
        private Clip m_clip_in_progress;

        public Surface(MainController controller, string ui_output_name)
        {
            m_controller = controller;
            m_output_name = ui_output_name;
        }

        public void AttachToShortcuts()
        {
            Shortcuts sh = Shortcuts.GetShortcuts();
            sh.AttachToShortcut("play", (s, e) => m_controller.PlayAll());
            sh.AttachToShortcut("stop", (s, e) => m_controller.StopAll());
            sh.AttachToShortcut("play-speed", OnPlaySpeed);
            sh.AttachToShortcut("jog", (s, e) => m_controller.JogAll(ToDouble(e.Value), false));
            sh.AttachToShortcut("skip", (s, e) => m_controller.SkipAll(ToDouble(e.Value) >= 0));
            sh.AttachToShortcut("record", (s, e) => m_controller.Model.Recording = true);
            sh.AttachToShortcut("stop-record", (s, e) => m_controller.Model.Recording = false);
            sh.AttachToShortcut("output", OnOutput);
            sh.AttachToShortcut("output-sync", (s, e) => m_controller.Model.SynchronizedOutputs = !m_controller.Model.SynchronizedOutputs);
            sh.AttachToShortcut("main_take", (s, e) => m_controller.PushToProgram(false));
            sh.AttachToShortcut("main_auto", (s, e) => m_controller.PushToProgram(true));
        }

        /// <summary>Puts the surface's lights in step with the model (after a session is restored).</summary>
        public void SyncSurfaceToModel()
        {
            Shortcuts.GetShortcuts().SetState("record", m_controller.Model.Recording);
            Shortcuts.GetShortcuts().SetState("stop-record", m_controller.Model.Recording);
            m_controller.MainModelPropertyChanged(this, new PropertyChangedEventArgs("ActiveOutput"));
            m_controller.MainModelPropertyChanged(this, new PropertyChangedEventArgs("SynchronizedOutputs"));
            SetTbarLighting();
        }

        /// <summary>A recording started: the clip being marked starts with it.</summary>
        public void RecordStartedCallback(int track_no, double timecode, MainModel.RecordReasonEnum reason)
        {
            OutputModel output = m_controller.Model.Output(m_controller.Model.ActiveOutput);
            m_clip_in_progress = output.Clips.Count > 0 ? output.Clips[output.Clips.Count - 1] : null;
        }

        /// <summary>The recording stopped: the clip being marked ends where the recording got to.</summary>
        public void CompleteClip()
        {
            if (m_clip_in_progress == null) return;
            int num_tracks;
            double start, seconds_recorded;
            m_controller.Model.GetRecordingStatus(out num_tracks, out start, out seconds_recorded);
            m_clip_in_progress.Complete(seconds_recorded, true);
            m_clip_in_progress = null;
        }

        /// <summary>The T-bar is lit while the active output plays something other than live.</summary>
        public void SetTbarLighting()
        {
            OutputModel output = m_controller.Model.Output(m_controller.Model.ActiveOutput);
            Shortcuts.GetShortcuts().SendSurfaceCommand(new XElement("tbar_light",
                new XAttribute("surface", m_output_name), new XAttribute("on", output.ActiveMode != OutputModel.Mode.eLive)), false);
        }

        private void OnPlaySpeed(object sender, ShortcutEventArgs e)
        {
            // The value is a percentage of normal speed.
            m_controller.SetPlaySpeedAll((int)Math.Round(ToDouble(e.Value)), 100);
        }

        private void OnOutput(object sender, ShortcutEventArgs e)
        {
            int output = (int)ToDouble(e.Value);
            if (output >= 0 && output < m_controller.Model.NumOutputs)
                m_controller.Model.ActiveOutput = output;
        }

        private static double ToDouble(object value)
        {
            double result;
            return value != null && double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
        }
    }
}
