/*
 * Lower tab pane with no content: each of its six overrides returns null, and it loads no XAML.
 */
using System.Windows.Controls;
using Components.UI.Styles;
using Components.UI.Switcher;

namespace Modules.UI
{
    public class HlcLowerTabPaneStub : LowerTabPane
    {
        #region Properties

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
            get { return null; }
        }

        public override TabControl TabControlRight
        {
            get { return null; }
        }

        public override TabControl TabControlAudio
        {
            get { return null; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Unlike the XAML-backed pane, this calls InitLowerTabPane directly, with no
        /// InitializeComponent call and no design-mode check, so every tab control and element it
        /// sees is null.
        /// </summary>
        public HlcLowerTabPaneStub()
        {
            InitLowerTabPane();
        }
        #endregion
    }
}
