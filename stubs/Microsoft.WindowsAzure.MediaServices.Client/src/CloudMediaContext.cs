// Stand-in for the cloud media-services client SDK (Microsoft.WindowsAzure.MediaServices.Client):
// the account context, its live channels and the sign-in types the channel listing uses. The
// service is not reachable from this build: reading the channels reports that.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsAzure.MediaServices.Client
{
    public enum ChannelState { Stopped, Starting, Running, Stopping, Deleting }

    public enum StreamingProtocol { FragmentedMP4, RTMP }

    public class AzureEnvironment
    {
    }

    public static class AzureEnvironments
    {
        public static readonly AzureEnvironment AzureCloudEnvironment = new AzureEnvironment();
    }

    public class AzureAdTokenCredentials
    {
        public AzureAdTokenCredentials(string tenant, AzureEnvironment environment)
        {
        }
    }

    public class AzureAdTokenProvider
    {
        public AzureAdTokenProvider(AzureAdTokenCredentials credentials)
        {
        }
    }

    public class ChannelEndpoint
    {
        public Uri Url { get; set; }
    }

    public class ChannelInput
    {
        public StreamingProtocol StreamingProtocol { get; set; }
        public IList<ChannelEndpoint> Endpoints { get; set; }
    }

    public interface IChannel
    {
        string Name { get; }
        ChannelState State { get; }
        ChannelInput Input { get; }
    }

    public class CloudMediaContext
    {
        public CloudMediaContext(Uri apiServer, AzureAdTokenProvider tokenProvider)
        {
        }

        public IEnumerable<IChannel> Channels
        {
            get { throw new InvalidOperationException("The media services account cannot be reached: its client is not part of this build."); }
        }
    }
}
