/*
 * Turns AirSend XML messages for one output into shortcut triggers, AMP output store/restore
 * actions and tally flags for that output. The constructor reloads stored queries from the session
 * and hooks a save-on-exit handler. It then opens an XmlCommunicationServer under a per-instance
 * name and copies that name into the output's Fc3Destination. ReceiveXml triggers playback
 * shortcuts directly, while store/restore and tally changes are queued on the application
 * dispatcher. Tally state comes both from airsend_tally messages and from network Tally events;
 * both paths share m_TallyFlags and may raise AutoPlayEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Threading;
using Framework.UI;
using Framework.UI.Video;
using Components.UI.Config;
using Components.UI.WindowedControls;
using Components.UI.Controls;  // for ChildTab, ControlsHelper
using Components.UI.VideoControls;
using System.Windows.Controls.Primitives;
using Components.UI.FileBrowsers;
using System.Xml.Linq;
using Components.UI.Styles;
using Framework.UI.Video.Network.Output;
using Components.UI;
using Components.UI.Shortcuts;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Receives AirSend commands from NetOutFC3 and posts them to shortcuts
    /// </summary>
    public class AirSendSupport : IXmlMessageReceiver
    {
        /// <summary>
        /// The order matters. The query map is loaded before SaveForExit is hooked, so a save at
        /// exit writes the reloaded entries. m_XmlServerName must be built before
        /// SetNetOutFC3Destination copies it into the output; for instance 2 it is
        /// "UI|airsend|2:command".
        /// </summary>
        public AirSendSupport(MainController parent, int instance)
        {
            m_Instance = instance;
            m_Output = parent.Model.Output(instance);

            DeserializeOutputQueries();
            SessionHandler.GetSessionHandler().SaveForExit += SerializeOutputQueries;

            m_XmlServerName = string.Format(m_NetOutFC3DestinationFormat, instance);
            m_XmlServer = new XmlCommunicationServer(this, m_XmlServerName, false);
            SetNetOutFC3Destination(parent);
        }

        /// <summary>
        /// Gets the index to the output for which we send commands.
        /// </summary>
        public int OutputIndex
        {
            get { return m_Instance; }
        }


        /// <summary>
        /// Messages are told apart by element name, and any other element name is ignored.
        /// </summary>
        public void ReceiveXml(System.Xml.Linq.XElement xml)
        {
            if (xml.Name == "airsend_cmd")
            {
                // If the "value" attribute is absent the name is null and matches no command
                // branch. It reaches the final else, which then does nothing beyond the App and
                // controller lookups.
                string commandName = (string)xml.Attribute("value");
                Shortcuts shortCuts = Shortcuts.GetShortcuts();
                // The prefix is one-based, so instance 0 gives "out1_" and a clip_select becomes
                // the "out1_clip_select" shortcut.
                string prefix = "out" + (m_Instance + 1).ToString() + "_";
                if ("clip_select"==commandName)
                {
                    // A missing or empty index skips the trigger; otherwise the text is passed on
                    // unparsed.
                    string indexString = (xml.Attribute("index") != null) ? xml.Attribute("index").Value : "";
                    // NOTE: there are two optional arguments for clip_select - source and type
                    // We're ignoring these for now - there is only one angle for these, and 
                    // we don't have a way to change sources. Also, the index is 1 based.
                    if (!string.IsNullOrEmpty(indexString))
                    {
                        string shortCut = prefix+ "clip_select";
                        shortCuts.TriggerShortcut(shortCut, new ShortcutEventArgs(shortCut,indexString));
                    }
                }
                else if ("clip_move" == commandName)
                {
                    // The explicit XAttribute conversion yields null when the attribute is absent,
                    // so the move is skipped. Text that is not an integer makes the conversion
                    // throw instead.
                    int? distanceNullable = (int?)xml.Attribute("distance");
                    if (distanceNullable.HasValue)
                    { 
                        string shortCut = prefix + "clip_move";
                        shortCuts.TriggerShortcut(shortCut, new ShortcutEventArgs(shortCut, distanceNullable.Value));
                    }
                }
                else if ("clip_play" == commandName)
                {
                    // Either value alone is enough: speed="0.5" by itself triggers "position_play"
                    // with only a "speed" entry. A message with neither attribute triggers
                    // nothing.
                    double? position = (double?)xml.Attribute("position");
                    double? speed = (double?)xml.Attribute("speed");
                    if (position.HasValue || speed.HasValue)
                    {
                        string shortCut = prefix + "position_play";
                        ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
                        if (position.HasValue)
                            shortcutEvent.SetValue("position", position.Value);
                        if (speed.HasValue)
                            shortcutEvent.SetValue("speed", speed.Value);
                         shortCuts.TriggerShortcut(shortCut, shortcutEvent);
                    }
                }
                else if ("clip_scrub" == commandName)
                {
                    // Scrub distance is read as a double, unlike clip_move's integer distance, and
                    // goes to the "jog" shortcut.
                    double? distanceNullable = (double?)xml.Attribute("distance");
                    if (distanceNullable.HasValue)
                    {
                        string shortCut = prefix + "jog";
                        shortCuts.TriggerShortcut(shortCut, new ShortcutEventArgs(shortCut, distanceNullable.Value));
                    }
                }
                // NetOutFC3 Does not lock (any) time sliders when cursor is over them
                // so there's no need to implement "scrub" phase state kept with NetOutFC3
                // It's enough to allow the commands above, which will shuttle edit and pre/post playhead
                // and scrub when playing, but it's up to NetOutFC3 / controller to lock slider
                // when entering edit and release slider movement when leaving edit.
                //
                // These commands are from our NetOutFC3 string for Query 
                // on their menu.  We store and retrieve based on the string index and instance.
                else
                {
                    // Store and restore need the running App and its controller; without either
                    // the message is dropped.
                    App theApp = System.Windows.Application.Current as App;
                    if (theApp == null)
                        return;
                    MainController theController = theApp.Controller;
                    if (theController == null)
                        return;
 
                    if ("clip_store" == commandName)
                    {
                        string stringId = (xml.Attribute("index") != null) ? xml.Attribute("index").Value : "";
                        // The work is queued on the application dispatcher at Normal priority and
                        // runs after ReceiveXml returns, using the captured index text as the map
                        // key.
                        theApp.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            clip_store(theController, stringId);
                        }));
                    }
                    else if ("clip_restore" == commandName)
                    {
                        string stringId = (xml.Attribute("index") != null) ? xml.Attribute("index").Value : "";
                        // Restore acts only if a clip_store has already saved a query under the
                        // same index text.
                        theApp.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            clip_restore(theController, stringId);
                        }));
                    }
                }
            }
            else if (xml.Name == "airsend_tally")
            {
                // An absent or false attribute leaves its bit clear. Bit 1 is program and bit 2 is
                // preview, so both true gives 3 and on_preview alone gives 2.
                bool? inPreview = (bool?)xml.Attribute("on_preview");
                bool? isRunning = (bool?)xml.Attribute("on_program");
                int tallyFlags = 0;

                if (isRunning.HasValue && isRunning.Value)
                    tallyFlags |= 1;
                if (inPreview.HasValue && inPreview.Value)
                    tallyFlags |= 2;
                // A repeated identical tally changes nothing. Auto play needs three things: the
                // setting on, the previous flags without the program bit, and on_program true now.
                // So it fires on a step like 2 to 3 but not 3 to 1.
                if (m_TallyFlags != tallyFlags)
                {
                    bool notPlaying = (m_TallyFlags & 1) == 0;
                    bool autoPlay = SerializedSettings.Instance.AirPlayAutoPlay && notPlaying && isRunning.HasValue && isRunning.Value;
                    // m_TallyFlags changes at once on the calling thread, while the output model
                    // and AutoPlayEvent follow later on the dispatcher. Without an App the stored
                    // flags still change but the output never sees them.
                    m_TallyFlags = tallyFlags;
                    App theApp = System.Windows.Application.Current as App;
                    if (theApp != null)
                    {
                        theApp.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            m_Output.TallyFlags = tallyFlags;
                            if (autoPlay && AutoPlayEvent != null)
                                AutoPlayEvent(this, EventArgs.Empty);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Configures the NetOutFC3 destination to receive XML with the full feature set for this output.
        /// </summary>
        public void SetNetOutFC3Destination(MainController parent)
        {
            // Only the entry at position m_Instance is configured. With fewer outputs than
            // m_Instance + 1, nothing is set and no tally handlers are attached. Each call adds
            // another pair of handlers.
            List<Output> outputs = parent.Model.NetoutDirtyOutputs;
            for (int i = 0; i < outputs.Count; i++)
            {
                if (i == m_Instance)
                {
                    outputs[i].Fc3Destination = m_XmlServerName;  // to split the commands out by output
                    outputs[i].Tally.IsOnPreviewChanged += OnTallyPreviewChanged;
                    outputs[i].Tally.IsOnProgramChanged += OnTallyProgramChanged;
                }
            }
        }

        /// <summary>
        /// Uses the same bit layout as the airsend_tally branch, so both tally sources write
        /// comparable values into m_TallyFlags.
        /// </summary>
        private void UpdateTallyStates(Framework.UI.Video.Network.Tally networkTally)
        {
            int tallyFlags = 0;

            if (networkTally.IsOnProgram)
                tallyFlags |= 1;
            if (networkTally.IsOnPreview)
                tallyFlags |= 2;
            // A state with all flags off is stored like any other, so leaving both program and
            // preview clears the earlier flags.
            if (m_TallyFlags != tallyFlags)
            {
                bool notPlaying = (m_TallyFlags & 1) == 0;
                // The on-program test is left to the queued action below. It reads
                // networkTally.IsOnProgram when the dispatcher runs it, not when the event fired.
                bool autoPlay = SerializedSettings.Instance.AirPlayAutoPlay && notPlaying;
               
                m_TallyFlags = tallyFlags;
                App theApp = System.Windows.Application.Current as App;
                if (theApp != null)
                {
                    theApp.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            m_Output.TallyFlags = tallyFlags;
                            if  ( autoPlay && AutoPlayEvent != null && networkTally.IsOnProgram )
                                AutoPlayEvent(this, EventArgs.Empty); 
                        }));
                }
            }
        }

        /// <summary>
        /// Program and preview changes both recompute from the sender's current state; a sender
        /// that is not a network Tally is ignored.
        /// </summary>
        private void OnTallyProgramChanged(object sender, EventArgs e )
        {
            Framework.UI.Video.Network.Tally networkTally = sender as Framework.UI.Video.Network.Tally; 
            if ( networkTally != null )
                UpdateTallyStates(networkTally);
        }

        private void OnTallyPreviewChanged(object sender, EventArgs e)
        {
            Framework.UI.Video.Network.Tally networkTally = sender as Framework.UI.Video.Network.Tally;
            if (networkTally != null)
                UpdateTallyStates(networkTally);
        }


        /// <summary>
        /// Runs on the dispatcher. Files the string AMPServer.QueryOutput returns for this output
        /// under id, replacing any earlier entry with that id. An empty result leaves the map
        /// unchanged.
        /// </summary>
        void clip_store(MainController theController, string id)
        {
            AMPServer theAMPServer = theController.theAMPServer;
            if (theAMPServer == null)
                return;
            string queryString = theAMPServer.QueryOutput(m_Instance);
            if (!string.IsNullOrEmpty(queryString))
            {
                m_QueryOutputMap[id] = queryString;
            }
        }

        /// <summary>
        /// An unknown id does nothing, so the output is cleared only when a stored query is about
        /// to be restored onto it.
        /// </summary>
        void clip_restore(MainController theController, string id)
        {
            AMPServer theAMPServer = theController.theAMPServer;
            if (theAMPServer == null)
                return;
            if (m_QueryOutputMap.ContainsKey(id))
            {
                theAMPServer.ClearOutput(m_Instance);
                theAMPServer.RestoreOutput(m_QueryOutputMap[id], m_Instance);
            }
        }

        /// <summary>
        /// Entries are numbered in dictionary enumeration order. For instance 1 with two ids,
        /// airsend1_query0 and airsend1_query1 get key and value attributes, then airsend1_queries
        /// gets count "2".
        /// </summary>
        private void SerializeOutputQueries( object sender, EventArgs e )
        {
            SessionHandler sessionHandler = SessionHandler.GetSessionHandler();

            int count = 0;
            foreach (KeyValuePair<string, string> kvp in m_QueryOutputMap)
            {
                string entryElement = string.Format("airsend{0}_query{1}", m_Instance, count++);
                sessionHandler.SetAttribute("key", kvp.Key, entryElement, false);
                sessionHandler.SetAttribute("value", kvp.Value, entryElement, false);
            }
            sessionHandler.SetAttribute("count", m_QueryOutputMap.Count.ToString(), string.Format("airsend{0}_queries", m_Instance), true);
        }

        /// <summary>
        /// A missing or unparsable count loads nothing, since TryParse leaves count at 0 on
        /// failure. Entries with a null key or empty value are skipped, and a repeated key keeps
        /// the later value.
        /// </summary>
        private void DeserializeOutputQueries()
        {
            if (m_QueryOutputMap.Count > 0)
                return;  // only allow deserialize once.
                
            SessionHandler sessionHandler = SessionHandler.GetSessionHandler();
            int count = 0;
            string s_count = sessionHandler.GetAttribute("count", string.Format("airsend{0}_queries", m_Instance));
            if (!string.IsNullOrEmpty(s_count))
            {
                int.TryParse(s_count, out count);
            }
            for (int i=0; i < count; i++)
            {
                string entryElement = string.Format("airsend{0}_query{1}", m_Instance, i);
                string s_key = sessionHandler.GetAttribute("key", entryElement);
                string s_value = sessionHandler.GetAttribute("value", entryElement);
                if ((s_key != null) && (!string.IsNullOrEmpty(s_value)))
                {
                    m_QueryOutputMap[s_key] = s_value;
                } 
            }
        }

        /// <summary>
        /// Raised on the dispatcher when tally moves this output onto program while AirPlayAutoPlay
        /// is on.
        /// </summary>
        public event EventHandler AutoPlayEvent;

        private int m_Instance;
        private string m_XmlServerName;
        private XmlCommunicationServer m_XmlServer;
        private OutputModel m_Output;
        /// <summary>
        /// Bit 1 means on program and bit 2 on preview; it is 0 until the first tally change.
        /// </summary>
        private int m_TallyFlags = 0;
        /// <summary>
        /// Maps the index text of clip_store/clip_restore to the AMP query string saved for it,
        /// persisted through SessionHandler.
        /// </summary>
        private Dictionary<string, string> m_QueryOutputMap = new Dictionary<string, string>();
        private static readonly string m_NetOutFC3DestinationFormat = "UI|airsend|{0}:command";
    }

}
