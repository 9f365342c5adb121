/*
 * Defines a plugin named Custom with a fixed identifier, multi-channel selection allowed and an
 * empty selectable-item list created at construction; all other behaviour comes from the Plugin
 * base class.
 */
using Components.UI.RemoteStreaming.ViewModels;

using System;
using System.Collections.ObjectModel;

using System.Windows;

using Framework.UI.Localization;

namespace Components.UI.RemoteStreaming.Plugins
{
    public sealed class CustomPlugin : Plugin
    {
        public override string Name
        {
            get { return "Custom"; }
        }

        public override bool AllowMultiChannelSelections
        {
            get { return true; }
        }

        public override Guid Identifier
        {
            get { return new Guid("2E8DCDD2-8CEF-4440-BF7A-7D317F9DE4D2"); }
        }

        /// <summary>
        /// The protected setter means only the class hierarchy can replace the list; other code can
        /// change only its contents.
        /// </summary>
        public override ObservableCollection<Items.SelectableItem> SelectableItemCollection { get; protected set; }

        public CustomPlugin()
        {
            try
            {
                SelectableItemCollection = new System.Collections.ObjectModel.ObservableCollection<Items.SelectableItem>();
            }
            catch { }
        }
    }
}
