using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Components.UI.LiveStory;
using Components.UI.Services.Interfaces.Entities;

namespace Modules.UI
{
    public partial class XdTwoDdrLowerTabPane : LowerTabPane, IAutomationLateInit, IShortcutProvider, IViewStateRequester, Components.UI.Switcher.Interfaces.Views.IVirtualInputsContainer
    {
        private bool _IsLoaded = false;

        public XdTwoDdrLowerTabPane()
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            // Set the children visible element's datacontext to this
            this.DataContext = this;

            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;

            // A column missing from the switcher's column list hides its graphics tab, so the tab
            // count shown follows the configured columns.
            if (Components.UI.Switcher.Switcher.TheColumnList.GetColumnById("gfx1") == null) GFX1_Tab.Visibility = Visibility.Collapsed;
            if (Components.UI.Switcher.Switcher.TheColumnList.GetColumnById("gfx2") == null) GFX2_Tab.Visibility = Visibility.Collapsed;

            //The DDR are added to the liveStory as a means of obtaining makeItems.  They are not automated.
            if (m_automationEnabled)
            {
                liveStory.AddDDR(DDR1);
                liveStory.AddDDR(DDR2);
            }
            else
            {
                // With automation off, the story tab and its spacer are taken out of the right tab
                // control and the fields are set to null, so later code must check them before
                // use.
                RightTabControl.Items.Remove(LiveStoryTab);
                LiveStoryTab = null;
                RightTabControl.Items.Remove(LiveStorySpacerTab);
                LiveStorySpacerTab = null;
            }
            // Runs after the tabs are removed, so the base setup sees only the tabs that stay.
            InitLowerTabPane();

            // Tab widths and the audio control's template are only ready once loaded, so the audio
            // tab layout waits for this event.
            this.Loaded += new RoutedEventHandler(OnLowerTabPaneLoaded);
            // End of user code.
        }

        public void LateInit()
        {
            liveStory.LateInit();
        }

        public void OnLowerTabPaneLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the pane is put back in the tree; the flag keeps the
            // margin from being applied twice.
            if (!_IsLoaded)
            {
                //Size Move the audio mixer tabs to right after the left tabs.
                double LeftTabSize = 0;
                //Get the list of all left tabs and get total width.
                foreach (FrameworkElement theTab1 in LeftTabControl.Items)
                {
                    // Collapsed tabs still count here, since Width is read regardless of
                    // Visibility.
                    LeftTabSize += theTab1.Width;
                }

                // The template part can only be found after the template is applied; a template
                // without that named panel leaves the margin unchanged.
                TabControl_Audio.ApplyTemplate();
                FrameworkElement tabPanel = TabControl_Audio.Template.FindName("LeftAlignTabControlTemplateTabPanel", TabControl_Audio) as FrameworkElement;
                if (tabPanel != null)
                    tabPanel.Margin = new Thickness(LeftTabSize, tabPanel.Margin.Top, tabPanel.Margin.Right, tabPanel.Margin.Bottom);

                _IsLoaded = true;
            }
        }

        public override Components.UI.Styles.OnyxLowerTabItem AudioMixerTabControl { get { return AudiomixerTab; } }
        public override Components.UI.Styles.OnyxLowerTabItem BuffersTabControl { get { return BuffersTab; } }
        public override Components.UI.Switcher.FrameBufferBin BuffersControl { get { return TheFrameBufferControl; } }
        public override TabControl TabControlLeft { get { return LeftTabControl; } }
        public override TabControl TabControlRight { get { return RightTabControl; } }
        public override TabControl TabControlAudio { get { return TabControl_Audio; } }
    }
}
