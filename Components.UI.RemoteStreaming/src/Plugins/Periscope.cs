/*
 * Connects presets to a live broadcast service's REST API using OAuth bearer tokens.
 * AuthenticatePreset opens a browser at the authorization page, waits on a local HttpListener for
 * the redirect that carries a code, and trades the code for an access token saved on the preset;
 * it then reports back on the caller's dispatcher, and Refresh later tests that token.
 * GenerateBroadcastUrl creates a broadcast and fills the preset's ingest URL, stream key and
 * broadcast id, which PostStartAPIExec publishes and PostStopAPIExec stops. The listener field is
 * shared by the worker thread, the browser-exit handler and preset events, and any of them may
 * stop, close and null it.
 */
using Components.UI.Controls;
using Components.UI.RemoteStreaming.Items;
using Components.UI.RemoteStreaming.ViewModels;
using FrameWork.Win32Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Windows;

namespace Components.UI.RemoteStreaming.Plugins
{
  public sealed class Periscope : Plugin
  {
    /// <summary>
    /// Client credentials sent with the token exchange; ClientID also goes into the authorization
    /// URL.
    /// </summary>
    private const string ClientID     = @"YOUR_PERISCOPE_CLIENT_ID";
    private const string ClientSecret = @"YOUR_PERISCOPE_CLIENT_SECRET";

    private const string APIRoot = @"https://public-api.periscope.tv/v1";

    /// <summary>
    /// Listener for the OAuth redirect. It is created on the authentication thread and may be
    /// stopped and nulled from the browser-exit handler, PostInitializeChanges or
    /// OnBrowserOpenchanged.
    /// </summary>
    private HttpListener listener;
    /// <summary>
    /// Data lines of the OS query output in arrival order; BuildUserAgent reads only the first.
    /// </summary>
    private List<string> StringList = new List<string>();
    /// <summary>
    /// Column layout of the OS query header. Row i holds the start index and width of column i, in
    /// the order caption, CSDVersion, architecture, version. The last column uses only its start.
    /// </summary>
    private int[,] FieldPos = new int[4, 2];
    /// <summary>
    /// Built once in the constructor and sent with every call after the token exchange. It stays
    /// unset if the OS query fails.
    /// </summary>
    private string UserAgent;

    public override string Name { get { return @"Periscope/Twitter"; } }
    public override bool IsTCDefault { get { return true; } }
    public override string InfoText { get { return string.Format(Framework.UI.Localization.LocalizedString.GetStringResource("SP_Msg_Sign_Up2"), Name); } }
    public override bool AllowMultiChannelSelections { get { return false; } }
    public override string SignUpUrl { get { return @"http://www.pscp.tv/"; } }
    public override Guid Identifier { get { return new Guid("66BBAC98-3F58-4E38-A71D-3E4A30F9A5DF"); } }
    public override string OptionName { get { return "Tweet on publish"; } }
    public override ObservableCollection<SelectableItem> SelectableItemCollection { get; protected set; }
    public override bool BrowserPompt { get { return true; } }

    /// <summary>
    /// Any exception here is swallowed, so a failed user-agent lookup never fails construction.
    /// </summary>
    public Periscope()
    {
      try
      {
        this.SelectableItemCollection = new ObservableCollection<SelectableItem>();
        this.BuildUserAgent();
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Runs the whole OAuth flow on a worker thread and delivers the outcome through callback on
    /// the dispatcher of the calling thread. It does nothing when that dispatcher has begun
    /// shutting down or callback is null.
    /// </summary>
    public override void AuthenticatePreset(StreamConnectionPreset preset, AuthenticationResultEvent callback)
    {
      if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted)
      {
        if (callback != null)
        {
          bool isAuthenticated = false;
          string errorMessage  = String.Empty;
          // Captured here because inside the worker thread Dispatcher.CurrentDispatcher would
          // refer to that thread's own dispatcher instead.
          Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

          // This is a process-wide setting, so it applies to every later HTTPS request in the
          // process, not only these.
          ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

          Thread thread = new Thread(() =>
          {
            string  OAuthToken = string.Empty;
            // Local prefix the listener answers on; the + wildcard accepts any host name on port
            // 8080.
            string  tcOAuthRedirectUrl = @"http://+:8080/oauth/";
            // Used both in the authorization URL and in the token exchange, because OAuth expects
            // the same redirect URI in both steps.
            string  pscOuhRedirectUrl = @"https://www.zennonia.com/oauth/";
            string  tcOAuthBoostrapUrl = string.Format(@"https://pscp.tv/oauth?client_id=""{0}""&redirect_uri=""{1}""", ClientID, pscOuhRedirectUrl);
            // Page sent back to the browser once the redirect arrives; when it is empty the
            // browser window is closed instead.
            string  endHTML = Browser.GetPageCloseHTML(OAuthBrowser.OAuthBrowser.eBrowser.Periscope);

            // The using statement keeps its own reference to the new listener and disposes it at
            // the end, even if the field has been set to null elsewhere.
            using (listener = new HttpListener())
            {
              try
              {
                listener.Prefixes.Add(tcOAuthRedirectUrl);
                listener.Start();

                // If the browser process exits before the redirect arrives, stopping and closing
                // the listener ends the blocking GetContext call below; the field is nulled either
                // way.
                EventHandler BrowserProcExited = (object sendeer, EventArgs Args)=> 
                                                  {
                                                    try
                                                    {
                                                      if (listener != null)
                                                      {
                                                        if (listener.IsListening) { listener.Stop(); }
                                                        listener.Close();
                                                      }
                                                    }
                                                    catch (ObjectDisposedException) { }
                                                    finally { listener = null; }
                                                  };

                // Opens the authorization page. The code waits for the redirect only if a browser
                // process exists; otherwise OAuthToken stays empty.
                Browser.LaunchOrShowBrowser(tcOAuthBoostrapUrl, true, OAuthBrowser.OAuthBrowser.eBrowser.Periscope, false, true);

                if (Browser.BrowserProc != null)
                {
                  Browser.BrowserProc.Exited += BrowserProcExited;

                  // Blocks until one request reaches the local prefix; that request's query string
                  // carries the authorization code.
                  var context = listener.GetContext();
                  var coll = context.Request.QueryString;

                  if (!string.IsNullOrEmpty(endHTML))
                  {
                    using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                    {
                      writer.WriteLine(endHTML);
                      writer.Flush();
                    }
                    Thread.Sleep(500);
                    context.Response.OutputStream.Close();
                  }
                  else
                  {
                    Browser.BrowserProc.CloseMainWindow();
                  }

                  // Detached once the redirect is handled, so a later browser exit no longer
                  // touches the listener field.
                  Browser.BrowserProc.Exited -= BrowserProcExited;

                  // Example: a redirect with the query code=abc&state=x gives OAuthToken the value
                  // abc.
                  OAuthToken = coll.AllKeys.ToDictionary(k => k, k => coll[k])["code"];
                }
              }
              catch (HttpListenerException ex) 
              { 
                // Listener failures are only logged; OAuthToken then stays empty and the flow
                // reports failure below.
                Utilities.FrameworkDebugOutput(@"Http Listener: " + ex.Message, "STREAMING"); 
              }
              finally 
              { 
                // The listener may already be closed and nulled by the browser-exit handler or a
                // preset event, hence the null check and the swallowed ObjectDisposedException.
                if (listener != null)
                {
                  try
                  {
                    if(listener.IsListening) { listener.Stop(); }
                    listener.Close();
                  }
                  catch (ObjectDisposedException) { }
                  finally { listener = null; }
                }
              }
            }

            // A code was received, so it is exchanged for an access token with a JSON POST to the
            // token endpoint.
            if (!string.IsNullOrEmpty(OAuthToken))
            {
              try
              {
                var tokenRequestUrl = @"https://public-api.periscope.tv/v1/oauth/token";
                // Property names are lowercase with underscores because they become the JSON field
                // names when serialised.
                var tokenRequest = new TokenRequest() { grant_type = "authorization_code", code = OAuthToken, redirect_uri = pscOuhRedirectUrl, client_id = ClientID, client_secret = ClientSecret };

                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(tokenRequestUrl);

                var jsonRequest    = Newtonsoft.Json.JsonConvert.SerializeObject(tokenRequest);
                var jsonRequestUTF = Encoding.UTF8.GetBytes(jsonRequest);

                webRequest.Method = "POST";
                webRequest.ContentType = @"application/json";
                // The length is the UTF-8 byte count, not the string length, so multi-byte
                // characters are counted correctly.
                webRequest.ContentLength = jsonRequestUTF.Length;

                using (Stream stream = webRequest.GetRequestStream()) { stream.Write(jsonRequestUTF, 0, jsonRequestUTF.Length); }

                using (WebResponse webResponse = webRequest.GetResponse())
                {
                  using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                  {
                    string response = reader.ReadToEnd();

                    JObject json = JObject.Parse(response);

                    // Only a response containing access_token authenticates the preset. Any other
                    // body, HTTP error or parse failure leaves isAuthenticated false with an empty
                    // error message.
                    if (json.TryGetValue(@"access_token", out JToken accessToken))
                    {
                      preset.AuthToken = accessToken.ToString();
                      isAuthenticated = true;
                    }
                  }
                }
              }
              catch (Exception) { /* do nothing we'll return not authenticated ... */ }
            }
            else
            {
              // errorMessage is never set earlier, so the generic message is always used when no
              // code was obtained.
              if (string.IsNullOrEmpty(errorMessage))
              {
                errorMessage = @"Unable to connect to Periscope/Twitter.";
              }
            }

            // Marshals the result to the captured dispatcher so callback runs on the thread that
            // started authentication; Invoke holds this worker until the callback returns.
            dispatcher.Invoke(new Action<AuthenticationResultArgs>((AuthenticationResultArgs result) => { callback.Invoke(this, result); }), DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
          });

          // A background thread, so a wait still blocked on the listener does not keep the process
          // from exiting.
          thread.IsBackground = true;
          thread.Name = "Periscope:Thread";
          thread.SetApartmentState(ApartmentState.STA);
          thread.Start();
        }
      }
    }

    /// <summary>
    /// Wires browser visibility both ways: the shared browser's changes reach the preset, and the
    /// preset's changes reach OnBrowserOpenchanged. Each call adds the handlers again, so calling
    /// it twice for one preset subscribes twice.
    /// </summary>
    public override void InitializeConnection(StreamConnectionPreset preset)
    {
      Browser.IsBrowserOpenChanged += preset.OnBrowserOpenChanged;
      preset.IsBrowserOpenChanged += OnBrowserOpenchanged;
    }

    /// <summary>
    /// Closes and forgets any listener still open from an authentication attempt; a listener
    /// already disposed elsewhere is ignored.
    /// </summary>
    public override void PostInitializeChanges(StreamConnectionPreset preset)
    {
      if (listener != null)
      {
        try
        {
          if (listener.IsListening) { listener.Stop(); }
          listener.Close();
        }
        catch (ObjectDisposedException) { }
        finally { listener = null; }
      }
    }

    /// <summary>
    /// Tests the stored token against the region endpoint on a worker thread. The result starts
    /// from preset.IsAuthenticated and can only be lowered, never raised, so a preset not marked
    /// authenticated is reported as such without any request. The outcome goes through callback on
    /// the calling thread's dispatcher.
    /// </summary>
    public override void Refresh(StreamConnectionPreset preset, AuthenticationResultEvent callback)
    {
      if (Dispatcher.CurrentDispatcher != null && !Dispatcher.CurrentDispatcher.HasShutdownStarted)
      {
        if (callback != null)
        {
          bool isAuthenticated = preset.IsAuthenticated;
          string storedToken = string.Empty;
          string errorMessage = String.Empty;
          StreamConnectionPreset connection = preset;
          Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

          // An empty token marks the preset unauthenticated and skips the network check, with an
          // empty error message.
          if (!string.IsNullOrEmpty(connection.AuthToken))
          {
            storedToken = connection.AuthToken;
          }
          else
          {
            isAuthenticated = false;
          }

          Thread thread = new Thread(() =>
          {
            if (isAuthenticated)
            {
              using (WebClient client = new WebClient())
              {
                client.Headers.Clear();
                client.Headers.Add(HttpRequestHeader.Authorization, string.Format(@"Bearer {0}", storedToken));
                client.Headers.Add("user-agent", UserAgent);
                client.Encoding = Encoding.UTF8;

                try
                {
                  string response = client.DownloadString(@"https://public-api.periscope.tv/v1/region");

                  // The parsed value is discarded: any valid JSON response counts as proof the
                  // token works, while an HTTP error status or a non-JSON body marks it invalid.
                  JObject.Parse(response);
                }
                catch (Exception)
                {
                  isAuthenticated = false;
                  errorMessage = @"Token is invalid or expired.";
                }
              }
            }

            dispatcher.Invoke(new Action<AuthenticationResultArgs>((AuthenticationResultArgs result) => { callback(this, result); }), DispatcherPriority.Background, new AuthenticationResultArgs(errorMessage, isAuthenticated));
          });

          thread.IsBackground = true;
          thread.Name = @"Periscope:Thread"; 
          thread.SetApartmentState(ApartmentState.STA);
          thread.Start();
        }
      }
    }

    public override bool DeleteAuthentication(StreamConnectionPreset preset, bool bOpenBrowser)
    {
      if(bOpenBrowser) 
      {
        Browser.LaunchOrShowBrowser(@"http://www.pscp.tv", false, OAuthBrowser.OAuthBrowser.eBrowser.Periscope, false, true);
      }
      preset.AuthToken = string.Empty;
      preset.BroadcastURL = string.Empty;

      return true;
    }

    /// <summary>
    /// Creates a new broadcast and returns its RTMP ingest URL. It returns an empty string when
    /// there is no token, the region lookup fails, or the create response cannot be read. The
    /// region from the first request goes into the create request. The create response fills Pin
    /// with the broadcast id, Description with the state, BroadcastURL, and StreamID with the
    /// stream key.
    /// </summary>
    public override string GenerateBroadcastUrl(StreamConnectionPreset preset)
    {
      // Cleared first so a failed attempt never returns a URL left over from an earlier broadcast.
      preset.BroadcastURL = string.Empty;

      if (!string.IsNullOrEmpty(preset.AuthToken))
      {
        string region = string.Empty;

        using (WebClient client = new WebClient())
        {
          client.Headers.Clear();
          client.Headers.Add(HttpRequestHeader.Authorization, string.Format(@"Bearer {0}", preset.AuthToken));
          client.Headers.Add("user-agent", UserAgent);
          client.Encoding = Encoding.UTF8;

          try
          {
            string response = client.DownloadString(@"https://public-api.periscope.tv/v1/region");

            JObject responseContent = JObject.Parse(response);

            if (responseContent != null)
            {
              if (responseContent.TryGetValue(@"region", out JToken regionJSON))
              {
                region = regionJSON.ToString();
              }
            }
          }
          catch { }
        }

        if (!string.IsNullOrEmpty(region))
        {
          var createRequestUrl = @"https://public-api.periscope.tv/v1/broadcast/create";
          HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(createRequestUrl);

          webRequest.Headers.Add(HttpRequestHeader.Authorization, string.Format(@"Bearer {0}", preset.AuthToken));
          webRequest.UserAgent = UserAgent;

          // The body is built by text substitution, so the region text is placed verbatim between
          // the quotes.
          var createRequest = @"{ ""region"": ""{REGION}"" }".Replace(@"{REGION}", region);
          var createRequestUTF = Encoding.UTF8.GetBytes(createRequest);

          webRequest.Method = "POST";
          webRequest.ContentType = @"application/json";
          webRequest.ContentLength = createRequestUTF.Length;

          using (Stream stream = webRequest.GetRequestStream()) { stream.Write(createRequestUTF, 0, createRequestUTF.Length); }

          try
          {
            using (WebResponse webResponse = webRequest.GetResponse())
            {
              using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
              {
                JObject responseContent = JObject.Parse(reader.ReadToEnd());

                // The broadcast id becomes Pin, which the publish and stop calls later send as
                // broadcast_id. A response without a broadcast or encoder object throws here and
                // is swallowed, keeping whatever fields were already set.
                JToken pin = responseContent["broadcast"]["id"];
                if(pin != null) { preset.Pin = pin.ToString(); }

                JToken description = responseContent["broadcast"]["state"];
                if(description != null) { preset.Description = description.ToString(); }

                JToken rtmpUrl = responseContent["encoder"]["rtmp_url"];
                if (rtmpUrl != null)
                {
                  preset.BroadcastURL = rtmpUrl.ToString();
                  // Port 80 in the ingest URL is rewritten to 1935, the usual RTMP port. Example:
                  // an address ending in :80/live becomes :1935/live, and a URL without :80/ is
                  // left as it is.
                  preset.BroadcastURL = preset.BroadcastURL.Replace(":80/", ":1935/");
                }

                JToken streamKey = responseContent["encoder"]["stream_key"];
                if (streamKey != null)
                {
                  preset.StreamID = streamKey.ToString();
                }
              }
            }
          }
          catch { }
        }
      }

      return preset.BroadcastURL;
    }

    /// <summary>
    /// Publishes the broadcast made by GenerateBroadcastUrl, using the preset title. It is skipped
    /// and reports success when the preset lacks a token or Pin. It reports false when the publish
    /// response cannot be obtained or parsed.
    /// </summary>
    public override bool PostStartAPIExec(StreamConnectionPreset preset)
    {
      bool result = true;

      if (!string.IsNullOrEmpty(preset.AuthToken) && !string.IsNullOrEmpty(preset.Pin))
      {
        var publishRequestUrl = @"https://public-api.periscope.tv/v1/broadcast/publish";
        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(publishRequestUrl);

        webRequest.Headers.Add(HttpRequestHeader.Authorization, string.Format(@"Bearer {0}", preset.AuthToken));
        webRequest.UserAgent = UserAgent;

        // A null title is stored back on the preset as empty so the string substitution below has
        // text to work with.
        if (preset.Title == null) { preset.Title = string.Empty; }
        // Only ampersands in the title are altered, each becoming %26; example: Q&A is sent as
        // Q%26A, and all other characters go in unchanged.
        var publishRequest = @"{ ""broadcast_id"": ""{PIN}"", ""title"": ""{TITLE}"" }".Replace(@"{PIN}", preset.Pin).Replace(@"{TITLE}", preset.Title.Replace("&", "%26"));
        var publishRequestUTF = Encoding.UTF8.GetBytes(publishRequest);

        webRequest.Method = "POST";
        webRequest.ContentType = @"application/json";
        webRequest.ContentLength = publishRequestUTF.Length;

        using (Stream stream = webRequest.GetRequestStream()) { stream.Write(publishRequestUTF, 0, publishRequestUTF.Length); }

        try
        {
          using (WebResponse webResponse = webRequest.GetResponse())
          {
            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
            {
              JObject responseContent = JObject.Parse(reader.ReadToEnd());
              JToken description = responseContent["broadcast"]["state"];

              // The returned state replaces the description saved when the broadcast was created.
              if (description != null) { preset.Description = description.ToString(); }
            }
          }
        }
        catch { result = false; }
      }

      return result;
    }

    /// <summary>
    /// Sends the stop request on a background thread and returns true at once without waiting,
    /// whatever StopResult is. BroadcastURL is cleared before the thread starts, while AuthToken
    /// and Pin are kept for the request.
    /// </summary>
    public override bool PostStopAPIExec(StreamConnectionPreset preset, bool StopResult)
    {
      Thread stopThread = new Thread(()=>
                                    {
                                      if (!string.IsNullOrEmpty(preset.AuthToken) && !string.IsNullOrEmpty(preset.Pin))
                                      {
                                        var stopRequestUrl = @"https://public-api.periscope.tv/v1/broadcast/stop";
                                        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(stopRequestUrl);

                                        webRequest.Headers.Add(HttpRequestHeader.Authorization, string.Format(@"Bearer {0}", preset.AuthToken));
                                        webRequest.UserAgent = UserAgent;

                                        var stopRequest = @"{ ""broadcast_id"": ""{PIN}"" }".Replace(@"{PIN}", preset.Pin);
                                        var stopRequestUTF = Encoding.UTF8.GetBytes(stopRequest);

                                        webRequest.Method = "POST";
                                        webRequest.ContentType = @"application/json";
                                        webRequest.ContentLength = stopRequestUTF.Length;

                                        try
                                        {
                                          // Only the request body is written; no response is read
                                          // and any failure is ignored.
                                          using (Stream stream = webRequest.GetRequestStream()) { stream.Write(stopRequestUTF, 0, stopRequestUTF.Length); }
                                        }
                                        catch { }
                                      }
                                    });

      preset.BroadcastURL = string.Empty;

      stopThread.IsBackground = true;
      stopThread.Name = @"Periscope:Thread"; 
      stopThread.SetApartmentState(ApartmentState.STA);
      stopThread.Start();

      return true;
    }

    /// <summary>
    /// Runs the OS query tool once and collects its output through ProcessResponse. It then slices
    /// the first data line into columns by the header offsets and formats the user agent from two
    /// product settings and those columns. It does nothing when UserAgent is already set, and any
    /// failure, such as there being no data line, leaves it unset.
    /// </summary>
    private void BuildUserAgent()
    {
      if(string.IsNullOrEmpty(UserAgent))
      {
        try
        {
          ProcessStartInfo ProcessInfo = new ProcessStartInfo();

          ProcessInfo.FileName = @"wmic.exe";
          ProcessInfo.Arguments = @"os get caption,csdversion,osarchitecture,version";
          ProcessInfo.CreateNoWindow = true;
          ProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;
          ProcessInfo.UseShellExecute = false;
          ProcessInfo.RedirectStandardOutput = true;
          ProcessInfo.RedirectStandardInput = true;

          Process GetVersionInfo = new Process();
          GetVersionInfo.StartInfo = ProcessInfo;
          GetVersionInfo.Start();
          GetVersionInfo.OutputDataReceived += (object sender, DataReceivedEventArgs e) => Framework.Publishing.ExceptionLogger.PerformActionAndLogExceptions<string>(ProcessResponse, e.Data);
          GetVersionInfo.BeginOutputReadLine();
          // The parameterless WaitForExit also waits for the redirected output to be fully
          // handled, so StringList is complete afterwards.
          GetVersionInfo.WaitForExit();

          if (!string.IsNullOrEmpty(StringList[0]))
          {
            string[] cols = new string[4];
            string tadTcv = FrameWork.Versions.CLR.Access.Setting(@"/product/verbose_name");
            string tadTcVersion = FrameWork.Versions.CLR.Access.Setting(@"/product/version_id");

            // Each column is a fixed-width slice of the data line. Example: with header offsets 0,
            // 30, 42 and 57, column 0 is characters 0-29, column 1 is 30-41, column 2 is 42-56,
            // and column 3 runs from 57 to the end.
            if (FieldPos[0, 0] != -1) { cols[0] = StringList[0].Substring(FieldPos[0, 0], FieldPos[0, 1]).Trim(); }
            if (FieldPos[1, 0] != -1) { cols[1] = StringList[0].Substring(FieldPos[1, 0], FieldPos[1, 1]).Trim(); }
            if (FieldPos[2, 0] != -1) { cols[2] = StringList[0].Substring(FieldPos[2, 0], FieldPos[2, 1]).Trim(); }
            if (FieldPos[3, 0] != -1) { cols[3] = StringList[0].Substring(FieldPos[3, 0]).Trim(); }

            // Columns are placed in the order caption, architecture, CSDVersion, version, after
            // the product name and version settings.
            UserAgent = String.Format(@"Zennonia.Tricaster/{0} {1} ({2}, {3}, {4}, {5})", tadTcv, tadTcVersion, cols[0].Trim(), cols[2], cols[1], cols[3]);
          }
        }
        catch { }
      }
    }

    /// <summary>
    /// Handles one output line. The header line starting with Caption sets the column offsets and
    /// widths and is not stored; any other non-empty line is appended to StringList. Blank lines
    /// and the null that ends the stream are ignored.
    /// </summary>
    private void ProcessResponse(string response)
    {
      if (!string.IsNullOrEmpty(response))
      {
        if (response.StartsWith("Caption"))
        {
          FieldPos[0, 0] = response.IndexOf(@"Caption");
          FieldPos[1, 0] = response.IndexOf(@"CSDVersion");
          FieldPos[2, 0] = response.IndexOf(@"OSArchitecture");
          // LastIndexOf is needed because Version also occurs inside CSDVersion, so the first
          // match would point into that column.
          FieldPos[3, 0] = response.LastIndexOf(@"Version");
          // Widths are the differences between consecutive column starts; the last column has no
          // width and is read to the end of the line.
          FieldPos[0, 1] = (FieldPos[1, 0] - FieldPos[0, 0]);
          FieldPos[1, 1] = (FieldPos[2, 0] - FieldPos[1, 0]);
          FieldPos[2, 1] = (FieldPos[3, 0] - FieldPos[2, 0]);
          return;
        }

        StringList.Add(response);
      }
    }

    /// <summary>
    /// When the preset reports its browser closed, any pending listener is stopped and closed so
    /// the authentication thread stops waiting. The field is nulled even when no listener was open.
    /// </summary>
    private void OnBrowserOpenchanged(object sender, BoolSelectionChangedEventArgs e)
    {
      if (!e.NewValue)
      {
        try
        {
          if (listener != null)
          {
            if (listener.IsListening) { listener.Stop(); }
            listener.Close();
          }
        }
        catch (ObjectDisposedException) { }
        finally { listener = null; }
      }
    }

    /// <summary>
    /// Body of the token exchange, serialised to JSON with these property names as the field names.
    /// </summary>
    private class TokenRequest
    {
      public string grant_type { get; set; }
      public string code { get; set; }
      public string redirect_uri { get; set; }
      public string client_id { get; set; }
      public string client_secret { get; set; }
    }
  }
}
