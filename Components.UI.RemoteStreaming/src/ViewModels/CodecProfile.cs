/*
 * Pairs an H264Profile with a display name. The constructor sets both, and both stay writable.
 */
namespace Components.UI.RemoteStreaming.ViewModels
{
    public class CodecProfile
    {
        public H264Profile Profile { get; set; }
        public string ProfileName { get; set; }

        public CodecProfile(H264Profile profile, string name)
        {
            Profile = profile;
            ProfileName = name;
        }
    }
}
