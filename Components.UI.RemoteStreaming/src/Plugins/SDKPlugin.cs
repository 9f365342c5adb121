/*
 * Marks every plugin derived from it as an SDK plugin by overriding IsSDKPlugin to return true.
 */
namespace Components.UI.RemoteStreaming.Plugins
{
    public abstract class SDKPlugin : Components.UI.RemoteStreaming.ViewModels.Plugin
    {
        public override bool IsSDKPlugin
        {
            get
            {
                return true;
            }
        }

        protected SDKPlugin() : base()
        {
        }
    }
}
