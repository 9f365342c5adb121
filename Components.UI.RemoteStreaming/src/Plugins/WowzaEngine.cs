using Components.UI.RemoteStreaming.ViewModels;

using System;
using System.Collections.ObjectModel;

namespace Components.UI.RemoteStreaming.Plugins
{
    /// <summary>
    /// The local streaming server (offered only on the server product); the user types in the destination settings.
    /// </summary>
    public sealed class WowzaEngine : Plugin
    {
        public override string Name
        {
            get { return "Wowza Streaming Engine"; }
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
            get { return new Guid("2BA605DF-3239-41A8-8D15-FF0BB6E65934"); }
        }

        public override ObservableCollection<Items.SelectableItem> SelectableItemCollection { get; protected set; }

        public WowzaEngine()
        {
            SelectableItemCollection = new ObservableCollection<Items.SelectableItem>();
        }
    }
}
