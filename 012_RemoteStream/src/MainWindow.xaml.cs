using System;
using System.Collections.Generic;
using System.Windows;
using Components.UI.RemoteStreaming;

namespace RemoteStream
{
    /// <summary>
    /// The main window: one stream input per input of the App, each feeding the stream controller
    /// of the same index, and the STREAM button.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly List<StreamInputViewModel> m_inputs = new List<StreamInputViewModel>();

        public MainWindow(App app)
        {
            StreamingConfiguration.Initialize(app.NumInputs);
            for (int i = 0; i < app.NumInputs; i++)
                m_inputs.Add(new StreamInputViewModel(i) { StreamController = StreamingConfiguration.GetControllerFromIndex(i) });

            InitializeComponent();
            InputList.ItemsSource = m_inputs;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            StreamingConfiguration.StopAll();
            StreamingConfiguration.Save();
        }
    }
}
