using System;
using System.ServiceModel;
using Framework.UI.Admin.TriCasterServicesReferences;
using Version = System.Version;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Wraps the generated WCF client that fetches a registration code for a serial number, either
    /// synchronously or through RegisterCompleted.
    /// </summary>
    public class WebRegister : IDisposable
    {
        private TricasterServicesClient _client;
        private bool _Disposed;

        /// <summary>
        /// The time allowed for a write operation to complete.
        /// </summary>
        public TimeSpan SendTimeOut
        {
            // All timeouts live on the shared binding, so they must be set before the channel
            // opens to take effect.
            get { return _client.ChannelFactory.Endpoint.Binding.SendTimeout; }
            set { _client.ChannelFactory.Endpoint.Binding.SendTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the timespan value used to specify how long the channel has to
        /// close, after which the binding will fault the channel.
        /// </summary>
        public TimeSpan CloseTimeOut
        {
            get { return _client.ChannelFactory.Endpoint.Binding.CloseTimeout; }
            set { _client.ChannelFactory.Endpoint.Binding.CloseTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the timespan value used to specify how long the channel has to
        /// open, after which the binding will fault the channel.
        /// </summary>
        public TimeSpan OpenTimeOut
        {
            get { return _client.ChannelFactory.Endpoint.Binding.OpenTimeout; }
            set { _client.ChannelFactory.Endpoint.Binding.OpenTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the the timespan value used to indicate how long a session can remain idle
        /// (a session is considered idle when it receives no messages) before it is closed by the service.
        /// </summary>
        public TimeSpan ReceiveTimeOut
        {
            get { return _client.ChannelFactory.Endpoint.Binding.ReceiveTimeout; }
            set { _client.ChannelFactory.Endpoint.Binding.ReceiveTimeout = value; }
        }

        /// <summary>
        /// Get or set async when calling a web service operation.
        /// When true RegisterCompled event will be called when web service
        /// operation is completed.
        /// </summary>
        public bool Async { get; set; }
        /// <summary>
        /// The registration code if successful
        /// </summary>
        public string Code { get; private set; }

        public WebRegister(string endPointAddress)
        {
            var b = new WSHttpBinding(SecurityMode.None);

            b.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            b.SendTimeout = b.SendTimeout.Add(new TimeSpan(0, 1, 0));
            b.ReceiveTimeout = b.ReceiveTimeout.Add(new TimeSpan(0, 1, 0));

            var address = new EndpointAddress(endPointAddress);

            _client = new TricasterServicesClient(b, address);
            _client.RegisterCompleted += _client_RegisterCompleted;
            Async = true;
        }

        /// <summary>
        /// With an error the client is closed and the exception is rethrown on the callback's
        /// thread, not to the RegistrationCode caller. Code is set only on success.
        /// </summary>
        private void _client_RegisterCompleted(object sender, RegisterCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                _client.Close();
                throw e.Error;
            }
            Code = e.Result;
            _client.Close();
        }

        /// <summary>
        /// In async mode this returns before Code is set; read Code only after the client's
        /// completion has run.
        /// </summary>
        public void RegistrationCode(string serialNo, string productId)
        {
            if (Async)
            {
                RegisteringAsync(serialNo, productId);
            }
            else
            {
                Registering(serialNo, productId);
            }
        }

        // Synchronous
        private void Registering(string serialNo, string productId)
        {
            // An opened channel is closed first so each request starts from a fresh open. A closed
            // ICommunicationObject cannot be reopened, so a second call on the same instance is
            // likely to fail at Open.
            if (_client.State == CommunicationState.Opened)
            {
                _client.Close();
            }
            _client.Open();
            try
            {
                Code = _client.Register(serialNo, productId);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _client.Close();
            }
        }

        private void RegisteringAsync(string serialNo, string productId)
        {
            if (_client.State == CommunicationState.Opened)
            {
                _client.Close();
            }
            _client.Open();
            // The channel stays open until the completion handler closes it.
            _client.RegisterAsync(serialNo, productId);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The client is closed only if still open and then released; a faulted client is dropped
        /// without Abort.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (_client.State == CommunicationState.Opened)
                    {
                        _client.Close();
                    }
                    _client = null;
                }
                _Disposed = true;
            }
        }
    }
}
