namespace Components.UI.AudioMixer
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Shapes;
    
    
    /// <summary>
    /// OutputPane
    /// </summary>
    public partial class OutputPane : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        internal Components.UI.AudioMixer.OutputPane TheOutputPane;
        internal System.Windows.Media.Animation.BeginStoryboard GearSlideOFF_BeginStoryboard1;
        internal System.Windows.Media.Animation.BeginStoryboard HeaderRollON_BeginStoryboard;
        internal System.Windows.Media.Animation.BeginStoryboard HeaderRollOFF_BeginStoryboard;
        internal System.Windows.Controls.Grid InputColumnGrid;
        internal System.Windows.Shapes.Rectangle Fader_Bkg;
        internal System.Windows.Shapes.Rectangle OutputColor_BG;
        internal System.Windows.Controls.Grid Header;
        internal System.Windows.Shapes.Rectangle rectangle;
        internal System.Windows.Controls.Grid Static_Label;
        internal System.Windows.Controls.TextBlock Label2;
        internal System.Windows.Controls.Grid Header_Slide_Stack;
        internal System.Windows.Controls.TextBlock Label;
        internal System.Windows.Controls.Grid Gear_grid;
        internal Components.UI.Styles.OnyxToggleButton ConfigGear;
        internal System.Windows.Shapes.Rectangle OutputColor_BG1;
        internal System.Windows.Controls.StackPanel top_stack;
        internal System.Windows.Controls.Grid Mute_Grid;
        internal Components.UI.Styles.OnyxToggleButton Mute;
        internal Components.UI.AudioMixer.SingleFaderControl Fader;
        internal System.Windows.Controls.Primitives.UniformGrid solo_talk;
        internal Components.UI.Styles.OnyxToggleButton Solo;
        internal Components.UI.Styles.OnyxToggleButton Talk;
        private bool _contentLoaded;
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Components.UI.AudioMixer;component/outputpane.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\OutputPane.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.TheOutputPane = ((Components.UI.AudioMixer.OutputPane)(target));
            return;
            case 2:
            this.GearSlideOFF_BeginStoryboard1 = ((System.Windows.Media.Animation.BeginStoryboard)(target));
            return;
            case 3:
            this.HeaderRollON_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
            return;
            case 4:
            this.HeaderRollOFF_BeginStoryboard = ((System.Windows.Media.Animation.BeginStoryboard)(target));
            return;
            case 5:
            this.InputColumnGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 6:
            this.Fader_Bkg = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 7:
            this.OutputColor_BG = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 8:
            this.Header = ((System.Windows.Controls.Grid)(target));
            return;
            case 9:
            this.rectangle = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 10:
            this.Static_Label = ((System.Windows.Controls.Grid)(target));
            return;
            case 11:
            this.Label2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            this.Header_Slide_Stack = ((System.Windows.Controls.Grid)(target));
            return;
            case 13:
            this.Label = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 14:
            this.Gear_grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 15:
            this.ConfigGear = ((Components.UI.Styles.OnyxToggleButton)(target));
            
            #line 621 "..\..\OutputPane.xaml"
            this.ConfigGear.Click += new System.Windows.RoutedEventHandler(this.OnGearClicked);
            
            #line default
            #line hidden
            return;
            case 16:
            this.OutputColor_BG1 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 17:
            this.top_stack = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 18:
            this.Mute_Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 19:
            this.Mute = ((Components.UI.Styles.OnyxToggleButton)(target));
            return;
            case 20:
            this.Fader = ((Components.UI.AudioMixer.SingleFaderControl)(target));
            return;
            case 21:
            this.solo_talk = ((System.Windows.Controls.Primitives.UniformGrid)(target));
            return;
            case 22:
            this.Solo = ((Components.UI.Styles.OnyxToggleButton)(target));
            return;
            case 23:
            this.Talk = ((Components.UI.Styles.OnyxToggleButton)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
