using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Components.UI.Switcher
{
    /// <summary>
    /// What every switcher panel holds: its view model (bound once the M/E models exist), the
    /// shortcut hub, its source row controls, whether it is the main M/E, and its bank selectors.
    /// </summary>
    public class BaseSwitcherPaneView : UserControl
    {
        protected SwitcherViewModel m_ViewModel;

        protected readonly Shortcuts.Shortcuts m_ShortCuts = Shortcuts.Shortcuts.GetShortcuts();

        /// <summary>The source rows (A-D) in order.</summary>
        protected readonly List<FrameworkElement> m_RowControls = new List<FrameworkElement>();

        public bool IsMain { get; protected set; }

        /// <summary>The shortcut prefix of the bound M/E (its layer prefix); null before binding.</summary>
        public string SwitcherName => m_ViewModel?.SwitcherName.ToString();

        public bool HasCrosspoints { get; protected set; }

        /// <summary>How many source rows the current LiveSet uses.</summary>
        public int SourcesCount { get; protected set; }

        public ToggleButton Bank1 { get; protected set; }

        public ToggleButton Bank2 { get; protected set; }

        public ToggleButton Bank3 { get; protected set; }
    }
}
