/*
 * Kinds of change to a memory preset, each tagged with a lowercase Description text.
 */
using NLog;
using System.Windows;

namespace Components.UI.VideoControls.PresetDock
{
    /// <summary>
    /// Added is 0, Removed 1, Updated 2 and Renamed 3; the Description strings new, deleted,
    /// updated and renamed give each one a text form.
    /// </summary>
    public enum MemPresetChangeType
    {
        /// <summary>
        /// aka 'new'
        /// </summary>
        [System.ComponentModel.Description("new")]
        Added,
        /// <summary>
        /// aka deleted
        /// </summary>
        [System.ComponentModel.Description("deleted")]
        Removed,

        [System.ComponentModel.Description("updated")]
        Updated,

        [System.ComponentModel.Description("renamed")]
        Renamed,
    }
}
