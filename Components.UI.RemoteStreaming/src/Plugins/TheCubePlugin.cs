/*
 * Supplies another autoconfigure plugin whose behaviour comes from its base class; it only
 * overrides the display name, a constant identifier GUID and the AutoConfigURL address.
 */
using Components.UI.RemoteStreaming.ViewModels;
using System;

namespace Components.UI.RemoteStreaming.Plugins
{
    public sealed class TheCubePlugin : AutoconfigurePlugin
    {
        public override string Name
        {
            get { return "The Cube"; }
        }

        public override Guid Identifier
        {
            get { return new Guid("A0B74224-8018-4EC6-BFCB-86E8BCD3E473"); }
        }

        public override string AutoConfigURL
        {
            get { return "http://thecube.com/streaming/tricaster"; }
        }
    }
}
