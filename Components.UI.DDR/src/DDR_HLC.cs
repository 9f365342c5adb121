using System;

namespace Components.UI.DDR
{
    /// <summary>
    /// The deck of the HLC product: a DDR whose model drives HLC playback. It sits inside the
    /// config panel's popup, so it tells the host when one of its own popups opens or closes.
    /// </summary>
    public class DDR_HLC : DDR
    {
        public event EventHandler PopupOpening;
        public event EventHandler PopupClosing;

        public DDR_HLC()
        {
            AL_Popup.Opened += (s, e) => PopupOpening?.Invoke(this, EventArgs.Empty);
            AL_Popup.Closed += (s, e) => PopupClosing?.Invoke(this, EventArgs.Empty);
            AutoPlayPopup.Opened += (s, e) => PopupOpening?.Invoke(this, EventArgs.Empty);
            AutoPlayPopup.Closed += (s, e) => PopupClosing?.Invoke(this, EventArgs.Empty);
        }

        protected override bool IsHlcPlayback
        {
            get { return true; }
        }
    }
}
