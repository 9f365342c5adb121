/*
 * A WPF user control that edits four genlock values: an enabled flag, a phase offset and the
 * vertical and horizontal frame delays. When a property setter sees a new value, it raises
 * PropertyChanged and copies all four values into one static OutputSettings object that every
 * instance shares. It repeats that copy until ChangedAndSync reports success. At construction,
 * values are loaded from the "ExtOutGenlockSettings" session group, except in the designer. They
 * are written back to the session only when editing finishes or when defaults are restored.
 */
using Components.UI.Config;
using Framework.UI.Video.External;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Components.UI.Ext.Controls
{
    /// <summary>
    /// Interaction logic for ExtOutputGenlockControl.xaml
    /// </summary>
    public partial class ExtOutputGenlockControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every instance of the control writes to the same output settings object. The
        /// static constructor creates it once, before first use.
        /// </summary>
        private static OutputSettings m_ExtOutputSettings;
        private bool m_GenlockEnabled = false;
        private ulong m_PhaseOffset = 0;
        private double m_VerticalFrameDelay = 0;
        private double m_HorizontalFrameDelay = 0;

        

        static ExtOutputGenlockControl()
        {
            if (m_ExtOutputSettings == null)
            {
                m_ExtOutputSettings = new OutputSettings("ext.output");
            }
        }

        public ExtOutputGenlockControl()
        {
            InitializeComponent();
            // Init runs after InitializeComponent. Each value it loads goes through a setter, so
            // any loaded value that differs from the field default is also pushed to the output
            // settings.
            this.Init();
        }

        public bool GenlockEnabled
        {
            get { return m_GenlockEnabled; }
            set
            {
                // The equality check means a binding that writes back the same value causes no
                // notification and no resync.
                if (this.m_GenlockEnabled == value)
                {
                    return;
                }
                this.m_GenlockEnabled = value;
                this.NotifyPropertyChanged("GenlockEnabled");

                // Pushes all four current fields, not only the one that changed.
                SetExtOutputGenlockSettingsFC4();
            }
        }

        public ulong PhaseOffset
        {
            get { return m_PhaseOffset; }
            set
            {
                if (this.m_PhaseOffset == value)
                {
                    return;
                }
                this.m_PhaseOffset = value;
                this.NotifyPropertyChanged("PhaseOffset");

                SetExtOutputGenlockSettingsFC4();
            }
        }


        public double VerticalFrameDelay
        {
            get { return m_VerticalFrameDelay; }
            set
            {
                if (this.m_VerticalFrameDelay == value)
                {
                    return;
                }
                this.m_VerticalFrameDelay = value;
                this.NotifyPropertyChanged("VerticalFrameDelay");

                SetExtOutputGenlockSettingsFC4();
            }

        }


        public double HorizontalFrameDelay
        {
            get { return m_HorizontalFrameDelay; }
            set
            {
                if (this.m_HorizontalFrameDelay == value)
                {
                    return;
                }
                this.m_HorizontalFrameDelay = value;
                this.NotifyPropertyChanged("HorizontalFrameDelay");

                SetExtOutputGenlockSettingsFC4();
            }

        }

        /// <summary>
        /// Apart from RestoreGenlockDefaults, this is the only place the values are written to the
        /// session; the property setters update the output settings but not the stored session
        /// values.
        /// </summary>
        private void OnFinishedEditing(object sender, EventArgs e)
        {
            SaveGenlockSettings();
        }

        /// <summary>
        /// A press on any FrameworkElement sender switches genlock on, and the setter pushes the
        /// settings at once. e.Handled is not set, so the press still reaches the element.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement))
            {
                return;
            }

            this.GenlockEnabled = true;
        }

        /// <summary>
        /// Each assignment that changes a value runs its own sync, so a reset can push the settings
        /// up to four times before the final save.
        /// </summary>
        private void RestoreGenlockDefaults(object sender, RoutedEventArgs e)
        {
            this.GenlockEnabled = false;
            this.PhaseOffset = 0;
            this.VerticalFrameDelay = 0;
            this.HorizontalFrameDelay = 0;
            SaveGenlockSettings();
        }

        private void Init()
        {
            // In the designer there is no session to read, so the fields keep their defaults.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            LoadGenlockSettings();
        }

        #region Settings Support

        private void LoadGenlockSettings()
        {
            // A missing or empty attribute leaves the field unchanged. Malformed text throws:
            // bool.Parse rejects anything other than true or false, and Convert rejects
            // non-numeric text.
            String strGenlockEnabled = SessionHandler.GetSessionHandler().GetAttribute("Enabled", "ExtOutGenlockSettings");

            if (!string.IsNullOrEmpty(strGenlockEnabled))
            {
                this.GenlockEnabled = bool.Parse(strGenlockEnabled);
            }

            String strPhaseOffset = SessionHandler.GetSessionHandler().GetAttribute("PhaseOffset", "ExtOutGenlockSettings");

            if (!string.IsNullOrEmpty(strPhaseOffset))
            {
                this.PhaseOffset = Convert.ToUInt64(strPhaseOffset);
            }

            String strVDelay = SessionHandler.GetSessionHandler().GetAttribute("VerticalFrameDelay", "ExtOutGenlockSettings");

            if (!string.IsNullOrEmpty(strVDelay))
            {
                this.VerticalFrameDelay = Convert.ToDouble(strVDelay);
            }

            String strHDelay = SessionHandler.GetSessionHandler().GetAttribute("HorizontalFrameDelay", "ExtOutGenlockSettings");

            if (!string.IsNullOrEmpty(strHDelay))
            {
                this.HorizontalFrameDelay = Convert.ToDouble(strHDelay);
            }
        }

        /// <summary>
        /// Each value is stored as its ToString text, which LoadGenlockSettings parses back with
        /// bool.Parse and Convert.
        /// </summary>
        private void SaveGenlockSettings()
        {
            SessionHandler.GetSessionHandler().SetAttribute("Enabled", GenlockEnabled.ToString(), "ExtOutGenlockSettings", true);
            SessionHandler.GetSessionHandler().SetAttribute("PhaseOffset", PhaseOffset.ToString(), "ExtOutGenlockSettings", true);
            SessionHandler.GetSessionHandler().SetAttribute("VerticalFrameDelay", VerticalFrameDelay.ToString(), "ExtOutGenlockSettings", true);
            SessionHandler.GetSessionHandler().SetAttribute("HorizontalFrameDelay", HorizontalFrameDelay.ToString(), "ExtOutGenlockSettings", true);

        }

        private void SetExtOutputGenlockSettingsFC4()
        {
            if (m_ExtOutputSettings == null)
            {
                return;
            }

            // The loop writes all four fields again after every false result from
            // ChangedAndSync(null), and exits only when it returns true.
            do
            {
                m_ExtOutputSettings.GenlockType.GenlockEnabled = m_GenlockEnabled;
                m_ExtOutputSettings.GenlockType.GenlockOffset = m_PhaseOffset;
                m_ExtOutputSettings.GenlockType.VerticalFrameDelay = m_VerticalFrameDelay;
                m_ExtOutputSettings.GenlockType.HorizontalFrameDelay = m_HorizontalFrameDelay;
            }
            while (!m_ExtOutputSettings.ChangedAndSync(null));
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
}
