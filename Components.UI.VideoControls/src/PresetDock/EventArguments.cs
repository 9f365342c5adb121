/*
 * Event payloads for the preset dock: one carries a single MemPreset, the other carries a slot
 * index plus a MemPresetChangeType. An extension method maps that change type to a short lowercase
 * word for display.
 */
namespace Components.UI.VideoControls.PresetDock
{
    using System;

    public class MemPresetEventArgs : EventArgs
    {
        private MemPreset _MemPreset;

        public MemPresetEventArgs(MemPreset memPreset)
        {
            MemPreset = memPreset;
        }

        public MemPreset MemPreset
        {
            get { return _MemPreset; }
            set { _MemPreset = value; }
        }
    }

    public class MemPresetChangedEventArgs : EventArgs
    {
        public int MemPresetIndex { get; set; }
        public MemPresetChangeType MemPresetChangeType { get; set; }

        public MemPresetChangedEventArgs(int index, MemPresetChangeType changeType)
        {
            MemPresetChangeType = changeType;
            MemPresetIndex = index;
        }
    }

    public static class MemPresetChangeTypeExtensions
    {
        public static string ToFriendlyString(this MemPresetChangeType me)
        {
            switch (me)
            {
                case MemPresetChangeType.Added:
                    return "new";
                case MemPresetChangeType.Removed:
                    return "deleted";
                case MemPresetChangeType.Updated:
                    return "updated";
                // Any change type other than Added, Removed or Updated yields an empty string
                // rather than throwing, so callers always get a string back.
                default:
                    return "";
            }
        }
    }
}
