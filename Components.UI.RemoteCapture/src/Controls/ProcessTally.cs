namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// The tally states of the app's inputs, brought up to date whenever a preview's source
    /// changes. The app has no tally source yet, so there is nothing to update.
    /// </summary>
    public class ProcessTally
    {
        private readonly RemoteCaptureApp m_App;

        public ProcessTally(RemoteCaptureApp app)
        {
            m_App = app;
        }

        public void UpdateTallyStates()
        {
        }
    }
}
