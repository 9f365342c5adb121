/*
 * Sends LTC timecode settings, an enabled flag and an offset in 100 ns units, to the
 * "timecode:command" server, and stores the flag in the session. Changing EnableLTC or
 * TimeCodeOffset sends a full timecode message. The parameterless constructor loads EnableLTC from
 * the session through the same setter. The constructor that takes a server name registers an
 * XmlCommunicationServer when the application implements IExtApp. A "ds_inputs" message naming a
 * "Line" input then triggers, on the UI thread, routing of that input to "timecode:frame", a
 * master volume ratio of 1.0 and a timecode message.
 */
using Components.UI.Config;
using Components.UI.VideoControls;
using FrameWork.Communication3.CLR;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Components.UI.Ext
{
    public class TimecodeController : IXmlMessageReceiver, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Null when the application does not implement IExtApp; in that case no XML server is
        /// created.
        /// </summary>
        private readonly IExtApp m_App;

        private XmlCommunicationServer m_XmlServer;
        private const string DSInputServer = "ds_input:command";
        private const string TimeCodeServer = "timecode:command";

        /// <summary>
        /// Set once a "Line" input id has been received. RouteSystemAudio does nothing before that.
        /// </summary>
        private bool m_b_have_ds_input_ids = false;

        /// <summary>
        /// Sent as Ticks, which are 100 ns units; for example, a 1 second offset is sent as
        /// offset_100ns="10000000".
        /// </summary>
        private TimeSpan _TimeCodeOffset = TimeSpan.Zero;
        private bool _EnableLTC = false;

        private bool _Disposed = false;

        public TimecodeController(string xmlServerName)
        {
            m_App = Application.Current as IExtApp;

            if (m_App != null)
            {
                m_XmlServer = new XmlCommunicationServer(this, xmlServerName);
            }
        }

        /// <summary>
        /// Loading goes through the EnableLTC setter, so a stored "True" sends a timecode message
        /// and writes the flag back to the session. bool.Parse throws on malformed text.
        /// </summary>
        public TimecodeController()
        {
            string strEnable = SessionHandler.GetSessionHandler().GetAttribute("EnableLTC");
            if (!string.IsNullOrEmpty(strEnable))
            {
                this.EnableLTC = bool.Parse(strEnable);
            }
        }

        public bool EnableLTC
        {
            get { return _EnableLTC; }
            set
            {
                if (this._EnableLTC == value)
                {
                    return;
                }
                this._EnableLTC = value;
                this.NotifyPropertyChanged("EnableLTC");

                SendTimeCodeModuleMessage();
            }
        }

        public TimeSpan TimeCodeOffset
        {
            get { return _TimeCodeOffset; }
            set
            {
                if (this._TimeCodeOffset == value)
                {
                    return;
                }
                this._TimeCodeOffset = value;

                // Sends the whole message, including the current EnableLTC value.
                SendTimeCodeModuleMessage();
            }
        }

        private void RouteSystemAudio(string ds_lineID)
        {
            if (!m_b_have_ds_input_ids)
            {
                return;
            }

            // Set the DS line input for Line1 to the Line1 HW input
            XElement xDsInputs = new XElement("ds_inputs");
            // Maps the given input id to the "timecode:frame" destination.
            xDsInputs.Add(new XElement("mapping",
                            new XAttribute("id", ds_lineID),
                                new XElement("destination",
                                    new XAttribute("name", "timecode:frame"))));
            m_XmlServer.Send(DSInputServer, true, xDsInputs.ToString());

            // Set volume to unity across the board.
            XElement xMasterVolumeRatio = new XElement("master_hw_volume_ratio",
                                                      new XAttribute("value", "1.0"));
            m_XmlServer.Send(DSInputServer, true, xMasterVolumeRatio.ToString());

            int nLineID;
            // Only a non-negative numeric id sends the timecode message; for example, "3" sends
            // it, while "-1" or "abc" does not. On this path m_b_have_ds_input_ids is already
            // true, so the enabled attribute is true.
            if (int.TryParse(ds_lineID, out nLineID) && nLineID >= 0)
            {
                XElement xTimeCode = new XElement("timecode",
                                    new XAttribute("enabled", m_b_have_ds_input_ids),
                                    new XAttribute("offset_100ns", _TimeCodeOffset.Ticks));
                m_XmlServer.Send(TimeCodeServer, true, xTimeCode.ToString());
            }
        }

        private void SendTimeCodeModuleMessage()
        {
            // Sent through Communication3 Xml rather than m_XmlServer, so it does not depend on
            // the XML server, which the parameterless constructor never creates. Only the enabled
            // flag is stored in the session, not the offset.
            new FrameWork.Communication3.CLR.Xml(new XElement("timecode", new XAttribute("enabled", this._EnableLTC), new XAttribute("offset_100ns", this._TimeCodeOffset.Ticks)).ToString()).Send(TimeCodeServer);

            SessionHandler.GetSessionHandler().SetAttribute("EnableLTC", this._EnableLTC.ToString(), true);
        }

        public void ReceiveXml(XElement xml)
        {
            // When several inputs have names starting with "Line", the last one wins, because each
            // match overwrites ds_line_ID. A missing name attribute counts as empty and does not
            // match.
            if (xml.Name == "ds_inputs")
            {
                string ds_line_ID = string.Empty;
                foreach (XElement xPart in xml.Elements())
                {
                    if (xPart.Name == "ds_input")
                    {
                        if (((string)xPart.Attribute("name") ?? string.Empty).StartsWith("Line"))
                        {
                            ds_line_ID = (string)xPart.Attribute("id");
                        }
                    }
                }
                // The flag and the routing run later on the UI thread, and only if a matching id
                // was found.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        if (!string.IsNullOrEmpty(ds_line_ID))
                        {
                            m_b_have_ds_input_ids = true;
                            RouteSystemAudio(ds_line_ID);
                        }
                    }));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the XML server is released; _Disposed makes repeated calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (m_XmlServer != null)
                    {
                        m_XmlServer.Dispose();
                        m_XmlServer = null;
                    }
                }
                _Disposed = true;
            }
        }
    }
}
