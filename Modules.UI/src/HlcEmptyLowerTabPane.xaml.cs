/*
 * Lower tab pane that has no audio mixer or buffer members and takes its three tab controls from
 * its XAML; the constructor loads that XAML, binds the pane to itself and initializes the pane
 * only outside the designer.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Components.UI.Switcher;
using Components.UI.Styles;

namespace Modules.UI
{
    /// <summary>
    /// Interaction logic for HlcEmptyLowerTabPane.xaml
    /// </summary>
    public partial class HlcEmptyLowerTabPane : LowerTabPane
    {
        #region Properties

        /// <summary>
        /// This override and the next two return null because this pane defines no such elements.
        /// </summary>
        public override OnyxLowerTabItem AudioMixerTabControl
        {
            get { return null; }
        }

        public override OnyxLowerTabItem BuffersTabControl
        {
            get { return null; }
        }

        public override FrameBufferBin BuffersControl
        {
            get { return null; }
        }

        public override TabControl TabControlLeft
        {
            get { return LeftTabControl; }
        }

        public override TabControl TabControlRight
        {
            get { return RightTabControl; }
        }

        public override TabControl TabControlAudio
        {
            get { return TabControl_Audio; }
        }
        #endregion

        #region Constructor

        public HlcEmptyLowerTabPane()
        {
            // Runs first so that the named controls returned above are set before
            // InitLowerTabPane.
            InitializeComponent();
            DataContext = this;
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitLowerTabPane();
        }
        #endregion
    }
}
