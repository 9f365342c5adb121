/*
 * A confirmation window whose title and message raise change notifications and whose two buttons
 * close it by setting DialogResult: Button_1 sets false and Button_2 sets true. Button handlers
 * are attached in OnInitialized and detached on Unloaded. Both steps, like the constructor's field
 * setup, are skipped in design mode.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Components.UI.Macros.Controls
{
    public partial class ConfirmationDialog : Window, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// The constructor writes these backing fields directly, so their first values raise no
        /// PropertyChanged.
        /// </summary>
        string _DialogTitle;
        string _DialogMessage;

        #endregion

        #region Properties

        public string DialogTitle
        {
            get { return _DialogTitle; }
            set
            {
                string oldValue = _DialogTitle;
                _DialogTitle = value;
                // String != compares contents, so assigning the same text again raises no
                // notification.
                if (_DialogTitle != oldValue)
                {
                    NotifyPropertyChanged("DialogTitle");
                }
            }
        }

        public string DialogMessage
        {
            get { return _DialogMessage; }
            set
            {
                string oldValue = _DialogMessage;
                _DialogMessage = value;
                if (_DialogMessage != oldValue)
                {
                    NotifyPropertyChanged("DialogMessage");
                }
            }
        }

        #endregion

        #region Constructors

        public ConfirmationDialog() : this("", "")
        {
        }
        public ConfirmationDialog(string title, string message)
        {
            // In the designer the fields stay null instead of taking the arguments.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                _DialogMessage = message;
                _DialogTitle = title;
            }

            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Button_1.Click += OnCancelButtonClicked;
                Button_2.Click += OnConfirmButtonClicked;

                Unloaded += new RoutedEventHandler(OnUnloaded);
            }

            base.OnInitialized(e);
        }

        private void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            DialogResult = false;
        }

        private void OnConfirmButtonClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Removes the handlers added in OnInitialized so the buttons no longer call into this
            // window.
            Button_1.Click -= OnCancelButtonClicked;
            Button_2.Click -= OnConfirmButtonClicked;
        }

    }
}
