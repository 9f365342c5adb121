using Components.UI.RemoteStreaming.ViewModels;

using System;
using System.Collections.ObjectModel;

namespace Components.UI.RemoteStreaming.Plugins
{
    /// <summary>
    /// The video site; the user types in the destination settings (its account sign-in is not part of this build).
    /// </summary>
    public sealed class YoutubePlugin : Plugin
    {
        public override string Name
        {
            get { return "YouTube"; }
        }

        public override bool AllowMultiChannelSelections
        {
            get { return true; }
        }

        /// <summary>
        /// This Guid identifies the provider, so it must not change or saved presets will no longer
        /// match it.
        /// </summary>
        public override Guid Identifier
        {
            get { return new Guid("FB96375E-710B-41E4-A611-9B3E4E8A9223"); }
        }

        public override ObservableCollection<Items.SelectableItem> SelectableItemCollection { get; protected set; }

        public YoutubePlugin()
        {
            SelectableItemCollection = new ObservableCollection<Items.SelectableItem>();
        }
    }
}
