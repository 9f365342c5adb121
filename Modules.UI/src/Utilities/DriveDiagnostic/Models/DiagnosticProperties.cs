using System;
using System.Collections.ObjectModel;
using Framework.Publishing;

namespace Modules.UI.Utilities.DriveDiagnostic.Models
{
    /// <summary>
    /// What the drive test shows: the drives, the one selected, whether a test runs, and the
    /// results for 1080p60 and 2160p60.
    /// </summary>
    public class DiagnosticProperties : BaseNotifier
    {
        private string m_SelectedDriveRoot;
        private bool m_IsCurrentlyTesting;

        /// <summary>
        /// Raised when the selected drive changes, or on every set while ForceNotifications is on.
        /// </summary>
        public event EventHandler SelectedDriveRootChangedEvent;

        public ObservableCollection<string> HardDriveCollection { get; } = new ObservableCollection<string>();
        public DiagnosticResults FHD60Results { get; } = new DiagnosticResults();
        public DiagnosticResults UHD60Results { get; } = new DiagnosticResults();

        public string SelectedDriveRoot
        {
            get { return m_SelectedDriveRoot; }
            set
            {
                if (!ForceNotifications && value == m_SelectedDriveRoot)
                    return;
                m_SelectedDriveRoot = value;
                NotifyPropertyChanged("SelectedDriveRoot");
                SelectedDriveRootChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsCurrentlyTesting
        {
            get { return m_IsCurrentlyTesting; }
            set { m_IsCurrentlyTesting = value; NotifyPropertyChanged("IsCurrentlyTesting"); }
        }
    }

    /// <summary>
    /// The texts and ratios shown for one test mode.
    /// </summary>
    public class DiagnosticResults : BaseNotifier
    {
        private string m_TestMode;
        private string m_RecordingTimeInfoText;
        private string m_StreamsInfoText;
        private float m_RecordingTimeRatio;
        private float m_StreamNumberRatio;

        public string TestMode
        {
            get { return m_TestMode; }
            set { m_TestMode = value; NotifyPropertyChanged("TestMode"); }
        }

        public string RecordingTimeInfoText
        {
            get { return m_RecordingTimeInfoText; }
            set { m_RecordingTimeInfoText = value; NotifyPropertyChanged("RecordingTimeInfoText"); }
        }

        public string StreamsInfoText
        {
            get { return m_StreamsInfoText; }
            set { m_StreamsInfoText = value; NotifyPropertyChanged("StreamsInfoText"); }
        }

        public float RecordingTimeRatio
        {
            get { return m_RecordingTimeRatio; }
            set { m_RecordingTimeRatio = value; NotifyPropertyChanged("RecordingTimeRatio"); }
        }

        public float StreamNumberRatio
        {
            get { return m_StreamNumberRatio; }
            set { m_StreamNumberRatio = value; NotifyPropertyChanged("StreamNumberRatio"); }
        }
    }
}
