using System.Windows;

using Framework.UI;

namespace Modules2.Replay.WPF
{
    public partial class MainWindow
    {
        /// <summary>
        /// Puts the active output in delayed mode at the given timecode of the recording: its
        /// delayed clip spans the recording so far with its in point there; the caller cues the
        /// output's player. A camera of -1 keeps the output's camera.
        /// </summary>
        public void GoToTimeCode(string timecode, int camera)
        {
            MainModel model = ((App)Application.Current).Model;
            OutputModel output = model.Output(model.ActiveOutput);
            double frame_rate = output.HUD.CurrentItemFrameRate;
            double seconds = TimeCodeUtilities.ConvertStringToSeconds(timecode, frame_rate);
            if (camera >= 0)
                output.LiveCamera = camera;
            int track_no;
            double start, seconds_recorded;
            model.GetRecordingStatus(out track_no, out start, out seconds_recorded);
            output.DelayedModeClip = new Clip(track_no, frame_rate, start, seconds_recorded, seconds, seconds_recorded);
            output.ActiveMode = OutputModel.Mode.eDelayed;
        }
    }
}
