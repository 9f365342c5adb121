/*
 * A taskbar button for one managed app, which binds its label, icon and running indicator to its
 * own properties through DataContext = this. It takes the name and icon URI from the app model and
 * follows the model's IsRunningChanged event to show or hide the running indicator. On click, it
 * asks the model to launch, normalize or minimize the app relative to the hosting window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Components.UI.VideoControls.Verdi
{
    public partial class ZalviriaIcon : Button, System.ComponentModel.INotifyPropertyChanged
    {
        public readonly ZalviriaAppModel ParentModel;

        private string m_buttonText;
        private ImageSource m_buttonImageSrc;
        private Visibility m_buttonStatusVisibility;
        
        public ZalviriaIcon(ZalviriaAppModel parent)
        {
            InitializeComponent();
            ParentModel = parent;
            ParentModel.IsRunningChanged += Parent_IsRunningChanged;
            // The icon URI string is converted into an ImageSource by the standard WPF converter.
            ButtonImageSrc = (ImageSource)new ImageSourceConverter().ConvertFromString(ParentModel.IconURI);
            // Applies the model's current state right away instead of waiting for the next change.
            // Because the handler queues its work, the indicator keeps the default
            // Visibility.Visible until the dispatcher runs it.
            Parent_IsRunningChanged(this, ParentModel.IsRunning);
            Click += ZalviriaIcon_Click;
            // We want it to toggle between normal and minimized depending on the state of
            // the process if it is already running
            DataContext = this;
            ButtonText = ParentModel.DisplayName;
        }
        
        void ZalviriaIcon_Click(object sender, RoutedEventArgs e)
        {
            // Window.GetWindow returns the window containing this button, which is passed to the
            // model as the reference window.
            ParentModel.LaunchNormalizeOrMinimize(Window.GetWindow(this));
        }
        
        
        private void Parent_IsRunningChanged(object sender, bool e)
        {
            // Queued on the button's dispatcher, so the property changes on the UI thread
            // whichever thread raises the event.
            Dispatcher.BeginInvoke(new System.Action(() => 
            {
                if (e)
                    ButtonStatusVisibility = Visibility.Visible;
                else
                    ButtonStatusVisibility = Visibility.Hidden;
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        #region INPC

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }

        #endregion
        
        #region Properties

        #region ButtonText
        public string ButtonText
        {
            get { return m_buttonText; }
            set
            {
                // If we have same text - no update
                if (!string.IsNullOrEmpty(m_buttonText) && m_buttonText.Equals(value))
                    return;

                m_buttonText = value;
                NotifyPropertyChanged("ButtonText");
            }
        }
        #endregion
        
        #region ButtonImageSrc
        public ImageSource ButtonImageSrc
        {
            get { return m_buttonImageSrc; }
            set
            {
                // If we have same value - no update
                if (m_buttonImageSrc == value)
                    return;

                m_buttonImageSrc = value;
                NotifyPropertyChanged("ButtonImageSrc");
            }
        }
        #endregion
        
        #region ButtonStatusVisibility

        public Visibility ButtonStatusVisibility
        {
            get { return m_buttonStatusVisibility; }
            set
            {
                // If we have same value - no update
                if (m_buttonStatusVisibility == value)
                    return;

                m_buttonStatusVisibility = value;
                NotifyPropertyChanged("ButtonStatusVisibility");
            }
        }
        #endregion
        #endregion
    }
}
