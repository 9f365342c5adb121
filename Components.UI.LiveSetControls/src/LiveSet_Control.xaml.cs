using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Config;
using Microsoft.Win32;

namespace Components.UI.LiveSetControls
{
    /// <summary>
    /// The live set layer of a switcher pane: the preview, the composition combo it hosts, and the
    /// browse, set and fade-to-black buttons.
    /// </summary>
    public partial class LiveSet_Control : UserControl
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(LiveSetModel), typeof(LiveSet_Control), new PropertyMetadata(DP_ModelChanged));

        /// <summary>Hides the buttons, leaving the preview and the combo.</summary>
        public static readonly DependencyProperty ContentOnlyProperty = DependencyProperty.Register("ContentOnly", typeof(bool), typeof(LiveSet_Control), new PropertyMetadata(false, DP_ContentOnlyChanged));

        /// <summary>Where the composition combo sits, moved from its place below the preview.</summary>
        public static readonly DependencyProperty XOffsetProperty = DependencyProperty.Register("XOffset", typeof(double), typeof(LiveSet_Control));
        public static readonly DependencyProperty YOffsetProperty = DependencyProperty.Register("YOffset", typeof(double), typeof(LiveSet_Control));

        public static readonly DependencyProperty CompComboProperty = DependencyProperty.Register("CompCombo", typeof(FrameworkElement), typeof(LiveSet_Control), new PropertyMetadata(DP_CompComboChanged));

        public LiveSet_Control()
        {
            InitializeComponent();
        }

        public event EventHandler SetClicked;

        public event RoutedEventHandler FTBPressed;

        public LiveSetModel Model
        {
            get { return (LiveSetModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public bool ContentOnly
        {
            get { return (bool)GetValue(ContentOnlyProperty); }
            set { SetValue(ContentOnlyProperty, value); }
        }

        public double XOffset
        {
            get { return (double)GetValue(XOffsetProperty); }
            set { SetValue(XOffsetProperty, value); }
        }

        public double YOffset
        {
            get { return (double)GetValue(YOffsetProperty); }
            set { SetValue(YOffsetProperty, value); }
        }

        public FrameworkElement CompCombo
        {
            get { return (FrameworkElement)GetValue(CompComboProperty); }
            set { SetValue(CompComboProperty, value); }
        }

        /// <summary>Picks a live set file from the live set folder and loads it into the model.</summary>
        public void Browse()
        {
            if (Model == null)
                return;
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = "LiveSet (*.liveset)|*.liveset",
                InitialDirectory = DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.LiveSet)
            };
            if (dialog.ShowDialog(Window.GetWindow(this)) == true)
                Model.Load(dialog.FileName);
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            Browse();
        }

        private void Set_Click(object sender, RoutedEventArgs e)
        {
            SetClicked?.Invoke(this, EventArgs.Empty);
        }

        private void FTB_Click(object sender, RoutedEventArgs e)
        {
            FTBPressed?.Invoke(this, e);
        }

        private void Model_InfoChanged(object sender, EventArgs e)
        {
            LiveSetName.Text = Model != null && Model.Info != null ? Path.GetFileNameWithoutExtension(Model.Info.FilePath) : String.Empty;
        }

        private static void DP_ModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LiveSet_Control control = (LiveSet_Control)d;
            if (e.OldValue is LiveSetModel oldModel)
                oldModel.InfoChanged -= control.Model_InfoChanged;
            if (e.NewValue is LiveSetModel newModel)
                newModel.InfoChanged += control.Model_InfoChanged;
            control.Model_InfoChanged(control, EventArgs.Empty);
        }

        private static void DP_ContentOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LiveSet_Control control = (LiveSet_Control)d;
            control.Buttons.Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>The combo grid is hosted here while this layer shows; null takes it out.</summary>
        private static void DP_CompComboChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LiveSet_Control control = (LiveSet_Control)d;
            control.CompComboGrid.Children.Clear();
            if (e.NewValue is FrameworkElement newContent)
                control.CompComboGrid.Children.Add(newContent);
        }
    }
}
