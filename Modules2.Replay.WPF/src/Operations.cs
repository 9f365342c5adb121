using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Xml.Linq;

using Components.UI.Ext;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay station's edits on clips and playlists that several controls share: cue ids
    /// ("C{camera}-{clip}-{angle}", "P{name}-{id}", "D{point}-{angle}") turned back into clips,
    /// playlists and stored points, clips added to playlists, the undo list of additions and the
    /// links made for recorded clips.
    /// </summary>
    public class Operations
    {
        /// <summary>One addition: clips from index Insert of the clips list, or playlist items.</summary>
        public class UndoEntry
        {
            public int Insert;
            public List<Clip> Clips;
            public List<PlayListItem> PlaylistItems;
            public bool IsPlaylist;
        }

        private readonly MainController m_controller;
        private readonly Stack<UndoEntry> m_undo_list = new Stack<UndoEntry>();
        private bool m_initialized;

        public Operations(MainController controller)
        {
            m_controller = controller;
        }

        public MainWindow theWindow { get { return m_controller.TheApp.Window; } }

        /// <summary>Additions are only put on the undo list once the program has started.</summary>
        public void Initialized()
        {
            m_initialized = true;
        }

        /// <summary>Takes the last addition off the undo list; null when it is empty.</summary>
        public UndoEntry PopUndo()
        {
            return m_undo_list.Count > 0 ? m_undo_list.Pop() : null;
        }

        public void AddToUndoList(int insert, List<Clip> clips, List<PlayListItem> playlist_items)
        {
            AddToUndoList(insert, clips, playlist_items, false);
        }

        public void AddToUndoList(int insert, List<Clip> clips, List<PlayListItem> playlist_items, bool is_playlist)
        {
            if (!m_initialized) return;
            m_undo_list.Push(new UndoEntry { Insert = insert, Clips = clips, PlaylistItems = playlist_items, IsPlaylist = is_playlist });
        }

        /// <summary>
        /// Links each camera's file of the new recording track into the clips folder, so the
        /// recording shows there under its own name while it is being written.
        /// </summary>
        public void CreateLinkForRecordedClips(int track_no)
        {
            string clips_dir = Application.Current != null ? Application.Current.Properties["clips_dir"] as string : null;
            if (string.IsNullOrEmpty(clips_dir)) return;
            foreach (List<string> camera_paths in m_controller.Model.RecordPaths)
            {
                foreach (string path_format in camera_paths)
                {
                    string recorded = string.Format(CultureInfo.InvariantCulture, path_format, track_no);
                    string link = Path.Combine(clips_dir, Path.GetFileName(recorded));
                    if (File.Exists(recorded) && !File.Exists(link))
                        API.NativeMethods.CreateHardLink(link, recorded, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// "C{camera}-{clip}-{angle}": camera and angle 1-based, clip 0-based. Gives the camera
        /// 0-based and the angle as written; false when the id is malformed or names no clip.
        /// </summary>
        public bool FindClipWithID(string id, out int camera, out int index_of_clip, out int angle)
        {
            camera = index_of_clip = angle = -1;
            string[] parts = id.Substring(1).Split('-');
            if (parts.Length != 3
                || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out camera)
                || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out index_of_clip)
                || !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out angle))
                return false;
            camera -= 1;
            List<ClipsModel> clips = m_controller.Model.Clips;
            return camera >= 0 && camera < clips.Count && index_of_clip >= 0 && index_of_clip < clips[camera].Count
                && angle >= 1 && angle <= Clip.ms_max_inputs;
        }

        /// <summary>"P{name}-{id}" or "P-{name}-{id}"; the name may itself hold dashes.</summary>
        public bool FindPlaylistWithID(string item, out int id, out string name)
        {
            id = -1;
            name = null;
            string text = item.Substring(1);
            if (text.StartsWith("-")) text = text.Substring(1);
            int dash = text.LastIndexOf('-');
            if (dash < 0 || !int.TryParse(text.Substring(dash + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                return false;
            name = text.Substring(0, dash);
            return true;
        }

        /// <summary>"D{point}-{angle}": the stored point must be one of the count stored.</summary>
        public bool FindDelayedTCWithIndex(string item, out int query_index, out int angle, int count)
        {
            query_index = angle = -1;
            string[] parts = item.Substring(1).Split('-');
            return parts.Length == 2
                && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out query_index)
                && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out angle)
                && query_index >= 0 && query_index < count;
        }

        /// <summary>Appends the clip's angle (0-based) to the playlist, as recorded or as a file.</summary>
        public void AddToPlaylist(Clip clip, int angle, PlaylistModel playlist)
        {
            string id = string.Format(CultureInfo.InvariantCulture, "{0}-{1}", clip.ID, angle + 1);
            string alias = angle >= 0 && angle < clip.Aliases.Count ? clip.Aliases[angle] : string.Empty;
            PlayListItem item = clip.IsNative
                ? new PlayListItem(clip.TrackNo, angle, clip.FrameRate, id, alias, clip.StartTC, clip.EndTC, clip.InTC, clip.OutTC)
                : new PlayListItem(clip.FilePath, clip.FrameRate, id, alias, clip.StartTC, clip.EndTC, clip.InTC, clip.OutTC);
            playlist.Add(item);
            m_controller.PlaylistAdded(new List<PlayListItem> { item });
        }

        /// <summary>
        /// Fills the playlist from an AMP cue's XML: items naming a clip id ("id") are added from
        /// the clips, items naming a file ("path") are imported. Unless keep is set the playlist
        /// is emptied first.
        /// </summary>
        public void LoadAmpXml(XElement xml, PlaylistModel playlist, bool keep)
        {
            if (!keep) playlist.Clear();
            System.Collections.ArrayList files = new System.Collections.ArrayList();
            foreach (XElement item in xml.Elements())
            {
                string id = (string)item.Attribute("id");
                string path = (string)item.Attribute("path");
                int camera, index, angle;
                if (id != null && FindClipWithID(id, out camera, out index, out angle))
                    AddToPlaylist(m_controller.Model.Clips[camera][index], angle - 1, playlist);
                else if (!string.IsNullOrEmpty(path))
                    files.Add(path);
            }
            if (files.Count > 0)
                playlist.import_clips(files, false);
        }

        /// <summary>
        /// Each external video input's source, now and at every change: a hardware source holds
        /// a display reference on its switcher input (the list index), so the switcher keeps that
        /// input at full quality.
        /// </summary>
        public void HandleExtInputVideoSourceChanges()
        {
            List<ExternalInputSourceController> list = m_controller.ExtInputVideoSourceControllerList;
            if (list == null) return;
            for (int i = 0; i < list.Count; i++)
            {
                int input = i;
                ExternalInputSourceController video = list[i];
                m_controller.AdjustQualityForHardwareInputs(input, video.GetSelectedSourceType() == InputSourceType.ExtSource);
                video.SelectedSourceChanged += (s, e) =>
                    m_controller.AdjustQualityForHardwareInputs(input, video.GetSelectedSourceType() == InputSourceType.ExtSource);
            }
        }

        /// <summary>Each external audio input's latency follows its source, now and at every change.</summary>
        public void HandleExtInputAudioSourceChanges()
        {
            List<ExternalInputSourceController> list = m_controller.ExtInputAudioSourceControllerList;
            if (list == null) return;
            foreach (ExternalInputSourceController audio in list)
                FollowAudioLatency(audio);
        }

        /// <summary>The timecode audio input's latency follows its source like the other audio inputs.</summary>
        public void HandleExtAudioTimeCodeControllerSourceChanges()
        {
            if (m_controller.ExternalAudioTimeCodeController != null)
                FollowAudioLatency(m_controller.ExternalAudioTimeCodeController);
        }

        private static void FollowAudioLatency(ExternalInputSourceController audio)
        {
            audio.ProcessLatencyChanges(false);
            audio.SelectedSourceChanged += (s, e) => audio.ProcessLatencyChanges(false);
        }
    }
}
