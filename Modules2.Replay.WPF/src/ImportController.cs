/*
 * Sends lists of media files to a file importer server as an XML "load_clips_list" message, then
 * turns the server's XML reply into Clip objects in a ClipsModel or PlayListItem objects in a
 * PlaylistModel. The constructor used decides which model is filled. Each instance gets its own
 * response name from a static counter, and the Server registered under that name is created on the
 * first import, which is also where the App is captured. ProcessXml reads the reply and makes all
 * model changes on the UI dispatcher, so an import must come before any reply is handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Threading;

using Components.UI.Config;
using Components.UI.FileBrowsers;
using FileBrowserHelper = Components.UI.FileBrowsers.FileBrowserHelper;

using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
	//Processes responses from the server 
	//when matrox clips are imported
	internal class ImportController : CommunicationsServerInterface
	{
		/// <summary>
		/// Limit in bits per second, compared against file size times eight divided by the clip
		/// duration in ProcessXml.
		/// </summary>
		private const int MAX_FILE_BITRATE = 150000000; //150 Mbp/s

		public ClipsModel Model
		{
			get
			{
				return m_model;
			}
		}

		public PlaylistModel PlaylistModel
		{
			get
			{
				return m_playlist_model;
			}
		}

		public bool IsPlaylistItem { get; set; }

		public ImportController(ClipsModel model)
		{
			++ms_c_instances;
			// The counter makes each controller's response name unique; for example, the second
			// controller created uses "UI|local|import_clips|2:command".
			m_svr_name = string.Format(ms_svr_name_base, ms_c_instances);
			m_model = model;
		}

		public ImportController(PlaylistModel model)
		{
			++ms_c_instances;
			m_svr_name = string.Format(ms_svr_name_base, ms_c_instances);
			m_playlist_model = model;
			// Replies go to the playlist branch of ProcessXml, and m_model stays null.
			IsPlaylistItem = true;
		}

		public void import_clips(ArrayList paths, bool boostAudioLevel)
		{
			//import clips from file
			m_AmpCueing = false;
			do_import_clips(paths, boostAudioLevel);
		}

		public void import_clips(List<FileBrowserHelper.Asset> assets, bool boostAudioLevel)
		{
			//import clips from file
			m_AmpCueing = false;
			do_import_clips(assets, boostAudioLevel);
		}

		public void import_clips(ArrayList paths, double in_timecode, bool boostAudioLevel)
		{
			// When cueing is set, each playlist item built from the next reply has its in point
			// moved to m_in_TC. The clip-list branch ignores this flag.
			m_AmpCueing = true;
			m_in_TC = in_timecode;
			do_import_clips(paths, boostAudioLevel);
		}

		private void do_import_clips(ArrayList paths, bool boostAudioLevel)
		{
			// The Server is created once per controller and then reused. If the current
			// application is not an App, nothing is sent.
			if (m_svr == null)
			{
				//create a new server and connect
				this.m_app = Application.Current as App;

				if (this.m_app == null)
				{
					return;
				}

				this.m_svr = new Server(this.m_svr_name, this);
			}

			//put the paths in some XML messages
			XElement message = new XElement("load_clips_list",
							new XAttribute("response_name", this.m_svr_name),
							new XAttribute("duration_stills", this.m_app.Settings.DefaultLengthStills),
							new XAttribute("boost_audio_level", boostAudioLevel));

			for (int index = 0; index < paths.Count; ++index)
			{
				string path = paths[index] as string;

				message.Add(new XElement("clip",
										new XAttribute("path", (path))));
			}

			send_import_request(message.ToString());
		}

		private void do_import_clips(List<FileBrowserHelper.Asset> assets, bool boostAudioLevel)
		{
			if (m_svr == null)
			{
				//create a new server and connect
				this.m_app = Application.Current as App;

				if (this.m_app == null)
				{
					return;
				}

				this.m_svr = new Server(this.m_svr_name, this);
			}

			//put the paths in some XML messages
			XElement message = new XElement("load_clips_list",
							new XAttribute("response_name", this.m_svr_name),
							new XAttribute("duration_stills", this.m_app.Settings.DefaultLengthStills),
							new XAttribute("boost_audio_level", boostAudioLevel));

			for (int index = 0; index < assets.Count; ++index)
			{
				// Assets with no Filename are dropped. Other fields are written only when present,
				// so the server sees a missing attribute rather than an empty one.
				if (assets[index].Filename != null)
				{
					XElement clip = new XElement("clip", new XAttribute("path", assets[index].Filename));

					if (assets[index].Comment != null)
					{
						clip.Add(new XAttribute("comment", assets[index].Comment));
					}

					if (assets[index].Name != null)
					{
						clip.Add(new XAttribute("name", assets[index].Name));
					}

					if (assets[index].InPoint.HasValue)
					{
						clip.Add(new XAttribute("in", assets[index].InPoint));
					}

					if (assets[index].OutPoint.HasValue)
					{
						clip.Add(new XAttribute("out", assets[index].OutPoint));
					}

					message.Add(clip);
				}
			}

			send_import_request(message.ToString());
		}

		private void send_import_request(string xmlMessage)
		{
			// The reply reaches this controller through the response_name attribute, not through
			// this send.
			using (Xml msg = new Xml(xmlMessage))
			{
				msg.Send(m_app.FileImporterServerName);
			}
		}

		public override void ProcessXml(Xml p_msg)
		{
			//get the string of data, convert it into a raw XML (easy to work with)
			XElement message_tree = XElement.Parse(p_msg.GetDataString());
			// Audio boosting is decided by the reply's attribute and defaults to false, not by the
			// argument given to the import call.
			bool boostAudioLevel = (bool?)message_tree.Attribute("boost_audio_level") ?? false;

			// Invoke is synchronous, so the caller waits until the UI thread has updated the
			// models.
			m_app.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
			{
				string error_msg = null;
				List<Clip> initial_selection = new List<Clip>();
				List<int> cue_positions = new List<int>();
				List<PlayListItem> PlaylistinitialSelection = new List<PlayListItem>();

				int firstInsertPos = -1;
				if (!IsPlaylistItem && m_model != null)
				{
					// This is the clip count before any additions. ReSyncID later receives it
					// together with the number of clips added.
					firstInsertPos = m_model.Count;
				}

				foreach (XElement clip_el in message_tree.Elements())
				{
					string path = (string)clip_el.Attribute("path");

					//check for error
					if ((string)clip_el.Attribute("error") == "true")
					{
						// The first failed file is named in the message. If a second file fails,
						// the message becomes generic.
						if (error_msg == null)
						{
							error_msg = "Could not read " + Path.GetFileName(path);
						}
						else
						{
							error_msg = "Some files could not be read.";
						}
						continue;
					}

					//get the file name
					string filename_no_ext = Path.GetFileNameWithoutExtension(path);

					//get all the properties
					string media_type = (string)clip_el.Attribute("type");
					double start;
					double current_time;
					double duration;
					double end;
					double out_end;
					double frame_rate;

					//if it's not a still, we need more properties
					double start_tc = (double?)clip_el.Attribute("start_tc") ?? 0d;
					start = start_tc;
					current_time = start_tc;
					duration = (double?)clip_el.Attribute("duration") ?? 0d;
					// Example: start_tc 10 and duration 5 give start 10, current_time 10, end 15
					// and out_end 15.
					end = start + duration;
					out_end = end;
					frame_rate = (double?)clip_el.Attribute("frame_rate") ?? m_app.Settings.FrameRate;

					//If stills or titles, use a very long duration
					if (media_type == "still" || media_type == "title")
					{
						// Stills and titles get an effectively endless end, and their in and out
						// attributes are ignored.
						end = double.MaxValue / 2;
					}
					else
					{
						//optional in and out points
						double? in_tc = (double?)clip_el.Attribute("in");
						if (in_tc != null && in_tc.Value > 0)
						{
							// The in offset is capped at the duration. With start 10 and duration
							// 5, in 2 gives current_time 12, and in 8 gives 15.
							current_time += Math.Min(duration, in_tc.Value);
						}
						double? out_tc = (double?)clip_el.Attribute("out");
						if (out_tc != null && out_tc.Value >= 0 && out_tc.Value < duration)
						{
							double out_time = start + out_tc.Value;
							// Continuing the example, out 4 gives 14, which is kept. Out 1 gives
							// 11, which is before 12, so out_end stays 15. Out values of 5 or more
							// fail the check above and are ignored.
							if (out_time >= current_time)
							{
								out_end = out_time;
							}
						}
					}

					// Display name order: comment, then name, then the file name without its
					// extension.
					string name = (string)clip_el.Attribute("comment");
					if (string.IsNullOrEmpty(name))
					{
						name = (string)clip_el.Attribute("name");
					}

					//check Bitrate (max seems to be at 150 Mbps, Higher will break cliplist performance)
					if (File.Exists(path) && media_type != "still" && media_type != "title")
					{
						try
						{
							FileInfo myFile = new FileInfo(path);
							// Example: a 100,000,000-byte file lasting 4 seconds gives 200,000,000
							// bits/s, which triggers the warning. Any exception here is swallowed,
							// so the check never stops the import.
							long kbpsVideoBitrate = (long)((myFile.Length * 8) / duration); //approx bit/sec
							if (myFile != null && kbpsVideoBitrate > MAX_FILE_BITRATE)
							{
								string list = IsPlaylistItem ? "Playlist" : "Cliplist";
								NotificationSystem.Instance.AddMessage(Path.GetFileName(path) + " has extremely high bitrate. " + list + " performance may be affected");
							}
						}
						catch { /* can't do much here */}
					}
					
					if (!IsPlaylistItem)
					{
						Clip theClip = new Clip(path, frame_rate, start, end, current_time, out_end,
							string.IsNullOrEmpty(name) ? filename_no_ext : name);

						if (boostAudioLevel)
						{
							theClip.AudioLevel += MainModel.RecordedAudioLevelOffset;
						}
						m_model.Add(theClip);
						initial_selection.Add(theClip);
						// One -1 cue position is added per clip, keeping this list parallel to
						// initial_selection.
						cue_positions.Add(-1);
					}
					else
					{
						MainWindow mw = m_app.Controller.TheApp.MainWindow as MainWindow;
						if (mw == null) //app failed to initialize
						{
							// Returning here abandons the remaining elements and skips
							// PlaylistAdded and the error notification. Items already added stay
							// in the playlist model.
							return;
						}

						string ImportedPlaylistID = mw.Resources["txt_ImportedPlaylistID"] as string;

						var PlaylistItem = new PlayListItem(path, frame_rate, ImportedPlaylistID,
							string.IsNullOrEmpty(name) ? filename_no_ext : name, 
							start, end, current_time, out_end);

						if (PlaylistItem != null)
						{
							if (m_AmpCueing)
							{
								PlaylistItem.UpdateIn(m_in_TC, true);
							}
							m_playlist_model.Add(PlaylistItem);
							PlaylistinitialSelection.Add(PlaylistItem);
						}
					}
				}

				if (!IsPlaylistItem)
				{
					// Called only after every clip has been added, so the range covers the whole
					// batch.
					m_model.ReSyncID(firstInsertPos, initial_selection.Count);
					m_app.Controller.ClipsAdded(initial_selection, cue_positions);
				}
				else
				{
					//inform controller we've added clip
					m_app.Controller.PlaylistAdded(PlaylistinitialSelection);
				}

				//notify user, if there was an error
				if (error_msg != null)
				{
					// Read errors are reported after the successful files have been added.
					NotificationSystem.Instance.AddMessage(error_msg, PriorityLevel.EMERGENCY_4);
				}
			}));

		}

		private readonly string m_svr_name;

		private readonly ClipsModel m_model;
		private readonly PlaylistModel m_playlist_model;

		private static readonly string ms_svr_name_base = "UI|local|import_clips|{0}:command";
		/// <summary>
		/// Shared by all instances; incremented only by the constructors.
		/// </summary>
		private static int ms_c_instances = 0;

		/// <summary>
		/// Set by every import call but read only when the reply is processed, so a later import
		/// call changes how an earlier pending reply is handled.
		/// </summary>
		private bool m_AmpCueing = false;
		private double m_in_TC = 0;

		/// <summary>
		/// Assigned only when the Server is first created. ProcessXml and send_import_request both
		/// depend on it.
		/// </summary>
		private App m_app;
		private Server m_svr;
	}
}
