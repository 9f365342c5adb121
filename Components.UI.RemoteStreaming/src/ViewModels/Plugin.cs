/*
 * Abstract base for streaming-service plugins that WPF views bind to. It supplies defaults that
 * subclasses override: false flags, fixed labels, empty strings and URLs, and authentication hooks
 * that report success at once. The hooks report through a callback run on the caller's dispatcher.
 * A browser created in the constructor backs WebPage and Signup. A nested WebClient shares one
 * CookieContainer across requests, and a static helper lists the machine's IPv4 addresses for one
 * interface type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Components.UI.Controls;
using Components.UI.OAuthBrowser;
using Framework.UI.Commands;

namespace Components.UI.RemoteStreaming.ViewModels
{
	public abstract class Plugin : DynamicBindableObject
	{

        /// <summary>
        /// Attaches the given container to each HTTP request and copies each HTTP response's
        /// cookies into it, so cookies from one response go out with later requests that use the
        /// same container. The constructor replaces the field's default container with the
        /// caller's. If null is passed, requests get no container and ReadCookies skips copying.
        /// </summary>
        public class CookieAwareWebClient : System.Net.WebClient
        {
            readonly System.Net.CookieContainer m_container = new System.Net.CookieContainer();

            public CookieAwareWebClient(System.Net.CookieContainer container)
            {
                m_container = container;
            }

            protected override System.Net.WebRequest GetWebRequest(System.Uri address)
            {
                var request = base.GetWebRequest(address);

                // Only HttpWebRequest exposes a CookieContainer; requests for other schemes pass
                // through unchanged.
                if (request is System.Net.HttpWebRequest httpRequest)
                {
                    httpRequest.CookieContainer = m_container;
                }

                return request;
            }

            /// <summary>
            /// Both GetWebResponse overloads are overridden so that responses fetched with an async
            /// result and those fetched directly both have their cookies captured.
            /// </summary>
            protected override System.Net.WebResponse GetWebResponse(System.Net.WebRequest request, System.IAsyncResult result)
            {
                var response = base.GetWebResponse(request, result);

                ReadCookies(response);

                return response;
            }

            protected override System.Net.WebResponse GetWebResponse(System.Net.WebRequest request)
            {
                var response = base.GetWebResponse(request);

                ReadCookies(response);

                return response;
            }

            /// <summary>
            /// Any exception thrown while adding cookies is caught here, so a cookie that cannot be
            /// stored never stops the response from reaching the caller.
            /// </summary>
            private void ReadCookies(System.Net.WebResponse response)
            {
                if (response is System.Net.HttpWebResponse httpResponse)
                {
                    try
                    {
                        if (m_container != null && httpResponse.Cookies.Count > 0)
                        {
                            var cookies = httpResponse.Cookies;
                            m_container.Add(cookies);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        var sdf = ex.Message;
                    }
                }
            }
        }

        /// <summary>
        /// Created once per plugin in the constructor and reused by WebPage and Signup.
        /// </summary>
        protected OAuthBrowser.OAuthBrowser Browser;

        public abstract string Name { get; }

        public virtual bool IsTCDefault
        {
            get { return false; }
        }

        public virtual bool MDSOnly
        {
            get { return false; }
        }

		public virtual bool IsRecorder
		{
			get { return false; }
		}

		public virtual bool IsSDKPlugin
		{
			get { return false; }
		}

        public virtual bool IsFacebook
        {
            get { return false; }
        }

        public abstract bool AllowMultiChannelSelections
        { 
            get; 
        }

        public virtual string SelectableItemName
        {
            get { return string.Empty; }
        }

        public virtual string OptionName
        {
            get { return string.Empty; }
        }

        public virtual string UsernameLabel
        {
            get { return "Username"; }
        }

        public virtual string PasswordLabel
        {
            get { return "Password"; }
        }

        public virtual string SignUpUrl
        {
            get { return string.Empty; }
        }

        public virtual string ManageUrl
        {
            get { return string.Empty; }
        }

        public virtual string InfoText
        {
            get { return string.Empty; }
        }

        public virtual string InfoText2
        {
            get { return string.Empty; }
        }

        public virtual bool PrivacyEnabled
        {
            get; set;
        }

        public virtual string Error
        {
            get;
            set;
        }

        public virtual bool BrowserPompt
        {
            get { return false; }
        }

        public virtual string UserMessage
        {
            // Unlike PrivacyEnabled and Error, which are plain auto-properties, this value is kept
            // in the base class's property store under the key "UserMessage".
            get { return GetPropertyValue<string>("UserMessage"); }
            set { SetPropertyValue("UserMessage", value); }
        }

        public abstract Guid Identifier
        {
            get;
        }

		public abstract ObservableCollection< Items.SelectableItem > SelectableItemCollection
		{
			get;
			protected set;
		}

		public ICommand CreateNewCommand
		{
			get
			{
				// Each read builds a new DelegateCommand that wraps CreateNewPreset.
				return new DelegateCommand( CreateNewPreset );
			}
		}

		public Plugin()
		{
			Browser = new OAuthBrowser.OAuthBrowser();
		}

        public virtual void Initialize()
		{

		}

        public virtual void InitializeConnection(StreamConnectionPreset preset)
        {

        }

        public virtual void OpenInitialize(StreamConnectionPreset preset)
        {
            
        }
        
        public virtual void WebPage(string url)
        {
            Browser.LaunchOrShowBrowser(url, false, OAuthBrowser.OAuthBrowser.eBrowser.Chrome, false, false);
        }

        /// <summary>
        /// Default behaviour reports success right away. It calls the callback with an empty
        /// message and true through Invoke at Background priority on the current thread's
        /// dispatcher, and waits for it. If the callback is null or the dispatcher is shutting
        /// down, the callback is never called.
        /// </summary>
        public virtual void Autoconfigure(StreamConnectionPreset preset, AuthenticationResultEvent callback)
        {
            if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted)
            {
                if (callback != null)
                {
                    Action<AuthenticationResultArgs> result = ( s ) => callback( this, s );
                    Dispatcher.CurrentDispatcher.Invoke(result, DispatcherPriority.Background, new AuthenticationResultArgs(string.Empty, true));
                }
            }
        }

        /// <summary>
        /// Same default as Autoconfigure: a synchronous success report with an empty message, and
        /// nothing at all when the callback is null or shutdown has begun.
        /// </summary>
        public virtual void AuthenticatePreset(StreamConnectionPreset preset, AuthenticationResultEvent callback)
		{
			if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted)
			{
				if (callback != null)
				{
					Action<AuthenticationResultArgs> result = (s) => callback(this, s);
					Dispatcher.CurrentDispatcher.Invoke(result, DispatcherPriority.Background, new AuthenticationResultArgs(string.Empty, true));
				}
			}
		}

        /// <summary>
        /// By default nothing is deleted and false is returned.
        /// </summary>
        public virtual bool DeleteAuthentication(StreamConnectionPreset preset, bool bOpenBrowser = true)
        {
            return false;
        }

		public virtual void PostInitializeChanges(StreamConnectionPreset preset)
		{

		}

		/// <summary>
		/// The calling thread's dispatcher is captured before the thread starts, because
		/// Dispatcher.CurrentDispatcher read on the new thread would return that thread's own
		/// dispatcher. The STA background thread only marshals the success callback back to the
		/// caller's dispatcher at Background priority. Refresh therefore returns without waiting,
		/// and the callback runs later on the caller's thread. IsBackground keeps this thread from
		/// holding the process open.
		/// </summary>
		public virtual void Refresh(StreamConnectionPreset preset, AuthenticationResultEvent callback)
		{
			if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted)
			{
				if (callback != null)
				{
					Action<AuthenticationResultArgs> result = (s) => callback(this, s);
					var dispatcher = Dispatcher.CurrentDispatcher;
					var refreshThread = new Thread(() => dispatcher.Invoke(result, DispatcherPriority.Background, new AuthenticationResultArgs(string.Empty, true)))
					{
						IsBackground = true,
						Name = "DefaultPlugin:RefreshTask"
					};
					refreshThread.SetApartmentState(ApartmentState.STA);
					refreshThread.Start();
				}
			}
		}

		public virtual string GenerateConnectionString(StreamConnectionPreset preset)
		{
			return string.Empty;
		}

		public virtual string GenerateBroadcastUrl(StreamConnectionPreset preset)
		{
			return string.Empty;
		}

		/// <summary>
		/// Default post-start and post-stop hooks report success without doing any work.
		/// </summary>
		public virtual bool PostStartAPIExec( StreamConnectionPreset preset )
		{
			return true;
		}

		public virtual bool PostStopAPIExec( StreamConnectionPreset preset, bool StopResult )
		{
			return true;
		}

		public virtual string GenerateStreamIDArgs( StreamConnectionPreset preset, StreamingProfile encoderProfile )
		{
			return string.Empty;
		}

        /// <summary>
        /// Hands this plugin to StreamingConfiguration.CreateConnectionPreset; CreateNewCommand
        /// binds to this method.
        /// </summary>
        public void CreateNewPreset()
        {
            StreamingConfiguration.CreateConnectionPreset( this );
        }

        public virtual void AutoDownload(string DownloadURL, string UserAgent, string Headers, string CookieData)
        {
        }

        /// <summary>
        /// Returns Name, so the plugin shows by name wherever it is rendered as plain text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Same call as WebPage except that the last argument to LaunchOrShowBrowser is true.
        /// </summary>
        public void Signup(string url)
        {
            Browser.LaunchOrShowBrowser(url, false, OAuthBrowser.OAuthBrowser.eBrowser.Chrome, false, true);
        }

        protected static string[] GetAllLocalIPv4_v2(NetworkInterfaceType _type)
        {
            try
            {
                List<string> lpAddresses = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(x => x.NetworkInterfaceType == _type && x.OperationalStatus == OperationalStatus.Up && x.GetIPProperties().GatewayAddresses.FirstOrDefault() != null && x.GetIPProperties().UnicastAddresses.FirstOrDefault(ip => ip.Address.AddressFamily == AddressFamily.InterNetwork) != null)
                    // Filter by the type of interface
                    // Take only active interface
                    // Take out the one with no unicast
                    .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                    // For each unicast get the list ip
                    .Where(x => x.Address.AddressFamily == AddressFamily.InterNetwork)
                    // Take out the ipv6 address, keep the ipv4 one
                    .Select(x => x.Address.ToString())
                    // Select the ip string
                    .ToList();
                // To List

                return lpAddresses.ToArray();
                // And return it
            }
            catch
            {
                // Return an empty list in case of a problem, for example no network connection
                return new[] { "" };
            }

        }
	}
}
