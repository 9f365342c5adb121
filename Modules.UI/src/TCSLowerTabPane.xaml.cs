#region

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Components.UI.LiveStory;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Views;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;

#endregion

namespace Modules.UI {

    /// <summary>
    /// Interaction logic for TCSLowerTabPane.xaml
    /// </summary>

    public partial class TCSLowerTabPane : LowerTabPane, IAutomationLateInit, IShortcutProvider, IViewStateRequester, IVirtualInputsContainer {

        public TCSLowerTabPane() {
            InitializeComponent();
            DataContext = this;

            // Subscribed before the design-mode return, so the handler is attached in the designer
            // too.
            TabChangedTCS += TCSLowerTabPane_TabChangedTCS;

            //Allows the XDesigner to render
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            InitLowerTabPane();

            // On this product model the buffers and audio tabs are collapsed; they stay in the
            // tree, so the overridden properties still return them.
            if (Access.ProductType() == ProductType.TCS2020) {
                this.BuffersTabControl.Visibility = Visibility.Collapsed;
                this.AudioMixerTabControl.Visibility = Visibility.Collapsed;
            }
            // Both decks share one tab here, so each is registered by name against that tab
            // instead of through a tab of its own.
            ManuallyRegisterDDR(DDRsTab, "DDR1");
            ManuallyRegisterDDR(DDRsTab, "DDR2");
        }

        /// <summary>
        /// Collapses every tab control in the top grid and then shows only the one the event
        /// passes, so one control is visible at a time. The loop casts each grid child to
        /// TabControl, so the grid must hold only tab controls.
        /// </summary>
        private void TCSLowerTabPane_TabChangedTCS(object sender, TabControl e) {
            // The visibility of all the particular CSC tab control should be collapsed in order to show the DDRs in TCS2020 product type    
            foreach (TabControl tabControl in topLevelGrid.Children)
                tabControl.Visibility = Visibility.Collapsed;

            // Updating the visibility of the selected tabControl sent by Event
            e.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Automation delays its entity initialization until after requested by the linked application
        /// Must be called by linked application only at correct time in its lifecycle
        /// </summary>
        public void LateInit() {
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
