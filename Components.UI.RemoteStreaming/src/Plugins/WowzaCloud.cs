using Components.UI.RemoteStreaming.ViewModels;

using System;
using System.Collections.ObjectModel;

namespace Components.UI.RemoteStreaming.Plugins
{
    /// <summary>
    /// The hosted streaming service; the user types in the destination settings (no sign-in).
    /// </summary>
    public sealed class WowzaCloud : Plugin
    {
        public override string Name
        {
            get { return "Wowza Streaming Cloud"; }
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
            get { return new Guid("F7B26579-5E41-4A79-A462-AB821F467313"); }
        }

        public override ObservableCollection<Items.SelectableItem> SelectableItemCollection { get; protected set; }

        public WowzaCloud()
        {
            SelectableItemCollection = new ObservableCollection<Items.SelectableItem>();
        }
    }
}
