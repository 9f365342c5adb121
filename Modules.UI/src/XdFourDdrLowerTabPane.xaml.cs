#region

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Components.UI.LiveStory;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Views;

#endregion

namespace Modules.UI {

    /// <summary>
    /// Interaction logic for XdFourDDRLowerTabPane.xaml
    /// </summary>
    public partial class XdFourDdrLowerTabPane : LowerTabPane, IAutomationLateInit, IShortcutProvider, IViewStateRequester, IVirtualInputsContainer {

        /// <summary>
        /// Set once the audio tab offset has been applied, so later Loaded events leave the margin
        /// alone.
        /// </summary>
        private bool _IsLoaded = false; // this is used because OnLoaded(...) was called twice for the Primary

        public XdFourDdrLowerTabPane() {
            InitializeComponent();
            DataContext = this;

            //Allows the XDesigner to render
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            // Each deck is handed to the story control so automated playback can drive it;
            // m_automationEnabled is read here, before InitLowerTabPane runs.
            if (m_automationEnabled) {
                liveStory.AddDDR(DDR1);
                liveStory.AddDDR(DDR2);
                liveStory.AddDDR(DDR3);
                liveStory.AddDDR(DDR4);
            } else {
                // Without automation both the story tab and its disabled spacer are removed from
                // the right tabs, and the fields are nulled so no later code reaches a detached
                // tab.
                RightTabControl.Items.Remove(LiveStoryTab);
                LiveStoryTab = null;
                RightTabControl.Items.Remove(LiveStorySpacerTab);
                LiveStorySpacerTab = null;
            }
            InitLowerTabPane();
            //kludge to fix tab offset -- calc width of left tabs and set tab panel margin to width to position first tab directly below
            Loaded += OnLowerTabPaneLoaded;
        }
        
        /// <summary>
        /// Automation delays its entity initialization until after requested by the linked application
        /// Must be called by linked application only at correct time in its lifecycle
        /// </summary>
        public void LateInit() {
            liveStory.LateInit();
        }

        public void OnLowerTabPaneLoaded(object sender, RoutedEventArgs e) {
            if (!_IsLoaded) {
                // Example: the three left tabs are 90 wide each, so the audio tab panel gets a
                // left margin of 270 and its first tab sits just past them.
                double tabWidth = 0;
             
                // get the sum of the overlays tabs widths
                foreach (FrameworkElement tabItem in LeftTabControl.Items)
                    tabWidth += tabItem.Width;

                // The template must be applied before FindName, or the named panel does not exist
                // yet and the lookup returns null.
                TabControl_Audio.ApplyTemplate();
                FrameworkElement tabPanel = TabControl_Audio.Template.FindName("LeftAlignTabControlTemplateTabPanel", TabControl_Audio) as FrameworkElement;

                // If the template holds no panel by that name, the margin is left unchanged and
                // the pane is still marked as loaded.
                if (tabPanel != null)
                    tabPanel.Margin = new Thickness(tabWidth, tabPanel.Margin.Top, tabPanel.Margin.Right, tabPanel.Margin.Bottom);
                _IsLoaded = true;  
            }
        }

        public override OnyxLowerTabItem AudioMixerTabControl {
            get { return AudiomixerTab; }
        }

        public override OnyxLowerTabItem BuffersTabControl {
            get { return BuffersTab; }
        }

        public override FrameBufferBin BuffersControl {
            get { return TheFrameBufferControl; }
        }

        public override TabControl TabControlLeft {
            get { return LeftTabControl; }
        }

        public override TabControl TabControlRight {
            get { return RightTabControl; }
        }
        public override TabControl TabControlAudio {
          get { return TabControl_Audio; }
        }
    }
}
