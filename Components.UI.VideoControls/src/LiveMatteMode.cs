/*
 * Immutable pair of a display name and a LiveMatteModeEnum value, used by LiveMatte2 as selectable
 * entries.
 */
namespace Components.UI.VideoControls
{
    public class LiveMatteMode
    {
        public string DisplayName { get; private set; }
        public LiveMatteModeEnum Mode { get; private set; }

        public LiveMatteMode(string displayName, LiveMatteModeEnum mode)
        {
            DisplayName = displayName;
            Mode = mode;
        }
    }
}
