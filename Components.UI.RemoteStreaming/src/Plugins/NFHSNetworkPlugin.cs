/*
 * Extends an auto-configured destination with two HTTP hooks that send a plain GET to the preset's
 * start URL after a stream starts and to its stop URL after it stops. Each hook reports success
 * when its URL is empty or the request completes. It reports false when any exception occurs
 * during the request. The response body is read and discarded.
 */
using System;
using Components.UI.RemoteStreaming.ViewModels;
using System.Net;
using System.IO;

namespace Components.UI.RemoteStreaming.Plugins
{
  public sealed class NFHSNetworkPlugin : AutoconfigurePlugin
  {
    public override string Name { get { return "NFHS Network"; } }
    public override Guid Identifier { get { return new Guid("54C4233E-2801-4078-ADFE-F0119FDBD931"); } }
    public override string AutoConfigURL { get { return @"http://tricaster.nfhsnetwork.com"; } }

    public NFHSNetworkPlugin() { }

    public override bool PostStartAPIExec(StreamConnectionPreset preset)
    {
      bool result = true;

      // A null or empty start URL skips the call and still counts as success.
      if (!string.IsNullOrEmpty(preset.StartStreamURL))
      {
        try
        {
          HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(preset.StartStreamURL);

          webRequest.Method = "GET";
          webRequest.Headers.Clear();

          using (WebResponse webResponse = webRequest.GetResponse())
          {
            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
            {
              // The body is read to the end so the exchange completes before the response and
              // reader are disposed.
              reader.ReadToEnd();
            }
          }
        }
        catch
        {
          result = false;
        }
      }

      return result;
    }

    public override bool PostStopAPIExec(StreamConnectionPreset preset, bool StopResult)
    {
      bool result = true;

      // StopResult is ignored, so the stop URL is called whether or not the stream stop itself
      // succeeded.
      if (!string.IsNullOrEmpty(preset.StopStreamURL))
      {
        try
        {
          HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(preset.StopStreamURL);

          webRequest.Method = "GET";
          webRequest.Headers.Clear();

          using (WebResponse webResponse = webRequest.GetResponse())
          {
            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
            {
              reader.ReadToEnd();
            }
          }
        }
        catch
        {
          result = false;
        }
      }

      return result;
    }
  }
}
