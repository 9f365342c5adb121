using System.Windows;
using System.Windows.Controls;

namespace Components.UI.Switcher
{
    /// <summary>
    /// The crosspoint pane ("CpPane1"): holds one child per crosspoint bank and shows only the child
    /// of the current bank. CpSwitchBanks steps to the next bank, wrapping to the first.
    /// </summary>
    public class CrosspointPane : Grid
    {
        private int _cpCurrentBank;

        public int CpCurrentBank
        {
            get { return _cpCurrentBank; }
            set
            {
                _cpCurrentBank = value;
                for (int i = 0; i < Children.Count; i++)
                {
                    Children[i].Visibility = (i == _cpCurrentBank) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public void CpSwitchBanks()
        {
            CpCurrentBank = (Children.Count == 0) ? 0 : (_cpCurrentBank + 1) % Children.Count;
        }
    }
}
