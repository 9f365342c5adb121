/*
 * A ContentControl holding a settable reference to a ReplayTagButton.
 */
using System.Windows.Controls;

namespace Components.UI.Switcher
{
    public class RecordIndicatorControl : ContentControl
    {
        public ReplayTagButton ReplayButton { get; set; }
    }
}
