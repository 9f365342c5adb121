/*
 * Holds a bindable width and height whose values live in the DynamicBindableObject store.
 * DisplayName is worked out on each read as "WIDTHxHEIGHT", so 1280 and 720 give "1280x720". Each
 * setter also raises a DisplayName change so bound labels refresh.
 */
using Components.UI.Controls;

namespace Components.UI.RemoteStreaming.ViewModels
{
    public class Framesize : DynamicBindableObject
    {
        #region - - - - - - Properties - - - - - -

        public int FrameWidth
        {
            get { return GetPropertyValue<int>(); }
            set
            {
                SetPropertyValue(value);
                NotifyPropertyChanged("DisplayName");
            }
        }

        public int FrameHeight
        {
            get { return GetPropertyValue<int>(); }
            set
            {
                SetPropertyValue(value);
                NotifyPropertyChanged("DisplayName");
            }
        }

        public string DisplayName
        {
            get { return $"{FrameWidth}x{FrameHeight}"; }
        }

        #endregion - - - - - - Properties - - - - - -
    }
}
