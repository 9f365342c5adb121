using System;
using System.Collections.Generic;
using System.Windows;

using Framework.UI;

namespace Modules2.Replay.WPF.UndoRedo
{
    /// <summary>
    /// Undo and redo of the clips and playlist items added to the active output: an undo takes
    /// the last addition off the controller's undo list and removes its items; a redo adds them
    /// back where they were.
    /// </summary>
    public class UndoRedoModelBase : ObservableObject
    {
        private readonly Stack<Operations.UndoEntry> m_redo_list = new Stack<Operations.UndoEntry>();

        private static MainController Controller { get { return ((App)Application.Current).Controller; } }
        private static MainModel Model { get { return ((App)Application.Current).Model; } }

        public void Undo()
        {
            Operations.UndoEntry entry = Controller.Ops.PopUndo();
            if (entry == null) return;
            OutputModel output = Model.Output(Model.ActiveOutput);
            if (entry.IsPlaylist)
            {
                foreach (PlayListItem item in entry.PlaylistItems)
                    output.Playlist.Remove(item);
            }
            else
            {
                foreach (Clip clip in entry.Clips)
                    output.Clips.Remove(clip);
                output.Clips.ReSyncID(entry.Insert, output.Clips.Count - entry.Insert);
            }
            m_redo_list.Push(entry);
        }

        public void Redo()
        {
            if (m_redo_list.Count == 0) return;
            Operations.UndoEntry entry = m_redo_list.Pop();
            OutputModel output = Model.Output(Model.ActiveOutput);
            if (entry.IsPlaylist)
            {
                foreach (PlayListItem item in entry.PlaylistItems)
                    output.Playlist.Add(item);
            }
            else
            {
                int first = Math.Min(entry.Insert, output.Clips.Count);
                int insert = first;
                foreach (Clip clip in entry.Clips)
                    output.Clips.Insert(insert++, clip);
                output.Clips.ReSyncID(first, output.Clips.Count - first);
            }
            Controller.Ops.AddToUndoList(entry.Insert, entry.Clips, entry.PlaylistItems, entry.IsPlaylist);
        }
    }
}
