/*
 * View model for one source in the switcher's display settings. It records whether the source is
 * enabled, which video and audio types and row numbers it uses, its on-screen region, its
 * WindowSettings child and a procamp number. Setters store and notify only on change, and the
 * Fc4Default attributes supply the defaults: enabled, Smpte video, Unsupported audio, rows 0, no
 * region or window settings, and procamp -1. Changes to the audio row and to the audio type are
 * also pushed to AudioRowNumChanged listeners as AudioRowNumChangedEventArgs carrying the old and
 * new rows.
 */
using FrameWork.Protocols.Framework.UI.Components.UI.Monitoring;
using System;

namespace Framework.UI.Video.Switcher.DisplaySettings
{
    public class VideoSource : ViewModel
    {
        private bool _Enabled;
        private FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum _VideoType;
        private int _VideoRowNum;
     
        private FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum _AudioType;
        private int _AudioRowNum;
        private Region _Rect;

        private WindowSettings _WindowSettings;
        private int _WindowProcampNumber;
        /// <summary>
        /// The event is declared as a plain EventHandler but is raised with
        /// AudioRowNumChangedEventArgs, so handlers must cast the args to read the rows.
        /// </summary>
        public event EventHandler AudioRowNumChanged;
        public VideoSource(RootViewModel owner, ViewModel parent) : base(owner, parent)
        {
        }

        public override void Init()
        {
            base.Init();
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, true)]
        public bool Enabled
        {
            get { return this._Enabled; }
            set
            {
                if (value == this._Enabled)
                    return;
                this._Enabled = value;
                this.NotifyPropertyChanged("Enabled");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum.Smpte)]
        public FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum VideoType
        {
            get { return this._VideoType; }
            set
            {
                if (value == this._VideoType)
                    return;
                this._VideoType = value;
                this.NotifyPropertyChanged("VideoType");
            }
        }

        /// <summary>
        /// The binding name is "VideoRowNumber", while notifications use "VideoRowNum"; AudioRowNum
        /// has the same split.
        /// </summary>
        [VmBinding("VideoRowNumber")]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0)]
        public int VideoRowNum
        {
            get { return this._VideoRowNum; }
            set
            {
                if (value == this._VideoRowNum)
                    return;
                this._VideoRowNum = value;
                this.NotifyPropertyChanged("VideoRowNum");
            }
        }
     
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.Unsupported)]
        public FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum AudioType
        {
            get { return this._AudioType; }
            set
            {
                if (value == this._AudioType)
                    return;
                this._AudioType = value;
                this.NotifyPropertyChanged("AudioType");
                // A type change still raises AudioRowNumChanged even though the row has not moved,
                // passing the current row as both the old and new value; for example, row 3 gives
                // OldRowNum 3 and NewRowNum 3.
                if (AudioRowNumChanged != null)
                {
                    AudioRowNumChanged(this, new AudioRowNumChangedEventArgs(_AudioRowNum, _AudioRowNum));
                }
            }
        }

        [VmBinding("AudioRowNumber")]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0)]
        public int AudioRowNum
        {
            get { return this._AudioRowNum; }
            set
            {
                // The old row is captured before the store so the event can report the move; for
                // example, going from 2 to 5 gives OldRowNum 2 and NewRowNum 5. The event fires
                // after NotifyPropertyChanged, so listeners already see the new value on this
                // object.
                int oldIndex = _AudioRowNum;
                if (value == this._AudioRowNum)
                    return;
                this._AudioRowNum = value;
                this.NotifyPropertyChanged("AudioRowNum");
                if (AudioRowNumChanged != null)
                {
                    AudioRowNumChanged(this, new AudioRowNumChangedEventArgs(oldIndex, _AudioRowNum));
                }
            }
        }

        [VmBinding][Fc4Default(Fc4Default.DefaultType.UseCustomDefault, null)]
        public Region Rect
        {
            get { return this._Rect; }
            set
            {
                if (value == this._Rect)
                    return;
                this._Rect = value;
                this.NotifyPropertyChanged("Rect");
            }
        }
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, null)]
        public WindowSettings WindowSettings
        {
            get { return this._WindowSettings; }
            set
            {
                // The default is null, so code that reaches into WindowSettings must handle a
                // source that has none.
                if (value == this._WindowSettings)
                    return;
                this._WindowSettings = value;
                this.NotifyPropertyChanged("WindowSettings");
            }
        }
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, -1)]
        public int WindowProcampNumber
        {
            get { return this._WindowProcampNumber; }
            set
            {
                if (value == this._WindowProcampNumber)
                    return;
                this._WindowProcampNumber = value;
                this.NotifyPropertyChanged("WindowProcampNumber");
            }
        }
    }
    /// <summary>
    /// Carries the audio row before and after a change. Both properties are settable, so a handler
    /// can alter the instance it receives.
    /// </summary>
    public class AudioRowNumChangedEventArgs : EventArgs
    {
        public AudioRowNumChangedEventArgs(int oldRowNum, int newRowNum)
        {
            OldRowNum = oldRowNum;
            NewRowNum = newRowNum;
        }
        public int OldRowNum { get; set; }
        public int NewRowNum { get; set; }
    }
}
