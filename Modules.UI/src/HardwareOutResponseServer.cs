/*
 * Receives XML messages from a communications server endpoint and turns them into UI-side state
 * and events. Each message is parsed once. A "refresh" root is forwarded to RefreshRequested on
 * the owner's dispatcher at background priority. A "genlock" root updates the frame-lock flag and
 * raises GenlockFrameLockedChanged on the calling thread. Parse and handling failures are reported
 * through the notification system rather than thrown.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Threading;
using FrameWork.Communication3.CLR;
using Components.UI.Config;

namespace Modules.UI
{
	public class HardwareOutResponseServer : FrameWork.Communication3.CLR.CommunicationsServerInterface
	{
        public event EventHandler RefreshRequested;

        private bool _IsGenlockFrameLocked = false;
        private Server m_server = null;
        private TCHDLive m_par = null;
        public event EventHandler GenlockFrameLockedChanged;

        public HardwareOutResponseServer(String CommPointName, TCHDLive par)
		{
			// The server is given this instance so that incoming messages reach ProcessXml; it is
			// created before m_par is assigned.
			m_server = new Server(CommPointName, this);
            m_par = par;
		}

        public bool IsGenlockFrameLocked
        {
            get
            {
                return _IsGenlockFrameLocked;
            }
            set
            {
                _IsGenlockFrameLocked = value;
            }
        }
	
		public override void ProcessXml( Xml p_msg )
		{
		    // an exception handler exists to protect against any exception in ParseProcessMessage in order
			// to prevent communications serivces from hanging
			// we dont want any exceptions getting thrown, but it could happen if there is a network error
            XElement doc = null;

            try
            {
                // If the text is not well-formed XML, a notification is posted and the message is
                // dropped before any handler runs.
                doc = XElement.Parse( p_msg.GetDataString() );
            }
			catch(Exception)
			{
                NotificationSystem.Instance.AddMessage("Incomplete Hardware Output Response.");
                return;
            }
			
			try
			{

				// A subscriber must exist when the message arrives, and an owner must supply the
				// dispatcher; otherwise the refresh is silently ignored.
				if( (doc != null) && (doc.Name == "refresh") && (RefreshRequested != null) && (m_par != null))
				{
                    m_par.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        // Checked again because subscribers may detach before the queued call
                        // runs.
                        RefreshRequested?.Invoke(this, EventArgs.Empty);
                    }));
				}

			}
			catch( Exception )
			{
                NotificationSystem.Instance.AddMessage("Hardware Output Parsed, but failed to process.");
			}
			
			try
			{
                if ((doc != null) && (doc.Name == "genlock"))
                {
                    // The comparison ignores case, so "FALSE" also matches; a missing attribute or
                    // any other value leaves the flag unchanged and raises no event.
                    if (String.Equals((String)doc.Attribute("is_frame_locked"), "false", StringComparison.OrdinalIgnoreCase))
                    {
                        IsGenlockFrameLocked = false;
                        // Raised even when the flag already held this value.
                        GenlockFrameLockedChanged?.Invoke(this, EventArgs.Empty);
                    }
                    else if (String.Equals((String)doc.Attribute("is_frame_locked"), "true", StringComparison.OrdinalIgnoreCase))
                    {
                        IsGenlockFrameLocked = true;
                        GenlockFrameLockedChanged?.Invoke(this, EventArgs.Empty);
                    }
                }

            }
			catch( Exception )
			{
                NotificationSystem.Instance.AddMessage("Hardware Output Parsed, but failed to process.");
            }
        }	
	}
}
