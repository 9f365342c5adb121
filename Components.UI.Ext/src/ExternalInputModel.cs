/*
 * Represents one locally attached capture input as a selectable source, pairing its framework
 * input object with display text and a thumbnail. Either constructor stores the input and hands it
 * to the base class as the current video or audio input, chosen by the flag, then fills in the
 * label and the localized category. The thumbnail getter reads the input's manufacturer and looks
 * it up in a static table of images that is built once for the type. When nothing matches, it
 * falls back to the base class hardware image.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Components.UI.Services.Interfaces.Entities;
using Framework.UI.Localization;

namespace Components.UI.Ext
{
    public class ExternalInputModel : ExternalSourceModel
    {
        /// <summary>
        /// Meter level (dBVU) above which an input shows its clipping warning unless its audio
        /// input overrides it: +20 dBVU is 0 dBFS, the top of the mixer's meters.
        /// </summary>
        public static double DefaultClippingLevel = 20.0;

        /// <summary>
        /// Stores the number and the input in their fields directly, so only the later setter calls
        /// raise PropertyChanged, and no handler can be attached yet during construction. Only one
        /// of CurrentVideoInput and CurrentAudioInput is set and the other stays null; for example,
        /// isVideo false leaves CurrentVideoInput null. The label shown is the name itself.
        /// </summary>
        public ExternalInputModel(int input_no, string name, bool isVideo, Framework.UI.Video.External.Input input)
        {
            m_InputNum = input_no;

            m_ExtInput = input;
            Name = name;
            if (isVideo)
            {
                CurrentVideoInput = input;
            }
            else
            {
                CurrentAudioInput = input;
            }
            InputSourceType = InputSourceType.ExtSource;
            DisplayItemLabel = Name;
            DisplayCategory = LocalizedString.GetStringResource("Local");
        }

        /// <summary>
        /// Works like the numbered constructor, except that InputNum keeps its default of 0 and the
        /// shown label is displayName rather than name, so the two can differ.
        /// </summary>
        public ExternalInputModel(string name, string displayName, bool isVideo, Framework.UI.Video.External.Input input)
        {
            m_ExtInput = input;
            Name = name;
            if (isVideo)
            {
                CurrentVideoInput = input;
            }
            else
            {
                CurrentAudioInput = input;
            }
            InputSourceType = InputSourceType.ExtSource;
            DisplayItemLabel = displayName;
            DisplayCategory = LocalizedString.GetStringResource("Local");
        }

        int m_InputNum;
        public int InputNum
        {
            get { return m_InputNum; }
            set
            {
                if (m_InputNum == value)
                {
                    return;
                }
                m_InputNum = value;
                NotifyPropertyChanged("InputNum");
            }
        }

        private Framework.UI.Video.External.Input m_ExtInput;
        /// <summary>
        /// Replacing the input does not update CurrentVideoInput or CurrentAudioInput, which keep
        /// the object passed to the constructor. Thumbnail raises no change notice, so bound views
        /// see the new manufacturer's image only when they read Thumbnail again.
        /// </summary>
        public Framework.UI.Video.External.Input ExtInput
        {
            get { return m_ExtInput; }
            set
            {
                if (m_ExtInput == value)
                {
                    return;
                }
                m_ExtInput = value;
                NotifyPropertyChanged("ExtInput");
            }
        }

        /// <summary>
        /// Never returns null: the manufacturer image wins, and otherwise the shared hardware image
        /// is used. The value is worked out again on every read and is not cached.
        /// </summary>
        public override ImageSource Thumbnail
        {
            get
            {
                ImageSource tn = GetExternalThumbnailSource();
                if(tn == null)
                {
                    return HardwareThumbnail;
                }
                return tn;
            }
        }

        /// <summary>
        /// Keys are matched with the default ordinal, case-sensitive string comparer, so a
        /// manufacturer string that differs only in case gets no image. The bitmaps are created
        /// once, when the type is first used, and the same instances are returned to every input.
        /// </summary>
        static Dictionary<string, ImageSource> m_ExtSourceToThumbnailMapping = new Dictionary<string, ImageSource>
            {
                {"Blackmagic Design", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_BlackMagic.png"))},
                {"Magewell", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Magewell.png"))},
                {"Matrox", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Matrox.png"))},
                {"AJA", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_AJA.png"))},
                {"ASPEN", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_ASPEN.png"))},
                {"BlueFish444", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_BlueFish444.png"))},
                {"DELTACAST", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_ZennoNia.png"))},
                {"JVC", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_JVC.png"))},
                {"Lorvolin", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Lorvolin.png"))},
                {"Sony", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Sony.png"))},
                {"Vaddio", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Vaddio.png"))},
                {"PTZOptics", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_PTZOptics.png"))},
                {"DirectShow", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Hardware_Icon.png"))},
                
                {"Apple", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Apple.png"))},
                {"ZennoNia", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_ZennoNia.png"))},
                {"Microsoft", new BitmapImage(new Uri("pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Skype.png"))}
            };
        /// <summary>
        /// Returns null in every fallback case: no input, an empty or unlisted manufacturer, or any
        /// exception while reading it, so the caller's hardware image covers all of them. For
        /// example, Manufacturer "" skips the lookup and yields null.
        /// </summary>
        private ImageSource GetExternalThumbnailSource()
        {

            if (m_ExtInput == null)
            {
                return null;
            }
            try
            {
                if (!string.IsNullOrEmpty(m_ExtInput.Manufacturer) && m_ExtSourceToThumbnailMapping.TryGetValue(m_ExtInput.Manufacturer, out ImageSource imgSource))
                {
                    return imgSource;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
