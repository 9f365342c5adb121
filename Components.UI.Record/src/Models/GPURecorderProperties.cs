/*
 * Holds the settings a GPU recorder dialog edits: video bitrate, audio bitrate, signal type, codec
 * and audio channel count. The constructor fills in defaults. Clone gives a separate object that
 * carries the same five values. A nested generic ICommand forwards Execute to a stored action.
 */
namespace Components.UI.Record.Models
{
    using Framework.UI;
    using System;
    using System.Windows.Input;

    public class GPURecorderProperties : DialogModel
    {
        #region Constructors
        public GPURecorderProperties()
        {
            this.Bitrate = 100000;
            // Takes the first entry of GPUSignalType.UIItems, so that list must hold at least one
            // item whenever an instance is created.
            this.SignalType = GPUSignalType.UIItems[0] as GPUSignalType;
            this.Codec = GPUCodecEnum.H264High;
            this.AudioBitrate = 256;
            this.AudioChannels = 2;
        }
        #endregion

        #region Properties
        public int Bitrate
        {
            get;
            set;
        }
        public int AudioBitrate
        {
            get;
            set;
        }
        public GPUSignalType SignalType
        {
            get;
            set;
        }
        public GPUCodecEnum Codec
        {
            get;
            set;
        }
        public int AudioChannels
        {
            get;
            set;
        }
        #endregion

        #region Methods

        #region DialogModel Implementation
        public override object Clone()
        {
            // The constructor first sets the defaults, and the initializer then overwrites each of
            // them with this object's value, so all five settings carry over.
            GPURecorderProperties ret = new GPURecorderProperties
            {
                Bitrate = this.Bitrate,
                SignalType = this.SignalType,
                Codec = this.Codec,
                AudioBitrate = this.AudioBitrate,
                AudioChannels = this.AudioChannels
            };
            return ret;
        }
        #endregion

        #endregion




        /// <summary>
        /// Wraps an Action&lt;T&gt; as an ICommand whose CanExecute always returns true.
        /// </summary>
        public class DelegateCommand<T> : ICommand
        {
            private Action<T> _action;
            public event EventHandler CanExecuteChanged;

            public DelegateCommand(Action<T> action)
            {
                this._action = action;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                // A parameter that is not a T, null included, reaches the action as default(T)
                // instead of failing the cast. A null action turns Execute into a no-op.
                if (this._action != null)
                    this._action(parameter is T ? (T)parameter : default(T));
            }
        }
    }
}
