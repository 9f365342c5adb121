/*
 * Defines Bitrate, a bindable kbps value compared by its number alone, and two read-only lists of
 * shared Bitrate instances, one of audio rates and one of video rates. The static instances are
 * the same objects that appear in the lists. Because Equals compares Value, a separately created
 * Bitrate with the same number counts as equal to a list entry.
 */
using System;
using System.Collections.ObjectModel;

namespace Components.UI.RemoteStreaming.ViewModels
{

    #region [ Audio Bitrate ]

    /// <summary>
    ///     Provides a bitrate view model. 
    /// </summary>
    public sealed class Bitrate : Components.UI.Controls.DynamicBindableObject, IEquatable<Bitrate>
    {
        #region [ Properties ]

        /// <summary>
        ///     Gets or sets the bitrate in Kbps.
        /// </summary>
        public int Value
        {
            get { return GetPropertyValue<int>(nameof(Value)); }
            set { SetPropertyValue(nameof(Value), value); }
        }

        /// <summary>
        ///     Gets the display name.
        /// </summary>
        public string DisplayName
        {
            // Computed from Value rather than stored, so 160 gives "160 kbps";
            // NotifyPropertyChanged below raises its change so bindings update.
            get { return $"{ Value } kbps"; }
        }

        #endregion

        #region [ Constructor ]

        /// <summary>
        /// Defaults to 96 kbps when no value is passed.
        /// </summary>
        public Bitrate(int value = 96)
        {
            Value = value;
        }

        #endregion


        #region [ Public methods ]
        /// <summary>
        /// Null gives false, a Bitrate is compared by Value, and any other object falls back to the
        /// base class comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool returnedValue = false;
            if (obj == null)
            {
                return returnedValue;
            }

            // The class is sealed, so every Bitrate takes this branch.
            if (obj.GetType() == typeof(Bitrate))
            {
                returnedValue = Equals(obj as Bitrate);
            }
            else
            {
                returnedValue = (base.Equals(obj));
            }
            return returnedValue;
        }

        public bool Equals(Bitrate bitrate)
        {
            if (bitrate == null)
            {
                return false;
            }

            return (bitrate.Value == this.Value);
        }

        /// <summary>
        /// Hashes Value only, in line with Equals, so equal Bitrates produce the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Every property change also announces DisplayName; calling the base method directly keeps
        /// that second notification from coming back into this override.
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);
            base.NotifyPropertyChanged(nameof(DisplayName));
        }

        #endregion
    }

    /// <summary>
    ///     Provides a readonly collection of predefined audio bitrate values.
    /// </summary>
    public sealed class AudioBitrates : ReadOnlyCollection<Bitrate>
    {
        #region [ Constructor ]
        /// <summary>
        /// Static fields are initialised before any instance is built, so the list holds the eleven
        /// shared instances, from 64 to 320 kbps in ascending order.
        /// </summary>
        public AudioBitrates() : base(
            new System.Collections.Generic.List<Bitrate>()
            {
                _64,
                _80,
                _96,
                _112,
                _128,
                _144,
                _160,
                _192,
                _224,
                _256,
                _320
            }
            )
        {
        }
        #endregion

        #region [ Fields ]

        /// <summary>
        /// These instances are shared: every AudioBitrates list and every format that assigns one,
        /// such as the VideoFormatController presets, refers to the same object.
        /// </summary>
        public static Bitrate _64 = new Bitrate(64);
        public static Bitrate _80 = new Bitrate(80);
        public static Bitrate _96 = new Bitrate(96);
        public static Bitrate _112 = new Bitrate(112);
        public static Bitrate _128 = new Bitrate(128);
        public static Bitrate _144 = new Bitrate(144);
        public static Bitrate _160 = new Bitrate(160);
        public static Bitrate _192 = new Bitrate(192);
        public static Bitrate _224 = new Bitrate(224);
        public static Bitrate _256 = new Bitrate(256);
        public static Bitrate _320 = new Bitrate(320);
        #endregion
    }
    #endregion

    #region [ Video Bitrate ]

    /// <summary>
    ///     Provides a readonly collection of predefined video bitrate values.
    /// </summary>
    public sealed class VideoBitrates : ReadOnlyCollection<Bitrate>
    {
        #region [ Fields ]

        /// <summary>
        /// Shared like the audio ones; VideoFormatController reads their Value as a plain integer
        /// for its presets, for example _2590.Value for Medium.
        /// </summary>
        public static Bitrate _768 = new Bitrate(768);
        public static Bitrate _1024 = new Bitrate(1024);
        public static Bitrate _1224 = new Bitrate(1224);
        public static Bitrate _1383 = new Bitrate(1383);
        public static Bitrate _2160 = new Bitrate(2160);
        public static Bitrate _2590 = new Bitrate(2590);
        public static Bitrate _3310 = new Bitrate(3310);
        public static Bitrate _3594 = new Bitrate(3594);
        public static Bitrate _3968 = new Bitrate(3968);
        public static Bitrate _4308 = new Bitrate(4308);
        public static Bitrate _6594 = new Bitrate(6594);
        public static Bitrate _7904 = new Bitrate(7904);
        public static Bitrate _8400 = new Bitrate(8400);
        public static Bitrate _9640 = new Bitrate(9640);
        public static Bitrate _10240 = new Bitrate(10240);
        public static Bitrate _15360 = new Bitrate(15360);
        public static Bitrate _20480 = new Bitrate(20480);
        public static Bitrate _22118 = new Bitrate(22118);
        public static Bitrate _26521 = new Bitrate(26521);
        public static Bitrate _33894 = new Bitrate(33894);
        public static Bitrate _40632 = new Bitrate(40632);
        public static Bitrate _44113 = new Bitrate(44113);
        public static Bitrate _51200 = new Bitrate(51200);
        public static Bitrate _67522 = new Bitrate(67522);
        #endregion

        #region [ Constructor ]
        /// <summary>
        /// Lists the 24 shared instances, from 768 to 67522 kbps in ascending order.
        /// </summary>
        public VideoBitrates() : base(
            new System.Collections.Generic.List<Bitrate>()
            {
                _768,
                _1024,
                _1224,
                _1383,
                _2160,
                _2590,
                _3310,
                _3594,
                _3968,
                _4308,
                _6594,
                _7904,
                _8400,
                _9640,
                _10240,
                _15360,
                _20480,
                _22118,
                _26521,
                _33894,
                _40632,
                _44113,
                _51200,
                _67522
            }
            )
        {
        }
        #endregion
    }
    #endregion
}
