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
    /// OutputAudioConfigPanel
    /// </summary>
    public partial class OutputAudioConfigPanel : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        internal Components.UI.AudioMixer.OutputAudioConfigPanel TheAudioConfigPanel;
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Shapes.Rectangle TabBkg;
        internal System.Windows.Controls.Border Top_Header_BG;
        internal System.Windows.Controls.Border Bottom_Header_BG;
        internal System.Windows.Controls.Border Tab_Color_Border_Copy;
        internal System.Windows.Controls.Grid Equalizer_Grid;
        internal System.Windows.Shapes.Rectangle BG_rect3;
        internal System.Windows.Controls.Grid Header_grid;
        internal System.Windows.Controls.CheckBox EqEnabledCheckbox;
        internal System.Windows.Controls.Grid EQ_layout_grid;
        internal Components.UI.Controls.RangeAnimator EQSlider_1;
        internal Components.UI.Controls.RangeAnimator EQSlider_2;
        internal Components.UI.Controls.RangeAnimator EQSlider_3;
        internal Components.UI.Controls.RangeAnimator EQSlider_4;
        internal Components.UI.Controls.RangeAnimator EQSlider_5;
        internal Components.UI.Controls.RangeAnimator EQSlider_6;
        internal Components.UI.Controls.RangeAnimator EQSlider_7;
        internal System.Windows.Controls.Grid AgcGrid;
        internal System.Windows.Controls.CheckBox AgcEnabledCheckbox;
        internal System.Windows.Controls.Grid Compressor_Limiter_Grid;
        internal System.Windows.Shapes.Rectangle BG_rect3_Copy;
        internal System.Windows.Controls.Grid Header_grid_Copy;
        internal System.Windows.Controls.CheckBox CompressorEnabledCheckbox;
        internal Components.UI.Controls.RangeAnimator CompKnob_1;
        internal Components.UI.Controls.RangeAnimator CompKnob_2;
        internal Components.UI.Controls.RangeAnimator CompKnob_3;
        internal Components.UI.Controls.RangeAnimator CompKnob_4;
        internal Components.UI.Controls.RangeAnimator CompKnob_5;
        internal System.Windows.Controls.Grid ExtOutputContainer;
        internal System.Windows.Controls.Grid Header_grid_Copy2;
        internal System.Windows.Controls.StackPanel ExtOutputRoutingStack;
        internal Components.UI.Controls.UserChangedComboBox ExtAudioOutputCombo;
        internal System.Windows.Controls.Grid ExtAudioOutFormatSP;
        internal Components.UI.Controls.UserChangedComboBox ExtAudioOutFormatCombo;
        internal Components.UI.Styles.OnyxButton AudioConfigClose;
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
            System.Uri resourceLocater = new System.Uri("/Components.UI.AudioMixer;component/outputaudioconfigpanel.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\OutputAudioConfigPanel.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.TheAudioConfigPanel = ((Components.UI.AudioMixer.OutputAudioConfigPanel)(target));
            return;
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.TabBkg = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 4:
            this.Top_Header_BG = ((System.Windows.Controls.Border)(target));
            return;
            case 5:
            this.Bottom_Header_BG = ((System.Windows.Controls.Border)(target));
            return;
            case 6:
            this.Tab_Color_Border_Copy = ((System.Windows.Controls.Border)(target));
            return;
            case 7:
            this.Equalizer_Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 8:
            this.BG_rect3 = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 9:
            this.Header_grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 10:
            this.EqEnabledCheckbox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 11:
            this.EQ_layout_grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 12:
            this.EQSlider_1 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 150 "..\..\OutputAudioConfigPanel.xaml"
            this.EQSlider_1.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnEqDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 13:
            this.EQSlider_2 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 169 "..\..\OutputAudioConfigPanel.xaml"
            this.EQSlider_2.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnEqDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 14:
            this.EQSlider_3 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 188 "..\..\OutputAudioConfigPanel.xaml"
            this.EQSlider_3.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnEqDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 15:
            this.EQSlider_4 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 207 "..\..\OutputAudioConfigPanel.xaml"
            this.EQSlider_4.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnEqDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 16:
            this.EQSlider_5 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 226 "..\..\OutputAudioConfigPanel.xaml"
            this.EQSlider_5.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnEqDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 17:
            this.EQSlider_6 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 245 "..\..\OutputAudioConfigPanel.xaml"
            this.EQSlider_6.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnEqDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 18:
            this.EQSlider_7 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 264 "..\..\OutputAudioConfigPanel.xaml"
            this.EQSlider_7.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnEqDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 19:
            this.AgcGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 20:
            this.AgcEnabledCheckbox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 21:
            this.Compressor_Limiter_Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 22:
            this.BG_rect3_Copy = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 23:
            this.Header_grid_Copy = ((System.Windows.Controls.Grid)(target));
            return;
            case 24:
            this.CompressorEnabledCheckbox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 25:
            this.CompKnob_1 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 402 "..\..\OutputAudioConfigPanel.xaml"
            this.CompKnob_1.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnCompDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 26:
            this.CompKnob_2 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 412 "..\..\OutputAudioConfigPanel.xaml"
            this.CompKnob_2.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnCompDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 27:
            this.CompKnob_3 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 422 "..\..\OutputAudioConfigPanel.xaml"
            this.CompKnob_3.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnCompDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 28:
            this.CompKnob_4 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 432 "..\..\OutputAudioConfigPanel.xaml"
            this.CompKnob_4.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnCompDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 29:
            this.CompKnob_5 = ((Components.UI.Controls.RangeAnimator)(target));
            
            #line 442 "..\..\OutputAudioConfigPanel.xaml"
            this.CompKnob_5.DeltaChanged += new System.EventHandler<Components.UI.Controls.DeltaEventArgs>(this.OnCompDeltaChanged);
            
            #line default
            #line hidden
            return;
            case 30:
            this.ExtOutputContainer = ((System.Windows.Controls.Grid)(target));
            return;
            case 31:
            this.Header_grid_Copy2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 32:
            this.ExtOutputRoutingStack = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 33:
            this.ExtAudioOutputCombo = ((Components.UI.Controls.UserChangedComboBox)(target));
            
            #line 483 "..\..\OutputAudioConfigPanel.xaml"
            this.ExtAudioOutputCombo.SelectionChangedByUser += new System.EventHandler<System.EventArgs>(this.OnAudioRoutingSourceChangedByUser);
            
            #line default
            #line hidden
            return;
            case 34:
            this.ExtAudioOutFormatSP = ((System.Windows.Controls.Grid)(target));
            return;
            case 35:
            this.ExtAudioOutFormatCombo = ((Components.UI.Controls.UserChangedComboBox)(target));
            
            #line 499 "..\..\OutputAudioConfigPanel.xaml"
            this.ExtAudioOutFormatCombo.SelectionChangedByUser += new System.EventHandler<System.EventArgs>(this.OnAudioRoutingFormatChangedByUser);
            
            #line default
            #line hidden
            return;
            case 36:
            this.AudioConfigClose = ((Components.UI.Styles.OnyxButton)(target));
            
            #line 517 "..\..\OutputAudioConfigPanel.xaml"
            this.AudioConfigClose.Click += new System.Windows.RoutedEventHandler(this.OnCloseClicked);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}
