/*
 * Exposes the app's outputs to an external AMP controller through named shortcuts. Each shortcut
 * resolves to an output index and then plays, stops, loops, cues, ejects or queries that output's
 * player. A query describes what the output is showing as a text token: C for a clip, P for a
 * playlist, D for a recorded moment. A later cue can send those tokens back, and they are rebuilt
 * into a per-player "EXT VTR" playlist. D tokens index a query history list that is restored from
 * the session at construction and written back when the session saves on exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Config;
using Components.UI.Shortcuts;
using System.Xml.Linq;
using System.IO;
using Framework.UI;
using Components.UI.WindowedControls;
using Framework.UI.Localization;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// One remembered query moment: a file path, which is empty for live or delayed capture and for
    /// native playlist items, and the timecode in seconds. Its position in the history list is the
    /// number that D tokens carry.
    /// </summary>
    [Serializable()] 
    public struct QueryClipInfo
    {
        public String Path    { get; set; }
        public Double CurrentTC { get; set; }
    }

    /// <summary>
    /// Keeps two pieces of state across calls: the playlist created for each player and the query
    /// history. The shortcut handlers read and grow both.
    /// </summary>
    public class AMPServer
    {
        #region Private Members

        /// <summary>
        /// Kinds of token that GetCueItemType recognises in a cue string. None tokens match no case
        /// in AddToPlaylist and are skipped.
        /// </summary>
        private enum CueItemType
        {
            Clip,
            Path,
            Playlist,
            Delayed,
            XML,
            None
        }

        /// <summary>
        /// Target that SendXml passes to Controller.SendXmlString with every query reply.
        /// </summary>
        const String AmpControllerServer = "amp|0:command";

        /// <summary>
        /// Maps a player's ID, not an output index, to the playlist this class created for it.
        /// Entries are replaced when Model.Playlists no longer holds the stored playlist.
        /// </summary>
        private Dictionary<int, PlaylistModel> m_playlists = new Dictionary<int, PlaylistModel>();
        /// <summary>
        /// Query history. Entries are only appended, so a D token's index stays valid for the life
        /// of the list. AddToPlaylist resolves D tokens against it by index.
        /// </summary>
        private List<QueryClipInfo> m_amp_query_info = new List<QueryClipInfo>();

        #endregion // Private Members

        #region Constructor

        /// <summary>
        /// Registers each handler twice for the fixed deck names "amp_vtr1"/"amp_vtr2" and once per
        /// output for "outN_" names. All of them route through GetOutputIndexForShortcut.
        /// </summary>
        public AMPServer(MainController controller)
        {
            Controller = controller;
            DeserializeAMPQueries();
            // The history loaded just above is written back through this handler when the session
            // saves for exit, so D tokens survive a restart.
            SessionHandler.GetSessionHandler().SaveForExit += SerializeAMPQueries;

            // Register VTR shortcuts.
            Shortcuts sh = Shortcuts.GetShortcuts();
            
            sh.AttachToShortcut("amp_vtr1_loop", OnLoopTriggered);
            sh.AttachToShortcut("amp_vtr2_loop", OnLoopTriggered);
            sh.AttachToShortcut("amp_vtr1_play", OnPlayTriggered);
            sh.AttachToShortcut("amp_vtr2_play", OnPlayTriggered);
            sh.AttachToShortcut("amp_vtr1_stop", OnStopTriggered);
            sh.AttachToShortcut("amp_vtr2_stop", OnStopTriggered);
            sh.AttachToShortcut("amp_vtr1_cue", OnCueTriggered);
            sh.AttachToShortcut("amp_vtr2_cue", OnCueTriggered);
            sh.AttachToShortcut("amp_vtr1_query", OnQueryTriggered);
            sh.AttachToShortcut("amp_vtr2_query", OnQueryTriggered);
            sh.AttachToShortcut("amp_vtr1_eject", OnEjectTriggered);
            sh.AttachToShortcut("amp_vtr2_eject", OnEjectTriggered);

            // Shortcut registration.
            for (int index = 0; index < Model.NumOutputs; index++)
            {
                // Output numbers are 1-based in shortcut names. Index 0 gives "out1_", so
                // "out1_play" is registered, which GetOutputIndexForShortcut maps back to index 0.
                String prefix = "out" + (index + 1) + "_";

                sh.AttachToShortcut(prefix + "loop", OnLoopTriggered);
                sh.AttachToShortcut(prefix + "play", OnPlayTriggered);
                sh.AttachToShortcut(prefix + "stop", OnStopTriggered);
                sh.AttachToShortcut(prefix + "cue",  OnCueTriggered);
                sh.AttachToShortcut(prefix + "query", OnQueryTriggered);
                sh.AttachToShortcut(prefix + "eject", OnEjectTriggered);
            }
        }

        #endregion // Constructor

        #region Public and Static Accessors

        /// <summary>
        /// Builds the token for what an output shows, chosen by its active mode. Live and delayed
        /// modes, and a playlist that belongs to this class, record a history entry and return
        /// "D&lt;entry&gt;-&lt;angle&gt;". Clip mode returns "C" plus the HUD label, and another
        /// playlist returns "P-name-id". The result is empty when the HUD label has no text before
        /// its first ':' or when live mode is not recording.
        /// </summary>
        public String QueryOutput(int outputIndex)
        {
            String result = string.Empty;

            // Only the part before the first ':' is used. A label of "3-2:Goal" yields "3-2",
            // which becomes "C3-2" in clip mode.
            String[] seperator = Model.Output(outputIndex).HUD.CurrentItemLabel.Split(':');

            if (seperator.Length < 1 || String.IsNullOrEmpty(seperator[0]))
            {
                return result;
            }

            if (Model.Output(outputIndex).ActiveMode == OutputModel.Mode.eClips)
            {
                result = String.Format("C{0}", seperator[0]);
            }
            else if (Model.Output(outputIndex).ActiveMode == OutputModel.Mode.ePlaylist)
            {
                PlaylistModel ioPlayList = Model.Output(outputIndex).Playlist;

                if (ioPlayList != null)
                {
                    // Only a playlist this class created for the player is described item by item.
                    // Any other playlist is returned by name and ID.
                    if (m_playlists.ContainsKey(Controller.Playa(outputIndex).ID) && ioPlayList == m_playlists[Controller.Playa(outputIndex).ID])
                    {
                        String strAngle = string.Empty;
                        int angle = -1;

                        double tc;

                        foreach (PlayListItem item in ioPlayList)
                        {
                            if (item.IsOnOutput(outputIndex))
                            {
                                tc = Model.Output(outputIndex).HUD.CurrentItemTimecode;

                                // The angle is the last character of the item ID, so "C2-5-3"
                                // gives 3. IDs starting with "*" are treated as angle 1. A last
                                // character that is not a digit leaves angle at its previous
                                // value, which starts at -1.
                                strAngle = (!item.ID.StartsWith("*")) ? item.ID.Substring(item.ID.Length - 1) : "1";

                                if (!String.IsNullOrEmpty(strAngle))
                                {
                                    Int32.TryParse(strAngle, out angle);
                                }

                                if (angle >= 0 && angle < Model.NumInputs)
                                {
                                    // Each item currently on the output adds its own history
                                    // entry, and the last one found decides the returned token.
                                    result = GetQueryInfoOnDelayed(outputIndex, angle, tc, item.IsNative ? string.Empty : item.FilePath);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Ties in with AddToPlaylist's Playlist case, which finds a playlist by
                        // this name and ID, for example "P-Highlights-4".
                        result = String.Format("P-{0}-{1}", ioPlayList.Name, ioPlayList.ID);
                    }
                }
            }     
            else if (Model.Output(outputIndex).ActiveMode == OutputModel.Mode.eLive)
            {
                // Without a recording there is no timecode to capture, so an empty result is
                // returned and no history entry is added.
                if (!Model.Recording)
                {
                    return result;
                }

                
                double frameRate = Controller.TheApp.Settings.FrameRate;

                int iAngle;
                double lastFrameTC, startTC;
                Model.GetRecordingStatus(out iAngle, out startTC, out lastFrameTC);

                // Steps back from the last recorded frame by the out-point padding, but never
                // before the recording start. With last frame 100.0, padding 2.0 and start 99.0,
                // the stored tc is max(98.0, 99.0) = 99.0.
                double frameSizeS = 0.0;
                if (Model.OutPointPaddingEnabled)
                {
                    frameSizeS = Model.OutPointPadding;
                }

                // Ensure the tc itself is not before or middle clip.
                double tc = Math.Max(lastFrameTC - frameSizeS, startTC); 

                int angle = Model.Output(outputIndex).LiveCamera; // Current camera angle.
                // LiveCamera is passed one higher here, so camera 0 is reported as angle 1.
                result = GetQueryInfoOnDelayed(outputIndex, angle + 1, tc, string.Empty);
            }

            else if (Model.Output(outputIndex).ActiveMode == OutputModel.Mode.eDelayed)
            {
                PlaybackController playa = Controller.Playa(outputIndex);

                if (playa != null)
                {
                    double tc = Model.Output(outputIndex).HUD.CurrentItemTimecode;
                    double delayedStartTC = 0.0;

                    // A stopped player uses the HUD timecode as is. A playing one is pulled back
                    // by the padding, clamped at the delayed clip's start, and stays 0.0 when
                    // there is no delayed clip.
                    if (playa.IsStopped())
                    {
                        delayedStartTC = tc;
                    }
                    else
                    {
                        Clip clip = Model.Output(outputIndex).DelayedModeClip;
                        if (clip != null)
                        {
                            // With HUD timecode 50.0, padding 1.5 and clip start 49.0, the stored
                            // timecode is max(48.5, 49.0) = 49.0.
                            double frameSizeS = 0.0;
                            if (Model.OutPointPaddingEnabled)
                            {
                                frameSizeS = Model.OutPointPadding;
                            }

                            // Interpolate time code based on the current play head position 
                            // and its in point adding the clip head room.
                            delayedStartTC = Math.Max(tc - frameSizeS, clip.StartTC);
                        }
                    }

                    int angle = Model.Output(outputIndex).LiveCamera;
                    result = GetQueryInfoOnDelayed(outputIndex, angle + 1, delayedStartTC, string.Empty);
                }
            }
            // The playlist branch leaves the result empty when no item of the playlist reports
            // being on this output.
            return result;
        }

        /// <summary>
        /// Loads the cue tokens in `what` into the output's AMP playlist, then switches the output
        /// to that playlist. Nothing happens when the index is at or past Model.NumOutputs, because
        /// no playlist is returned then.
        /// </summary>
        public void RestoreOutput(String what, int outputIndex)
        {
            PlaylistModel playlist = GetPlaylistForOutput(outputIndex);
            if (playlist != null)
            {
                // Add to Playlist.
                OutputModel output = Model.Output(outputIndex);
                PlaybackController playa = Controller.Playa(outputIndex);

                AddToPlaylist(what, outputIndex, playlist);

                // The player is stopped before its playlist and mode are swapped, and recued
                // afterwards, so playback restarts on the updated list.
                playa.Stop();

                output.Playlist = playlist;
                output.ActiveMode = OutputModel.Mode.ePlaylist;
                
                playa.Recue(true);
            }
        }
        
        /// <summary>
        /// Empties the output's AMP playlist from the end, one item at a time, without stopping
        /// playback or changing the output's mode. It creates the playlist first if none is stored
        /// for this player.
        /// </summary>
        public void ClearOutput(int outputIndex)
        {
            PlaylistModel playlist = GetPlaylistForOutput(outputIndex);
            if (playlist != null)
            {
                while (playlist.Count > 0)
                {
                    playlist.RemoveAt(playlist.Count - 1);
                }
            }
        }

        #endregion // Public and Static Accessors

        #region Private Accessors

        private MainController Controller { get; set; }
        private MainModel Model
        {
            get { return Controller.Model; }
        }

        /// <summary>
        /// Reads the count from the "amp_queries" category, then entries "amp_query0" up to
        /// count-1. A missing or unparseable count reads as zero.
        /// </summary>
        private void DeserializeAMPQueries()
        {
            // Returns at once once history is present, so history is loaded only into an empty
            // list.
            if (m_amp_query_info.Count > 0)
            {
                return;
            }

            SessionHandler sh = SessionHandler.GetSessionHandler();
            int count = 0;

            string s = sh.GetAttribute("count", "amp_queries");
            if (!String.IsNullOrEmpty(s))
            {
                Int32.TryParse(s, out count);
            }

            Double tc = 0.0;
            for (int i = 0; i < count; i++)
            {
                string category = String.Format("amp_query{0}", i);

                string path = sh.GetAttribute("path", category);
                string sTC = sh.GetAttribute("timecode", category);
                // Entries lacking a path or a parseable timecode are skipped, and the rest are
                // appended in order. The timecode is parsed with the current culture, matching the
                // ToString used in SerializeAMPQueries.
                if (!String.IsNullOrEmpty(path) && 
                    !String.IsNullOrEmpty(sTC)  && Double.TryParse(sTC, out tc))
                {
                    QueryClipInfo singleQuery = new QueryClipInfo();
                    singleQuery.Path = path;
                    singleQuery.CurrentTC = tc;

                    m_amp_query_info.Add(singleQuery);
                }
            }
        }

        /// <summary>
        /// Example: "out3_play" parses "3" from "3_play" and gives index 2. "amp_vtr2_cue" gives 1.
        /// "amp_vtr1_cue" and "out0_stop" fall through to 0. Callers use the result without further
        /// range checks.
        /// </summary>
        public static Int32 GetOutputIndexForShortcut(String shortcutName)
        {
            // Unknown prefixes map to output 0; "outN_" names map to output N-1.
            int outputIndex = 0;
            int outputNumber;

            // "prev" and "prog" map to outputs 0 and 1 like the deck names.
            if (shortcutName.StartsWith("out") && int.TryParse(shortcutName.Substring(3).Split('_')[0], out outputNumber) && outputNumber > 0)
            {
                outputIndex = outputNumber - 1;
            }
            else if (shortcutName.StartsWith("prog") || 
                     shortcutName.StartsWith("amp_vtr2"))
            {
                outputIndex = 1;
            }

            return outputIndex;
        }

        /// <summary>
        /// Returns the playlist stored for this output's player, and creates one when none is
        /// stored or the stored one has been removed from Model.Playlists. Returns null when the
        /// index is at or past Model.NumOutputs.
        /// </summary>
        private PlaylistModel GetPlaylistForOutput(int index)
        {
            if (index < Model.NumOutputs)
            {
                int key = Controller.Playa(index).ID;

                if (!m_playlists.ContainsKey(key) ||
                     Model.Playlists.Contains(m_playlists[key]) == false)
                {
                    // Did not find an associated playlist. Create a new one.
                    Model.AddNewPlaylist();
                    // Relies on AddNewPlaylist appending, so the last entry in Model.Playlists is
                    // taken as the new playlist.
                    m_playlists[key] = Model.Playlists[Model.Playlists.Count - 1];
                    m_playlists[key].Name = "EXT VTR";
                }

                return m_playlists[key];
            }

            return null;
        }

        #endregion // Private Accessors

        #region Event Handlers

        /// <summary>
        /// A Boolean value sets looping explicitly, and any other value toggles the current setting
        /// on the resolved player.
        /// </summary>
        private void OnLoopTriggered(object sender, ShortcutEventArgs args)
        {
            PlaybackController playa = Controller.Playa(GetOutputIndexForShortcut(args.ShortcutName));
            if (playa == null)
            {
                return;
            }

            bool loop;

            if (args.Value is Boolean)
            {
                loop = (Boolean)args.Value;
            }
            else
            {
                loop = !playa.GetLoop();
            }

            playa.SetLoop(loop);

            // The shared "loop" shortcut state reflects the active player, which need not be the
            // player just changed.
            Shortcuts.GetShortcuts().SetState("loop", Controller.GetActivePlaya().GetLoop());
        }

        private void OnPlayTriggered(object sender, ShortcutEventArgs args)
        {
            int outputIndex = GetOutputIndexForShortcut(args.ShortcutName);
            // Play and stop are ignored while the output shows live input.
            if (Model.Output(outputIndex).ActiveMode == OutputModel.Mode.eLive)
            {
                return;
            }

            Controller.Playa(outputIndex).Play(true);
        }
        
        private void OnStopTriggered(object sender, ShortcutEventArgs args)
        {
            int outputIndex = GetOutputIndexForShortcut(args.ShortcutName);
            if (Model.Output(outputIndex).ActiveMode == OutputModel.Mode.eLive)
            {
                return;
            }

            Controller.Playa(outputIndex).Stop();
        }

        private void OnCueTriggered(object sender, ShortcutEventArgs args)
        {
            int outputIndex = GetOutputIndexForShortcut(args.ShortcutName);

            // A string value carries cue tokens to load. Without one, the output is only switched
            // to its existing AMP playlist and recued.
            if (args.Value is String)
            {
                String what = (String)args.Value;
                RestoreOutput(what, outputIndex);
                return;
            }

            PlaylistModel playlist = GetPlaylistForOutput(outputIndex);
            if (playlist != null)
            {
                OutputModel output = Model.Output(outputIndex);
                PlaybackController playa = Controller.Playa(outputIndex);
                playa.Stop();

                output.Playlist = playlist;
                output.ActiveMode = OutputModel.Mode.ePlaylist;

                playa.Recue(true);
            }
        }

        /// <summary>
        /// Eject only empties the AMP playlist through ClearOutput.
        /// </summary>
        private void OnEjectTriggered(object sender, ShortcutEventArgs args)
        {
            int outputIndex = GetOutputIndexForShortcut(args.ShortcutName);
            ClearOutput(outputIndex);
        }

        private void OnQueryTriggered(object sender, ShortcutEventArgs args)
        {
            // The caller's value comes back unchanged as the reply's tag, so it can match replies
            // to requests.
            String tag = string.Empty;

            if (args.Value != null)
            {
                tag = args.Value.ToString();
            }

            int outputIndex = GetOutputIndexForShortcut(args.ShortcutName);
            String what = QueryOutput(outputIndex);

            if (!String.IsNullOrEmpty(what))
            {
                NotificationSystem.Instance.AddMessage(String.Format("AMP Query Result : {0}", what));
            }

            // Reply layout is "index|tag|token", for example "1|7|C3-2". It is sent even when the
            // token is empty, in which case no notification is shown.
            String response = outputIndex.ToString() + "|" + tag + "|" + what;
            SendXml(response);
        }

        #endregion // Event Handlers

        #region Private Methods

        /// <summary>
        /// Writes each history entry under "amp_query&lt;i&gt;" and writes the count last under
        /// "amp_queries". DeserializeAMPQueries reads the same keys back.
        /// </summary>
        private void SerializeAMPQueries(object sender, EventArgs e)
        {
            SessionHandler sh = SessionHandler.GetSessionHandler();

            for (int index = 0; index < m_amp_query_info.Count; index++)
            {
                string category = String.Format("amp_query{0}", index);
                sh.SetAttribute("path", m_amp_query_info[index].Path, category, false);
                sh.SetAttribute("timecode", m_amp_query_info[index].CurrentTC.ToString(), category, false);
            }

            sh.SetAttribute("count", m_amp_query_info.Count.ToString(), "amp_queries", true);
        }

        /// <summary>
        /// Parses a "|"-separated cue string and appends whatever each token resolves to onto the
        /// given playlist, in token order. Tokens that cannot be resolved are skipped.
        /// </summary>
        private void AddToPlaylist(String what, int outputIndex, PlaylistModel playlist)
        {
            String[] sep = { "|" };
            // Empty pieces are dropped, so "C1-0-1||P-A-2" yields two tokens.
            String[] arr = what.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            foreach (String item in arr)
            {
                switch (GetCueItemType(item))
                {
                    // Clip ID's are represented as CX-Y-Z, where X is the camera index (1 based),
                    // Y is the clip index (0 based) and Z is the angle (X based).
                    case CueItemType.Clip:
                        {
                            int camera;
                            int indexOfClip;
                            int angle;
                            if (Controller.Ops.FindClipWithID(item, out camera, out indexOfClip, out angle))
                            {
                                // Cue the clip.
                                Clip clip = Model.Clips[camera][indexOfClip];
                                // The angle from the ID is 1-based, while Ops.AddToPlaylist takes
                                // it 0-based, hence angle - 1.
                                Controller.Ops.AddToPlaylist(clip, angle - 1, playlist);
                            }
                        }
                    break;

                    // Playlists names are represented as PX-Y where, X is the playlist name and Y is the playlist id.
                    case CueItemType.Playlist:
                        {
                            string playlistName;
                            int id = -1;
                            if (Controller.Ops.FindPlaylistWithID(item, out id, out playlistName))
                            {
                                for (int i = 0; i < Model.Playlists.Count; ++i)
                                {
                                    // A playlist matches when its name, compared without case, and
                                    // its ID both match. Each match appends its items and copies
                                    // its music track.
                                    if (String.Equals(playlistName, Model.Playlists[i].Name, StringComparison.OrdinalIgnoreCase) &&
                                        id == Model.Playlists[i].ID)
                                    {
                                        // Copy all of this playlist and all its settings into current one.
                                        PlaylistModel list = Model.Playlists[i];
                                        if (list != null)
                                        {
                                            if (list.MusicTrack != null)
                                            {
                                                playlist.MusicTrack.Copy(list.MusicTrack);
                                            }
                                            
                                            foreach (PlayListItem play in list)
                                            {
                                                playlist.Add(play);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    break;

                    case CueItemType.Delayed:
                        {
                            int queryCount;
                            int outIndex;

                            // The history count is passed as the bound for the index parsed from
                            // the token. The parsed output number is then used 1-based below as
                            // outIndex - 1.
                            if (Controller.Ops.FindDelayedTCWithIndex(item, out queryCount, out outIndex, m_amp_query_info.Count))
                            {
                                QueryClipInfo clipInfo = m_amp_query_info[queryCount];
                                String partialPath = clipInfo.Path;
                                Double inTimeCode = clipInfo.CurrentTC;

                                // Convert the time code back to text.
                                string tcText = TimeCodeUtilities.ConvertSecondsToString(inTimeCode, Model.Output(outputIndex).HUD.CurrentItemFrameRate);
                                // The stored seconds are formatted with the output's current frame
                                // rate. A token whose time cannot be formatted is skipped.
                                if (String.IsNullOrEmpty(tcText))
                                {
                                    continue;
                                }

                                if (String.IsNullOrEmpty(partialPath))
                                {
                                    // Update delayed mode clip in or out tcs.
                                    Controller.TheApp.Window.GoToTimeCode(tcText, -1);

                                    Clip delayedToAdd = Controller.Model.Output(outputIndex).DelayedModeClip;
                                    if (delayedToAdd != null)
                                    {
                                        // Overlapped playback.
                                        delayedToAdd.InTC = inTimeCode;

                                        double fps = Controller.TheApp.Settings.FrameRate;
                                        int iAngle;
                                        double out_tc, in_tc;

                                        Model.GetRecordingStatus(out iAngle, out in_tc, out out_tc);
                                        // The window first seeks to the stored time. The delayed
                                        // clip then takes that time as its in point and the latest
                                        // recorded frame as its out point before it is added.
                                        delayedToAdd.Complete(out_tc, true);

                                        // Overlapped playback.
                                        Controller.Ops.AddToPlaylist(delayedToAdd, (outIndex - 1), playlist);
                                    }
                                }
                                else
                                {
                                    // A history entry with a path imports that file starting at
                                    // the stored timecode.
                                    ArrayList clips = new ArrayList();
                                    clips.Add(partialPath);
                                    playlist.import_clips(clips, inTimeCode, false);
                                }
                            }
                        }
                    break;

                    case CueItemType.Path:
                        {
                            ArrayList clips = new ArrayList();
                            clips.Add(item);
                            // A token that names an existing file is imported whole.
                            playlist.import_clips(clips, false);
                        }
                    break;

                    case CueItemType.XML:
                        {
                            // Malformed XML is skipped, like an item that cannot be found. A
                            // root named "playlist" loads with keep set to true.
                            XElement el = null;
                            try
                            {
                                el = XElement.Parse(item);
                            }
                            catch (System.Xml.XmlException)
                            {
                            }
                            if (el != null)
                            {
                                // XElement.Name compares against "playlist" as a name without a
                                // namespace.
                                bool keep = (el.Name == "playlist");                              
                                Controller.Ops.LoadAmpXml(el, playlist, keep);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Appends the moment to the history and returns a token for its new index. With three
        /// entries already stored and angle 2, the result is "D3-2".
        /// </summary>
        private string GetQueryInfoOnDelayed(int outIndex, int angle, double tc, string path)
        {
            QueryClipInfo item = new QueryClipInfo();
            item.Path = path;
            item.CurrentTC = tc;

            m_amp_query_info.Add(item);
            return String.Format("D{0}-{1}", m_amp_query_info.Count - 1, angle);
        }

        /// <summary>
        /// Order matters. The file test runs first, so an existing "C:\clips\a.mov" is a Path
        /// rather than a Clip. Letter prefixes are matched without case, so "c3-1-2" is a Clip.
        /// </summary>
        private CueItemType GetCueItemType(string item)
        {
            // The token must contain at least one character that is invalid in a file name, such
            // as a path separator, and must name an existing file. A bare existing file name with
            // no such character falls through to the prefix checks.
            if (item.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 && File.Exists(item))
            {
                return CueItemType.Path;
            }
            else if (item.StartsWith("C", StringComparison.OrdinalIgnoreCase))
            {
                return CueItemType.Clip;
            }
            else if (item.StartsWith("P", StringComparison.OrdinalIgnoreCase))
            {
                return CueItemType.Playlist;
            }
            else if (item.StartsWith("D", StringComparison.OrdinalIgnoreCase))
            {
                return CueItemType.Delayed;
            }
            else if (item.StartsWith("<", StringComparison.OrdinalIgnoreCase))
            {
                return CueItemType.XML;
            }

            return CueItemType.None;
        }

        /// <summary>
        /// Wraps the reply as &lt;amp_response&gt;&lt;amp_command name="query"
        /// value="..."/&gt;&lt;/amp_response&gt; and sends it to the AMP controller target.
        /// </summary>
        private void SendXml(String response)
        {
            XElement xe;

            xe = new XElement("amp_response",
                              new XElement("amp_command", new XAttribute("name", "query"),
                                                          new XAttribute("value", response)));

            Controller.SendXmlString(AmpControllerServer, xe.ToString());
        }

        #endregion // Private Methods
    }
}
