using Components.UI.RemoteStreaming.ViewModels;

using System;
using System.Collections.ObjectModel;

namespace Components.UI.RemoteStreaming.Plugins
{
    /// <summary>
    /// The game streaming site; the user types in the destination settings (its account sign-in is not part of this build).
    /// </summary>
    public sealed class TwitchTV : Plugin
    {
        public override string Name
        {
            get { return "Twitch"; }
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
            get { return new Guid("52665BF3-72E5-4928-8956-00F4DF2D641E"); }
        }

        public override ObservableCollection<Items.SelectableItem> SelectableItemCollection { get; protected set; }

        public TwitchTV()
        {
            SelectableItemCollection = new ObservableCollection<Items.SelectableItem>();
        }
    }
}
