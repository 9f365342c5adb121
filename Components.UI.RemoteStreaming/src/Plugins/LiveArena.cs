/*
 * Describes an auto-configured streaming destination by name, fixed identifier and configuration
 * address. It also supplies the bitrate query string that is added to the stream ID.
 */
using System;
using Components.UI.RemoteStreaming.ViewModels;

namespace Components.UI.RemoteStreaming.Plugins
{
  public sealed class LiveArena : AutoconfigurePlugin
  {
    public override string Name { get { return "LiveArena"; } }
    public override Guid Identifier { get { return new Guid("9BC21B18-7B5B-474F-A0E0-339E80A6262A"); } }
    public override string AutoConfigURL { get { return @"https://tricaster.bcapi.livearena.com"; } } 

    public LiveArena() { }

    public override string GenerateStreamIDArgs(StreamConnectionPreset preset, StreamingProfile encoderProfile)
    {
      // Example: a 5000 video and 128 audio bitrate yields ?videodatarate=5000&audiodatarate=128.
      // The preset argument is not used.
      return string.Format(@"?videodatarate={0}&audiodatarate={1}", encoderProfile.VideoBitrate, encoderProfile.AudioBitrate);
    }
  }
}
