using System;

namespace Components.UI.Ext
{
    /// <summary>
    /// The talkback (phone) output of the app; the app may be null where there is none.
    /// </summary>
    public class ExternalOutputPhoneController : IDisposable
    {
        private IExtApp m_App;

        public ExternalOutputPhoneController(IExtApp app)
        {
            m_App = app;
        }

        public void Dispose()
        {
            m_App = null;
        }
    }
}
