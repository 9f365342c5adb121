/*
 * Dialog model holding a streaming profile for editing; Clone builds a new dialog around whatever
 * Profile.Clone() returns.
 */
using Components.UI.RemoteStreaming.ViewModels;
using Framework.UI;

namespace Components.UI.RemoteStreaming
{
    public class StreamingProfileConfigurationDialog : DialogModel
    {
        public StreamingProfile Profile { get; set; }

        public StreamingProfileConfigurationDialog(StreamingProfile profile)
        {
            Profile = profile;
        }

        public override object Clone()
        {
            // Profile must be non-null here, since Clone is called on it directly.
            return new StreamingProfileConfigurationDialog(Profile.Clone());
        }
    }
}
