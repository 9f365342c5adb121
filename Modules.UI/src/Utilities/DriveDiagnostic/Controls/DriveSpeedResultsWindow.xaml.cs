/*
 * Hosts the drive speed test dialog, passing the panel's Start, Cancel and other actions to a
 * DriveDiagnosticsConfiguration and showing a wait cursor until that object reports the test
 * complete.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Modules.UI.Utilities.DriveDiagnostic.Models;

using Components.UI.WindowedControls;

namespace Modules.UI.Utilities.DriveDiagnostic.Controls
{
    public partial class DriveSpeedResultsWindow : Window
    {
        /// <summary>
        /// The default value is one instance created at registration and shared by every window
        /// that never sets the property; creating it also runs that type's static drive scan.
        /// </summary>
        private static readonly DependencyProperty DriveDiagnosticsProperty =
           DependencyProperty.Register("DriveDiagnostics", typeof(DriveDiagnosticsConfiguration), typeof(DriveSpeedResultsWindow), new PropertyMetadata(new DriveDiagnosticsConfiguration()));

        public DriveDiagnosticsConfiguration DriveDiagnostics
        {
            get { return (DriveDiagnosticsConfiguration)GetValue(DriveDiagnosticsProperty); }
            set { SetValue(DriveDiagnosticsProperty, value); }
        }

        public bool FirstRun
        {
            get; set;
        } = true;

        public DriveSpeedResultsWindow()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Handlers are attached only at run time, so the designer never subscribes to
            // visibility or DiagnosticsPanel events.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                IsVisibleChanged += OnVisibilityChanged;
                DiagnosticsPanel.DialogActionEvent += OnDiagnosticsPanelActionEvent;
            }

            base.OnInitialized(e);
        }

        private void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// With a null DriveDiagnostics every action is ignored. Any action other than Start or
        /// Cancel hides the window instead of closing it.
        /// </summary>
        void OnDiagnosticsPanelActionEvent(object sender, DialogActionType Response)
        {
            if (DriveDiagnostics != null)
            {
                switch (Response)
                {
                    case DialogActionType.Start:
                        Cursor = Cursors.Wait;
                        DriveDiagnostics.StartDriveDiagnostics(DriveDiagnostics.DiagnosticProperties.SelectedDriveRoot);
                        // Removing before adding keeps a single subscription when Start is pressed
                        // repeatedly; completion is posted back to this UI thread, so it can't run
                        // before this handler returns and subscribes.
                        DriveDiagnostics.OnCompleteEvent -= OnDriveDiagnosticCompleteEvent;
                        DriveDiagnostics.OnCompleteEvent += OnDriveDiagnosticCompleteEvent;
                        break;

                    case DialogActionType.Cancel:
                        DriveDiagnostics.CancelDriveDiagnostics();
                        break;

                    default:
                        Hide();
                        break;
                }
            }
        }

        /// <summary>
        /// Restores the cursor and unsubscribes, so each Start must subscribe again.
        /// </summary>
        private void OnDriveDiagnosticCompleteEvent(object sender)
        {
            Cursor = Cursors.Arrow;
            DriveDiagnostics.OnCompleteEvent -= OnDriveDiagnosticCompleteEvent;
        }
    }
}
