using System;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Ext;
using Components.UI.RemoteCapture;
using Components.UI.RemoteStreaming;
using Framework.UI;

namespace RemoteStream
{
    /// <summary>
    /// The main window: one stream input per input of the App, each holding that input's source
    /// controllers (handed on by the remote-capture window) and feeding the stream controller of
    /// the same index, and the STREAM button.
    /// </summary>
    public partial class MainWindow : RemoteCaptureWindow
    {
        public MainWindow(App app)
        {
            m_App = app;
            StreamingConfiguration.Initialize(app.NumInputs);
            SetupExtConfigViewModels();
            foreach (StreamInputViewModel input in ExternalInputViewModels)
                input.StreamController = StreamingConfiguration.GetControllerFromIndex(input.InputNum);
            LoadStreamInputs();

            InitializeComponent();
            InputList.ItemsSource = ExternalInputViewModels;
        }

        protected override ExtInputConfigViewModel CreateExtConfigViewModel(int index)
        {
            return new StreamInputViewModel(index);
        }

        /// <summary>
        /// Each saved row goes to every input; an input takes only the row with its own index.
        /// </summary>
        private void LoadStreamInputs()
        {
            XElement rows = SessionHandler.GetSessionHandler().GetXmlElement("input_config")?.Element("rows");
            if (rows == null)
                return;
            foreach (XElement row in rows.Elements())
                foreach (ExtInputConfigViewModel input in ExternalInputViewModels)
                    input.LoadState(row);
        }

        /// <summary>
        /// The hosted player pages: edited in their dialog, and on OK saved and written out.
        /// </summary>
        private void OnWebPagesClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var pages = new WebPageConfigDialog();
            pages.LoadFromUserDataOrDefaults();
            if (DialogModel.OpenDialog(pages, this).DialogResult == true)
            {
                pages.SaveToUserData();
                pages.WriteHtmlFiles();
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            SerializeInputNameChanges();
            StreamingConfiguration.StopAll();
            StreamingConfiguration.Save();
        }
    }
}
