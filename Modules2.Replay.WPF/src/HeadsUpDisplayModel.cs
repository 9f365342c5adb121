using System;

using Framework.UI;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// What the heads-up display of one output shows: the current item's label, time and frame
    /// rate, the project time and end, and the transport state and speed. UpdatedEvent is raised
    /// once per change, after the property notifications.
    /// </summary>
    public class HeadsUpDisplayModel : ObservableObject
    {
        public enum PBStateEnum
        {
            eStop,
            ePlay,
            eShuttle
        }

        public event EventHandler UpdatedEvent;

        public string CurrentItemLabel { get; private set; } = string.Empty;
        public double CurrentItemTimecode { get; private set; }
        public double CurrentItemFrameRate { get; private set; } = 29.97002997002997;
        /// <summary>Seconds into the project (clip or playlist).</summary>
        public double ProjectTime { get; private set; }
        /// <summary>Seconds to the project end; negative when no end is known.</summary>
        public double ProjectEnd { get; private set; } = -1;
        public double PlaybackSpeed { get; private set; }
        public PBStateEnum PlaybackState { get; private set; }

        public void UpdatePlaybackSpeed(double speed)
        {
            PlaybackSpeed = speed;
            Updated("PlaybackSpeed");
        }

        /// <summary>
        /// Takes what the output's player reports. Raised as one "PlaybackState" change (the one name
        /// the controller reads) and one UpdatedEvent, which the views and the timecode server read.
        /// </summary>
        public void Update(string label, double item_timecode, double frame_rate, double project_time, double project_end, double speed)
        {
            CurrentItemLabel = label;
            CurrentItemTimecode = item_timecode;
            CurrentItemFrameRate = frame_rate;
            ProjectTime = project_time;
            ProjectEnd = project_end;
            PlaybackSpeed = speed;
            PlaybackState = speed == 0 ? PBStateEnum.eStop : PBStateEnum.ePlay;
            Updated("PlaybackState");
        }

        /// <summary>Trades all shown values with other, when two outputs trade players.</summary>
        public void SwapData(HeadsUpDisplayModel other)
        {
            string label = CurrentItemLabel; CurrentItemLabel = other.CurrentItemLabel; other.CurrentItemLabel = label;
            double tc = CurrentItemTimecode; CurrentItemTimecode = other.CurrentItemTimecode; other.CurrentItemTimecode = tc;
            double fr = CurrentItemFrameRate; CurrentItemFrameRate = other.CurrentItemFrameRate; other.CurrentItemFrameRate = fr;
            double time = ProjectTime; ProjectTime = other.ProjectTime; other.ProjectTime = time;
            double end = ProjectEnd; ProjectEnd = other.ProjectEnd; other.ProjectEnd = end;
            double speed = PlaybackSpeed; PlaybackSpeed = other.PlaybackSpeed; other.PlaybackSpeed = speed;
            PBStateEnum state = PlaybackState; PlaybackState = other.PlaybackState; other.PlaybackState = state;
            Updated(null);
            other.Updated(null);
        }

        private void Updated(string propertyName)
        {
            OnPropertyChanged(propertyName);
            if (UpdatedEvent != null)
                UpdatedEvent(this, EventArgs.Empty);
        }
    }
}
