using System.Collections.Generic;
using System.Windows.Controls;

namespace Modules2.Replay.WPF
{
    public static class DataGridUtils
    {
        /// <summary>
        /// The clips of the grid's selected cells in row order, each with the angles of its
        /// selected media cells (column index minus media_offset). A clip with no media cell
        /// selected gets angle 0.
        /// </summary>
        public static List<SelectedClip> GetSelectedClips(DataGrid grid, int media_offset)
        {
            Dictionary<Clip, SelectedClip> by_clip = new Dictionary<Clip, SelectedClip>();
            foreach (DataGridCellInfo cell in grid.SelectedCells)
            {
                Clip clip = cell.Item as Clip;
                if (clip == null) continue;
                SelectedClip selected;
                if (!by_clip.TryGetValue(clip, out selected))
                    by_clip[clip] = selected = new SelectedClip(clip);
                int angle = cell.Column == null ? -1 : cell.Column.DisplayIndex - media_offset;
                if (angle >= 0 && angle < clip.Aliases.Count && !selected.Angles.Contains(angle))
                    selected.Angles.Add(angle);
            }
            List<SelectedClip> result = new List<SelectedClip>();
            foreach (object item in grid.Items)
            {
                Clip clip = item as Clip;
                SelectedClip selected;
                if (clip != null && by_clip.TryGetValue(clip, out selected))
                {
                    if (selected.Angles.Count == 0)
                        selected.Angles.Add(0);
                    selected.Angles.Sort();
                    result.Add(selected);
                }
            }
            return result;
        }
    }
}
