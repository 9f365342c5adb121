/*
 * Sends output timecodes as XML to named clients that register over an XmlCommunicationServer.
 * Property and HUD changes on the main and output models call UpdateTimeCodeInfo, which builds a
 * TcUpdate and queues it. A background thread waits on two ManualResetEvents, drains the queue and
 * sends each update to every client. Clients join and leave through ReceiveXml, are dropped after
 * two failed sends in a row, and the session's SaveForExit event signals the thread to stop. The
 * queue and the client list each have their own lock object.
 */
using Components.UI.Config;
using Components.UI.VideoControls;
using Framework.UI;
using FrameWork.Communication3.CLR;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Xml.Linq;

namespace Modules2.Replay.WPF
{
    public class TimecodeServer : IXmlMessageReceiver
    {
        /// <summary>
        /// Indices into m_TcEvents. WaitAny returns the lowest signalled index, so TimecodeUpdated
        /// wins over ThreadExit when both are set.
        /// </summary>
        private enum TimecodeEventTypes
        {
            TimecodeUpdated = 0,
            ThreadExit,
            /// <summary>
            /// Used only as the array length.
            /// </summary>
            NumberOfTimecodeEvents // Not an actual event
        }

        private MainModel m_mainModel;

        private XmlCommunicationServer m_XmlServer;

        private List<TcClient> m_TcClientList;

        private App m_App;

        /// <summary>
        /// Guards m_TcClientList while sending and while clients are added or removed.
        /// </summary>
        private object m_TcClientsLockObject = new object();

        private Queue<TcUpdate> m_TcUpdateQueue = new Queue<TcUpdate>();
        /// <summary>
        /// Guards m_TcUpdateQueue together with the setting and resetting of the TimecodeUpdated
        /// event.
        /// </summary>
        private object m_lockTcUpdateOueue = new object();

        // timecode thread members
        ManualResetEvent[] m_TcEvents = new ManualResetEvent[(int)TimecodeEventTypes.NumberOfTimecodeEvents];

       public TimecodeServer(string input_response, MainController controller)            
        {
            m_TcClientList = new List<TcClient>();

            m_mainModel = controller.Model;

            // Null if the running application is not an App. It is read for the frame-rate
            // fallback in UpdateTimeCodeInfo.
            this.m_App = System.Windows.Application.Current as App;

            if (m_mainModel != null)
            {
                m_mainModel.PropertyChanged += OnMainModelPropertyChanged;

                // Only outputs present at construction are watched. Each one is hooked for mode
                // changes and HUD updates.
                for (int i = 0; i < m_mainModel.NumOutputs; i++)
                {
                    if (m_mainModel.Output(i) != null)
                    {
                        m_mainModel.Output(i).PropertyChanged += OnOutputModelPropertyChanged;
                        m_mainModel.Output(i).HUD.UpdatedEvent += OnHudModelPropertyChanged;
                    }
                }
            }

            SessionHandler.GetSessionHandler().SaveForExit += OnTimecodeServerSaveForExit;

            // Incoming messages arrive in ReceiveXml, since this object is passed as the receiver.
            m_XmlServer = new XmlCommunicationServer(this, input_response, false);

            // The events must exist before the thread starts, because the thread calls WaitAny on
            // the array immediately.
            for (int i = 0; i < (int)TimecodeEventTypes.NumberOfTimecodeEvents; i++)
            {
                m_TcEvents[i] = new ManualResetEvent(false);
            }

            // create and start timecode thread
            new Thread(TimecodeThreadProc) { Name = "UI.3PTimecodeServer", Priority = ThreadPriority.Normal, IsBackground = true }.Start();
        }


        private void OnTimecodeServerSaveForExit(object sender, EventArgs e)
        {
            // The thread exits once this is set and no update is pending.
            m_TcEvents[(int)TimecodeEventTypes.ThreadExit].Set();
        }

        private void OnCurrentMasterTimecodeChanged(object sender, EventArgs e)
        {
            if (e == null)
            {
                return;
            }

            UpdateTimeCodeInfo();
        }


        private void OnOutputModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Mode and live-camera changes alter which time is shown for that output.
            if (e.PropertyName == "ActiveMode" || e.PropertyName == "LiveCamera")
            {
                UpdateTimeCodeInfo();
            }
        }

        private void OnHudModelPropertyChanged(object sender, EventArgs e)
        {
            UpdateTimeCodeInfo();
        }

        private void OnMainModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (this.m_mainModel == null)
            {
                return;
            }

            if(e.PropertyName == "ActiveOutput" || e.PropertyName == "SynchronizedOutputs" || e.PropertyName == "TotalSecondsRecorded")
            {
                UpdateTimeCodeInfo();
            }
        }


        private void UpdateTimeCodeInfo()
        {
            try
            {
                if (this.m_mainModel == null)
                    return;

                // Nothing is queued while no client is registered. A new client triggers a fresh
                // call from ReceiveXml.
                if (m_TcClientList.Count == 0)
                {
                    // no clients so nothing to do
                    return;
                }

                TcUpdate update = new TcUpdate();
                for (int i = 0; i < m_mainModel.NumOutputs; i++)
                {
                    if (m_mainModel.Output(i) != null)
                    {
                        // Live outputs show total recorded time, using the HUD frame rate when a
                        // HUD exists and the application setting otherwise. Other modes show the
                        // HUD's current item timecode.
                        if (m_mainModel.Output(i).ActiveMode == OutputModel.Mode.eLive)
                        {
                            m_mainModel.GetRecordingStatus(out int _, out double _, out double secondsRecorded);
                            double frame_Rate = (m_mainModel.Output(i).HUD != null) ? m_mainModel.Output(i).HUD.CurrentItemFrameRate : m_App.Settings.FrameRate;
                            string time = TimeCodeUtilities.ConvertSecondsToString(secondsRecorded, frame_Rate).TrimStart();
                            // Output 0 fills A and any other index fills B, so with more than two
                            // outputs the last one wins B.
                            if (i == 0)
                                update.OutATimeCode = time;
                            else
                                update.OutBTimeCode = time;
                        }
                        else
                        {
                            string time = TimeCodeUtilities.ConvertSecondsToString(m_mainModel.Output(i).HUD.CurrentItemTimecode, m_mainModel.Output(i).HUD.CurrentItemFrameRate).TrimStart();

                            if (i == 0)
                                update.OutATimeCode = time;
                            else
                                update.OutBTimeCode = time;
                        }
                    }
                }

                this.UpdateTcUpdateQueue(update);
            }
            catch (Exception e)
            {
                // Any exception while reading model state is reported as an error notification
                // instead of reaching the event that triggered the update.
                NotificationSystem.Instance.AddMessage("TimecodeServer Exception while UpdateTimeCodeInfo: " + e.Message, PriorityLevel.Error);
            }
        }

        private void UpdateTcUpdateQueue(TcUpdate update)
        {
            lock (m_lockTcUpdateOueue)
            {
                m_TcUpdateQueue.Enqueue(update);
                // Both the enqueue and the set happen under the same lock as the thread's dequeue
                // and reset. As a result, a reset cannot follow a new enqueue and leave that
                // update unsignalled.
                m_TcEvents[(int)TimecodeEventTypes.TimecodeUpdated].Set();
            }
        }

        private void TimecodeThreadProc()
        {
            // just keep sending timecodes. Always do so to ensure client can synch.
            while (WaitHandle.WaitAny(m_TcEvents) == (int)TimecodeEventTypes.TimecodeUpdated)
            {
                // An update is taken off the queue only when at least one client is registered.
                if (m_TcUpdateQueue.Count > 0 && m_TcClientList.Count > 0)
                {
                    TcUpdate tc;
                    lock (m_lockTcUpdateOueue)
                    {
                        tc = this.m_TcUpdateQueue.Dequeue();

                        // The manual-reset event stays set while items remain, so each pass of the
                        // loop takes one update. It is reset only once the queue is empty.
                        if (m_TcUpdateQueue.Count == 0)
                        {
                            this.m_TcEvents[(int)TimecodeEventTypes.TimecodeUpdated].Reset();
                        }
                    }

                    // Produces a timecode_update element with outA_tc and outB_tc attributes. An
                    // output that filled nothing sends an empty attribute.
                    XElement e = new XElement("timecode_update",  new XAttribute("outA_tc", tc.OutATimeCode), new XAttribute("outB_tc", tc.OutBTimeCode));
                    SendToClients(e.ToString());
                }
            }
        }

        private void SendToClients(string msg)
        {
            using (Xml xmlMsg = new Xml(msg))
            {
                string s = xmlMsg.GetDataString();
                List<TcClient> clientsToRemove = new List<TcClient>();
                lock (m_TcClientsLockObject)
                {
                    foreach (var client in m_TcClientList)
                    {
                        // Each client is addressed by its registered name.
                        if (!xmlMsg.Send(client.Name))
                        {
                            client.NumFailures += 1;
                        }
                        else
                        {
                            client.NumFailures = 0;
                        }

                        // A success resets NumFailures, so it counts consecutive failures and a
                        // client is dropped after its second failure in a row.
                        if (client.NumFailures > 1)
                        {
                            clientsToRemove.Add(client);
                        }
                    }

                    // Removal waits until enumeration ends, since changing a List during foreach
                    // throws InvalidOperationException.
                    foreach (var client in clientsToRemove)
                    {
                        m_TcClientList.Remove(client);
                    }
                }
            }
        }

        public void ReceiveXml(XElement xml)
        {
            // Messages with other names, or without a name attribute, are ignored.
            if (xml.Name == "new_tc_client")
            {
                bool alreadyExists = false;
                if (xml.Attribute("name") != null)
                {
                    string name = xml.Attribute("name").Value;
                    lock (m_TcClientsLockObject)
                    {
                        foreach (var client in m_TcClientList)
                        {
                            if (client.Name == name)
                            {
                                alreadyExists = true;
                                break;
                            }
                        }

                        // Duplicate names are ignored, so each name is registered once.
                        if (!alreadyExists)
                        {     
                            TcClient newClient = new TcClient(name);
                            m_TcClientList.Add(newClient);

                            // Queues an update at once so the new client gets the current
                            // timecodes without waiting for a model change. This takes only the
                            // queue lock, not the client lock already held here.
                            UpdateTimeCodeInfo();//send a new init
                        }
                    }
                }
            }
            else if (xml.Name == "remove_tc_client")
            {
                if (xml.Attribute("name") != null)
                {
                    string removeName = xml.Attribute("name").Value;
                    lock (m_TcClientsLockObject)
                    {
                        // Copies the matches into a new list first, so the removal loop does not
                        // enumerate the list it changes.
                        var clientsToRemove = m_TcClientList.Where(client => removeName == client.Name).ToList();
                        foreach (var client in clientsToRemove)
                        {
                            m_TcClientList.Remove(client);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// One registered receiver. NumFailures counts the sends that have failed since the last
    /// success.
    /// </summary>
    public class TcClient
    {
        public TcClient(string name)
        {
            Name = name;
            NumFailures = 0;
        }

        public string Name { get; set; }
        public int NumFailures { get; set; }
    }

    /// <summary>
    /// Holds one message's timecodes. Both fields default to empty because XAttribute does not
    /// accept a null value.
    /// </summary>
    public class TcUpdate
    {
        public TcUpdate()
        {
            OutATimeCode = string.Empty;
            OutBTimeCode = string.Empty;
        }
            
        public string OutATimeCode { get; set; }
        public string OutBTimeCode { get; set; }
    }
}
