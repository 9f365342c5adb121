/*
 * Defines one autoconfigure plugin entirely through constant overrides: a display name, an
 * identifier GUID built from a fixed string on each read, and an http address returned from
 * AutoConfigURL.
 */
using Components.UI.RemoteStreaming.ViewModels;
using System;

namespace Components.UI.RemoteStreaming.Plugins
{
    public sealed class StreamingMediaHosting : AutoconfigurePlugin
    {
        public override string Name
        {
            get { return "Streaming Media Hosting"; }
        }

        public override Guid Identifier
        {
            get { return new Guid("05D51D15-0D82-4AFA-86D8-38DBD8A6CACC"); }
        }

        public override string AutoConfigURL
        {
            get { return "http://mediaplatform.streamingmediahosting.com"; }
        }
    }
}
