using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Components.UI.DDR;
using Components.UI.DDR.Interfaces;
using Components.UI.Services.Interfaces.Services;
using FrameWork.Communication3.CLR;
using FrameWork.Communication3.CLR.Experimental;

namespace Framework.UI.Video.WebServer
{
	/// <summary>
	/// Serves the playout timecode information: clients register on the server's endpoint with
	/// &lt;new_tc_client name=""/&gt; (and leave with &lt;remove_tc_client name=""/&gt;), and each
	/// playlist update is sent to every client and published as the "playlist" web page; each deck's
	/// timecode update goes to every client as the serialized DdrTcUpdate, unless it equals that
	/// deck's last one. A client is dropped after two failed sends in a row.
	/// </summary>
	public class TimecodeServer : ITimecodeServer, IDdrTimecodeServer, IDisposable
	{
		public const string PLAYLIST = "playlist";

		private readonly PageDictionary _pages;
		private readonly CommunicationsServer _server;
		private readonly Dictionary<string, int> _clientFailures = new Dictionary<string, int>();
		private readonly Dictionary<string, DdrTcUpdate> _lastTimecodes = new Dictionary<string, DdrTcUpdate>();
		private static readonly XmlSerializer _timecodeSerializer = new XmlSerializer(typeof(DdrTcUpdate));
		private string _playlistXml;

		public TimecodeServer(string endpointName, PageDictionary pages)
		{
			_pages = pages;
			_server = new CommunicationsServer(endpointName);
			_server.CommunicationsReceived += OnCommunicationsReceived;
		}

		/// <summary>
		/// Sends the playlist to the clients and the web page; new clients get the last one.
		/// </summary>
		public void UpdatePlaylistXml(XElement playlist)
		{
			string xml = playlist.ToString();
			lock (_clientFailures)
			{
				_playlistXml = xml;
				foreach (string client in new List<string>(_clientFailures.Keys))
				{
					Send(client, xml);
				}
			}
			if (_pages != null)
			{
				_pages.UpdatePage(PLAYLIST, xml);
			}
		}

		public void UpdateTimecode(DdrTcUpdate update)
		{
			var xml = new StringWriter();
			_timecodeSerializer.Serialize(xml, update);
			lock (_clientFailures)
			{
				DdrTcUpdate last;
				if (_lastTimecodes.TryGetValue(update.DdrName ?? string.Empty, out last) && last.Equals(update))
				{
					return;
				}
				_lastTimecodes[update.DdrName ?? string.Empty] = update;
				foreach (string client in new List<string>(_clientFailures.Keys))
				{
					Send(client, xml.ToString());
				}
			}
		}

		public void Dispose()
		{
			_server.CommunicationsReceived -= OnCommunicationsReceived;
			_server.Dispose();
		}

		private void OnCommunicationsReceived(object sender, CommunicationsMessageEventArgs e)
		{
			XElement message;
			try
			{
				message = XElement.Parse(e.Message);
			}
			catch (System.Xml.XmlException)
			{
				return;
			}

			string name = (string)message.Attribute("name");
			if (string.IsNullOrEmpty(name))
			{
				return;
			}

			lock (_clientFailures)
			{
				if (message.Name == "new_tc_client" && !_clientFailures.ContainsKey(name))
				{
					_clientFailures[name] = 0;
					if (_playlistXml != null)
					{
						Send(name, _playlistXml);
					}
				}
				else if (message.Name == "remove_tc_client")
				{
					_clientFailures.Remove(name);
				}
			}
		}

		private void Send(string client, string xml)
		{
			using (var message = new Xml(xml))
			{
				_clientFailures[client] = message.Send(client) ? 0 : _clientFailures[client] + 1;
			}
			if (_clientFailures[client] > 1)
			{
				_clientFailures.Remove(client);
			}
		}
	}
}
