using System.Collections.Generic;
using System.ComponentModel;
using Components.UI.Services.Interfaces.Services;
using Framework.UI.Video.RemoteSource;

namespace Components.UI.Ext
{
    /// <summary>
    /// Hands out one IPSourceNotifier per external input view model (by its save name); all of
    /// them share one identified-sources record.
    /// </summary>
    public class IPSourceService : ISourceService
    {
        public static readonly IPSourceService Singleton = new IPSourceService();

        public event PropertyChangedEventHandler PropertyChanged;

        readonly Dictionary<string, IPSourceNotifier> m_Notifiers = new Dictionary<string, IPSourceNotifier>();
        IdentifySources m_IdentifySources;

        /// <summary>
        /// The one service publishes itself as the program's ISourceService when first used, so
        /// the switcher columns, cameras and recorders that look it up reach these notifiers.
        /// </summary>
        private IPSourceService()
        {
            ServiceResolver.Register<ISourceService>(this);
        }

        public ISourceNotifier GetNotifierForExternalInputViewModel(string externalInputViewModelSaveName)
        {
            lock (m_Notifiers)
            {
                IPSourceNotifier notifier;
                if (!m_Notifiers.TryGetValue(externalInputViewModelSaveName ?? string.Empty, out notifier))
                {
                    if (m_IdentifySources == null)
                    {
                        m_IdentifySources = new IdentifySources("RemoteSource.identify_sources");
                    }
                    notifier = new IPSourceNotifier(m_IdentifySources);
                    m_Notifiers[externalInputViewModelSaveName ?? string.Empty] = notifier;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IpNotifiers"));
                }
                return notifier;
            }
        }

        public IEnumerable<ISourceNotifier> IpNotifiers
        {
            get
            {
                lock (m_Notifiers)
                {
                    return new List<ISourceNotifier>(m_Notifiers.Values);
                }
            }
        }
    }
}
