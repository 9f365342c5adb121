/*
 * Models a multi-input audio mixer for the UI. The constructor reads an XML description of
 * physical outputs, meter indices, command servers and logical inputs and outputs into a default
 * and an active preset, then starts a background thread. Stream changes, shortcuts, fade-to-black
 * and output assignments funnel into SendAllLevels and its builders, which turn active-preset
 * state into mapping, threshold, VU and advanced-settings XML for named command servers. The
 * background thread turns raw meter state into dB values, a lookup table, processed meter state
 * and throttled XML sent through the nested server to registered clients. Memory presets store the
 * active preset as hex-encoded protobuf buffers.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.Services.Interfaces.Constants;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Entities;
using Components.UI.VideoControls.PresetDock;
using FrameWork.Communication3.CLR;
using FrameWork.Communication4.CLR;
using FrameWork.Data.AudioMixer;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Localization;
using Framework.Publishing;
using Framework.UI.Video;
using Framework.UI.Video.External;
using AudioInput = Framework.UI.Video.External.AudioInput;
using Framework.UI.Video.WebServer;
using Google.ProtocolBuffers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Xml.Linq;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace Components.UI.AudioMixer
{
	using Shortcuts = Components.UI.Shortcuts.Shortcuts;
	public class AudioMixer4 : IAudioMixer, IConfiguresAudioOutputs, INotifyPropertyChanged
	{
		/// <summary>
		/// Holds a pending update request: a set of input indices, a set of output indices and a
		/// flag for a full update. The sets are HashSets, so adding the same index twice records it
		/// once.
		/// </summary>
		private class UpdateInfo
		{
			public HashSet<int> InputsToUpdate
			{
				get
				{
					return this._InputsToUpdate;
				}
			}

			public HashSet<int> OutputsToUpdate
			{
				get
				{
					return this._OutputsToUpdate;
				}
			}

			public bool UpdateAll
			{
				get
				{
					return this._UpdateAll;
				}
				set
				{
					this._UpdateAll = value;
				}
			}

			/// <summary>
			/// True when a full update is flagged or at least one input or output index is queued.
			/// For example, with UpdateAll false, no inputs and output 2 queued, the result is
			/// true.
			/// </summary>
			public bool RequriesUpdate
			{
				get
				{
					return this.UpdateAll || this._InputsToUpdate.Count > 0 || this._OutputsToUpdate.Count > 0;
				}
			}

			/// <summary>
			/// Empties both index sets and drops the full-update flag, so RequriesUpdate reads
			/// false straight afterwards.
			/// </summary>
			public void ClearAll()
			{
				this.InputsToUpdate.Clear();
				this.OutputsToUpdate.Clear();
				this._UpdateAll = false;
			}

			private bool _UpdateAll;

			private HashSet<int> _InputsToUpdate = new HashSet<int>();

			private HashSet<int> _OutputsToUpdate = new HashSet<int>();
		}

		/// <summary>
		/// Receives XML messages on the comm point passed in, which the mixer takes from the
		/// input_response_server attribute, and keeps a named list of VU clients. Every read or
		/// change of that list in ProcessXml and SendVusToClients happens under
		/// m_VuClientsLockObject, so registration and sending from the meter thread do not
		/// interleave.
		/// </summary>
		public class AudioMixer4Server : CommunicationsServerInterface
		{
			/// <summary>
			/// Keeps a reference to the owning mixer so incoming messages can call back into it,
			/// and creates the Server with this object as the message handler.
			/// </summary>
			public AudioMixer4Server(AudioMixer4 par, string frameCommPoint)
			{
				this.m_AudioMixer4 = par;
				this.m_server = new Server(frameCommPoint, this, true);
			}

			/// <summary>
			/// True when at least one client is registered. The count comes from the LINQ Count
			/// extension over the list.
			/// </summary>
			public bool HasVuClients
			{
				get
				{
					return this.m_VuClients.Count<AudioMixer4.AudioMixer4Server.VuClient>() > 0;
				}
			}

			/// <summary>
			/// Parses the message body as XML and dispatches on the root element name. "refresh" is
			/// matched case-insensitively and returns after a full level push with advanced
			/// settings plus the merge XML. The client names are compared case-sensitively, and
			/// each is tested in turn rather than as an else chain. Any other root name is ignored.
			/// </summary>
			public override void ProcessXml(Xml p_msg)
			{
				XElement message = XElement.Parse(p_msg.GetDataString());
				if (StringComparer.OrdinalIgnoreCase.Equals(message.Name.LocalName, "refresh"))
				{
					this.m_AudioMixer4.SendAllLevels(true);
					this.m_AudioMixer4.SendVuMergeXml();
					return;
				}
				// Removes every registered client whose name equals the name attribute exactly.
				// Without a name attribute nothing matches and the list is left as it is.
				if (message.Name == "remove_vu_client")
				{
					lock (this.m_VuClientsLockObject)
					{
						// Matches are collected first, because the list cannot be changed while it
						// is being enumerated.
						Queue<AudioMixer4.AudioMixer4Server.VuClient> queue = new Queue<AudioMixer4.AudioMixer4Server.VuClient>();
						foreach (AudioMixer4.AudioMixer4Server.VuClient vuClient in this.m_VuClients)
						{
							XAttribute nameAttribute = message.Attribute("name");
							if (nameAttribute != null && vuClient.Name.Equals(nameAttribute.Value))
							{
								queue.Enqueue(vuClient);
							}
						}
						while (queue.Count > 0)
						{
							this.m_VuClients.Remove(queue.Dequeue());
						}
					}
				}
				// Registration needs a name attribute; without one the message is ignored and
				// nothing is sent back.
				if (message.Name == "new_vu_client")
				{
					lock (this.m_VuClientsLockObject)
					{
						bool alreadyRegistered = false;
						XAttribute nameAttribute = message.Attribute("name");
						if (nameAttribute != null)
						{
							using (List<AudioMixer4.AudioMixer4Server.VuClient>.Enumerator enumerator = this.m_VuClients.GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									if (enumerator.Current.Name == nameAttribute.Value)
									{
										alreadyRegistered = true;
										break;
									}
								}
							}
							// Re-registering an existing name does not duplicate it, but the audio
							// list is still sent again.
							if (!alreadyRegistered)
							{
								this.m_VuClients.Add(new AudioMixer4.AudioMixer4Server.VuClient(nameAttribute.Value));
							}
							// The reply is the current audio list XML from GetAudioList, sent to
							// the client's own name while the client lock is still held.
							using (Xml xml = new Xml(this.m_AudioMixer4.GetAudioList().ToString()))
							{
								xml.Send(nameAttribute.Value);
							}
						}
					}
				}
			}

			/// <summary>
			/// Wraps one VU message and sends the same Xml object to each registered client by
			/// name. A false result from Send counts as a failed delivery for that client.
			/// </summary>
			public void SendVusToClients(string cmd)
			{
				using (Xml xml = new Xml(cmd))
				{
					xml.GetDataString();
					List<AudioMixer4.AudioMixer4Server.VuClient> failedClients = new List<AudioMixer4.AudioMixer4Server.VuClient>();
					lock (this.m_VuClientsLockObject)
					{
						foreach (AudioMixer4.AudioMixer4Server.VuClient vuClient in this.m_VuClients)
						{
							if (!xml.Send(vuClient.Name))
							{
								vuClient.NumFailures++;
							}
							else
							{
								vuClient.NumFailures = 0;
							}
							// A client is dropped after two consecutive failed sends. Any success
							// resets the count.
							if (vuClient.NumFailures > 1)
							{
								failedClients.Add(vuClient);
							}
						}
						// Failed clients are removed only after the loop, because removing from a
						// List while foreach walks it throws.
						foreach (AudioMixer4.AudioMixer4Server.VuClient item in failedClients)
						{
							this.m_VuClients.Remove(item);
						}
					}
				}
			}

			private Server m_server;

			private AudioMixer4 m_AudioMixer4;

			/// <summary>
			/// Registered VU clients in registration order. Names are unique here because
			/// new_vu_client skips names already present.
			/// </summary>
			private List<AudioMixer4.AudioMixer4Server.VuClient> m_VuClients = new List<AudioMixer4.AudioMixer4Server.VuClient>();

			private object m_VuClientsLockObject = new object();

			/// <summary>
			/// One VU client: the name used as the send destination and its count of consecutive
			/// failed sends.
			/// </summary>
			private class VuClient
			{
				public string Name { get; set; }

				public int NumFailures { get; set; }

				public VuClient(string name)
				{
					this.Name = name;
					this.NumFailures = 0;
				}
			}
		}

		/// <summary>
		/// Counted live from the active preset, so it reflects the trimming the constructor applies
		/// to the input list.
		/// </summary>
		public int NumInputs
		{
			get
			{
				return this._AudioMixerConfiguration.ActivePreset.Inputs.Count<InputStream>();
			}
		}

		/// <summary>
		/// Counts only active-preset inputs flagged from the ip_source attribute.
		/// </summary>
		public int NumIpInputs
		{
			get
			{
				return this._AudioMixerConfiguration.ActivePreset.Inputs.Where((InputStream inp) => inp.IsIpSource).Count<InputStream>();
			}
		}

		public int NumOutputs
		{
			get
			{
				return this._AudioMixerConfiguration.ActivePreset.Outputs.Count<OutputStream>();
			}
		}

		/// <summary>
		/// Builds a new list on each call, with display names in input index order.
		/// </summary>
		public List<string> InputNames
		{
			get
			{
				return (from inp in this._AudioMixerConfiguration.ActivePreset.Inputs
					select inp.DisplayName).ToList<string>();
			}
		}

		public AudioMixerConfiguration AudioMixerConfig
		{
			get
			{
				return this._AudioMixerConfiguration;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A public delegate field rather than an event. The constructor raises it from each output
		/// that has supports_agc set, passing the output as sender.
		/// </summary>
		public EventHandler<EventArgs> AgcSettingChanged;

		/// <summary>
		/// Maps a physical input id to its slot in the raw VU meter data. The constructor fills it
		/// from physical_inputs, and ProcessMessage reads it to put unscaled levels for those ids
		/// into VuLookup.
		/// </summary>
		public Dictionary<string, int> PhysicalInputVuIndices
		{
			get
			{
				return this._PhysicalInputVuIndices;
			}
			set
			{
				this._PhysicalInputVuIndices = value;
			}
		}

		public bool CurrentlyRecording
		{
			get
			{
				return this._CurrentlyRecording;
			}
			set
			{
				this._CurrentlyRecording = value;
			}
		}

		/// <summary>
		/// Plain stored value, 1.0 until set.
		/// </summary>
		public double TransitionSeconds
		{
			get
			{
				return this._TransitionSeconds;
			}
			set
			{
				this._TransitionSeconds = value;
			}
		}

		/// <summary>
		/// Plain stored flag that starts true. Nothing in this class changes it.
		/// </summary>
		public bool IsOutput1AudioConfigured
		{
			get
			{
				return this._IsOutput1AudioConfigured;
			}
			set
			{
				this._IsOutput1AudioConfigured = value;
			}
		}

		public bool IsOutput2AudioConfigured
		{
			get
			{
				return this._IsOutput2AudioConfigured;
			}
			set
			{
				this._IsOutput2AudioConfigured = value;
			}
		}

		/// <summary>
		/// Raised whenever any input in either preset changes its display name, with that input as
		/// sender. The same handler also republishes the "audiomixer" page.
		/// </summary>
		public event EventHandler DisplayNamesChanged;

		/// <summary>
		/// Raised by OpenHardwareConfig after both configuration popups have been closed.
		/// </summary>
		public event EventHandler RequestHardwareConfigPopup;

		/// <summary>
		/// Shared by all instances. The constructor writes aux display names here, where aux number
		/// n lands at position n - 1.
		/// </summary>
		public static ObservableCollection<string> AuxLabels
		{
			get
			{
				return AudioMixer4._AuxLabels;
			}
			set
			{
				AudioMixer4._AuxLabels = value;
			}
		}

		/// <summary>
		/// Meter levels in dB keyed by input id, logical output id, physical output id and physical
		/// input id, with the first value for channel 0 and the second for channel 1. The
		/// dictionary ignores key case. ProcessMessage writes it on the background thread.
		/// </summary>
		public Dictionary<string, ValueTuple<double, double>> VuLookup
		{
			get
			{
				return this._VuLookup;
			}
			protected set
			{
				this._VuLookup = value;
			}
		}

		/// <summary>
		/// Set by OnRequestAudioConfig when an input asks for its configuration popup. Like the
		/// other Config properties below, the setter raises PropertyChanged only when the reference
		/// actually changes.
		/// </summary>
		public InputStream ConfigDataContext
		{
			get
			{
				return this._ConfigDataContext;
			}
			set
			{
				if (value == this._ConfigDataContext)
				{
					return;
				}
				this._ConfigDataContext = value;
				this.NotifyPropertyChanged("ConfigDataContext");
			}
		}

		public ExternalInputSourceController ConfigExternalInputSourceController
		{
			get
			{
				return this._ConfigExternalInputSourceController;
			}
			set
			{
				if (value == this._ConfigExternalInputSourceController)
				{
					return;
				}
				this._ConfigExternalInputSourceController = value;
				this.NotifyPropertyChanged("ConfigExternalInputSourceController");
			}
		}

		public ExternalOutputSourceController ConfigExternalOutputSourceController
		{
			get
			{
				return this._ConfigExternalOutputSourceController;
			}
			set
			{
				if (value == this._ConfigExternalOutputSourceController)
				{
					return;
				}
				this._ConfigExternalOutputSourceController = value;
				this.NotifyPropertyChanged("ConfigExternalOutputSourceController");
			}
		}

		public OutputStream OutputConfigDataContext
		{
			get
			{
				return this._OutputConfigDataContext;
			}
			set
			{
				if (value == this._OutputConfigDataContext)
				{
					return;
				}
				this._OutputConfigDataContext = value;
				this.NotifyPropertyChanged("OutputConfigDataContext");
			}
		}

		public System.Windows.FrameworkElement ConfigPlacementTarget
		{
			get
			{
				return this._ConfigPlacementTarget;
			}
			set
			{
				if (value == this._ConfigPlacementTarget)
				{
					return;
				}
				this._ConfigPlacementTarget = value;
				this.NotifyPropertyChanged("ConfigPlacementTarget");
			}
		}

		/// <summary>
		/// Opened by OnRequestAudioConfig for inputs and closed by OpenHardwareConfig.
		/// </summary>
		public bool IsConfigOpen
		{
			get
			{
				return this._IsConfigOpen;
			}
			set
			{
				if (value == this._IsConfigOpen)
				{
					return;
				}
				this._IsConfigOpen = value;
				this.NotifyPropertyChanged("IsConfigOpen");
			}
		}

		public bool IsOutputConfigOpen
		{
			get
			{
				return this._IsOutputConfigOpen;
			}
			set
			{
				if (value == this._IsOutputConfigOpen)
				{
					return;
				}
				this._IsOutputConfigOpen = value;
				this.NotifyPropertyChanged("IsOutputConfigOpen");
			}
		}

		/// <summary>
		/// Read once when the type is initialised. Only a setting value of exactly "false" disables
		/// routing; any other value, including "False", leaves it on.
		/// </summary>
		public static bool IsRoutingEnabled
		{
			get
			{
				return AudioMixer4._IsRoutingEnabled;
			}
		}

		public static bool AreMemPresetsEnabled
		{
			get
			{
				return AudioMixer4._AreMemPresetsEnabled;
			}
		}

		public List<ExternalInputSourceController> ExtInputAudioSourceControllerList
		{
			get
			{
				return this.m_ExtInputAudioSourceControllerList;
			}
			set
			{
				this.m_ExtInputAudioSourceControllerList = value;
			}
		}

		public List<ExternalOutputSourceController> ExtOutputAudioSourceControllerList
		{
			get
			{
				return this.m_ExtOutputAudioSourceControllerList;
			}
			set
			{
				this.m_ExtOutputAudioSourceControllerList = value;
			}
		}

		public ColumnListSource ColumnListSource
		{
			get
			{
				return this._ColumnListSource;
			}
			set
			{
				this._ColumnListSource = value;
			}
		}

		/// <summary>
		/// Shared by every instance and overwritten by any constructor that finds a parsable
		/// num_channels attribute. It bounds the channel loops in the cache, mapping, VU and meter
		/// code.
		/// </summary>
		public static int NumChannels
		{
			get
			{
				return AudioMixer4._NumChannels;
			}
			set
			{
				AudioMixer4._NumChannels = value;
			}
		}

		/// <summary>
		/// Assigning a different manager pushes the delay of every input with a positive delay to
		/// it. Assigning null sends nothing, because SendAudioLatency checks for a manager first.
		/// </summary>
		public TeeManager TeeManager
		{
			get
			{
				return this._TeeManager;
			}
			set
			{
				if (this._TeeManager != value)
				{
					this._TeeManager = value;
					this.SendAudioLatencyForAll();
				}
			}
		}

		/// <summary>
		/// Recomputed by the source-change handlers. A change raises PropertyChanged and writes a
		/// debug line; setting the same value does neither.
		/// </summary>
		public bool NeedsTsdMixMinus
		{
			get
			{
				return this._NeedsTsdMixMinus;
			}
			set
			{
				if (value == this._NeedsTsdMixMinus)
				{
					return;
				}
				this._NeedsTsdMixMinus = value;
				this.NotifyPropertyChanged("NeedsTsdMixMinus");
				FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(string.Format("Audiomixer Needs TSD Mix Minus: {0}", value.ToString()), "STX");
			}
		}

		/// <summary>
		/// Created with NumPresets slots, and its save, load, default, import and change events are
		/// wired up at the end of the constructor.
		/// </summary>
		public MemPresetDockModel MemPresetDockModel
		{
			get
			{
				return this._MemPresetDockModel;
			}
		}

		/// <summary>
		/// The order of steps matters: presets and streams are set up and trimmed before the level
		/// caches are sized from the default preset, and the VU state objects exist before m_Loaded
		/// is set. Change handlers go on only after setup, so the initial configuration raises no
		/// level pushes, and one full SendAllLevels(true) follows instead.
		/// </summary>
		public AudioMixer4(XElement audioMixerConfig, List<ExternalInputSourceController> extInputAudioSourceControllerList, List<ExternalOutputSourceController> extOutputAudioSourceControllerList)
		{
			this._AudioMixerXml = audioMixerConfig;
			// Makes sure the configuration holds at least NumPresets preset entries before the
			// default and active presets are read.
			this._AudioMixerConfiguration.GrowToAtLeast("Presets", AudioMixer4.NumPresets);
			// Each per-input and per-output step below runs once for the default preset and once
			// for the active one, so both get the same ids, indices and event handlers.
			List<Preset> presets = new List<Preset>
			{
				this._AudioMixerConfiguration.DefaultPreset,
				this._AudioMixerConfiguration.ActivePreset
			};
			this.m_ExtInputAudioSourceControllerList = extInputAudioSourceControllerList;
			this.m_ExtOutputAudioSourceControllerList = extOutputAudioSourceControllerList;
			// The comm point for AudioMixer4Server. A missing attribute gives null through the
			// explicit string conversion.
			this._InputResponseServer = (string)audioMixerConfig.Attribute("input_response_server");
			XElement commandServersElement = audioMixerConfig.Element("command_servers");
			XElement inputConfigElement = audioMixerConfig.Element("input_config");
			XElement logicalOutputConfigElement = audioMixerConfig.Element("logical_output_config");
			XElement physicalInputsElement = audioMixerConfig.Element("physical_inputs");
			XElement physicalOutputConfigElement = audioMixerConfig.Element("physical_output_config");
			// A missing or unreadable num_channels keeps the default of 4.
			int numChannels;
			if (int.TryParse((string)audioMixerConfig.Attribute("num_channels"), out numChannels)) AudioMixer4._NumChannels = numChannels;
			if (physicalOutputConfigElement != null)
			{
				// Physical outputs are kept in document order, and that list position is what
				// SetAudioOutput(int) and GetLogicalOutput use. The index attribute is the engine
				// output number used in mapping XML, and it is parsed with int.Parse, so a missing
				// or non-numeric index throws and stops construction.
				foreach (XElement outputElement in physicalOutputConfigElement.Elements("physical_audio_output"))
				{
					string minusTalkShowDirectText = (string)outputElement.Attribute("minus_talkshow_direct");
					// A physical output that is not tied to a talk-show-direct source uses -1.
					int minusTalkShowDirect = -1;
					// int.TryParse writes 0 when it fails, so -1 is restored here. Without it, an
					// output with no minus_talkshow_direct attribute would be tied to source 0.
					if (!int.TryParse(minusTalkShowDirectText, out minusTalkShowDirect))
					{
						minusTalkShowDirect = -1;
					}
					this._PhysicalOutputs.Add(new PhysicalOutput
					{
						Id = (string)outputElement.Attribute("id"),
						Index = int.Parse((string)outputElement.Attribute("index")),
						LogicalSource = (string)outputElement.Attribute("logical_source"),
						SecondaryOutputSlider = (string)outputElement.Attribute("secondary_output_slider"),
						IsConfigurable = "true".Equals((string)outputElement.Attribute("is_configurable"), StringComparison.OrdinalIgnoreCase),
						UsesSolo = (outputElement.Attribute("uses_solo") != null && string.Equals((string)outputElement.Attribute("uses_solo"), "true", StringComparison.OrdinalIgnoreCase)),
						MinusTalkShowDirect = minusTalkShowDirect
					});
				}
			}
			if (physicalInputsElement != null)
			{
				foreach (XElement inputElement in physicalInputsElement.Elements("input"))
				{
					int vuIndex = -1;
					int.TryParse((string)inputElement.Attribute("audiomixer_vu_index"), out vuIndex);
					string inputId = (string)inputElement.Attribute("id");
					// Only inputs with an id and a non-negative VU index get a meter lookup.
					if (!string.IsNullOrEmpty(inputId) && vuIndex >= 0)
					{
						this.PhysicalInputVuIndices[inputId] = vuIndex;
					}
				}
			}
			if (commandServersElement != null)
			{
				foreach (XElement serverElement in commandServersElement.Elements("command_server"))
				{
					// Destinations are stored by server name, and a later element with the same
					// name replaces an earlier one. The names read elsewhere are "audiomixer",
					// "hardware" and "switcher_vu", and a send to a name that is not listed is
					// skipped.
					this._CommandServers[(string)serverElement.Attribute("name")] = (string)serverElement.Attribute("destination");
				}
			}
			this._ColumnListSource = new ColumnListSource();
			if (inputConfigElement != null)
			{
				// The noise-gate defaults apply only when the feature setting is exactly "true".
				bool noiseGateEnabled = FrameWork.Versions.CLR.Access.Setting("/features/enable_noise_gate").Equals("true");
				// This value outlives the loop and drives the trimming below. It ends as the last
				// parsed index; when no element has a usable index it stays 0, and each preset is
				// trimmed to one input.
				int inputIndex = 0;
				// Only the first launch mutes inputs whose ids start with "input". After that the
				// session flag stays set.
				string attribute = SessionHandler.GetSessionHandler().GetAttribute("is_not_first_launch");
				bool isNotFirstLaunch = false;
				if (!string.IsNullOrEmpty(attribute) && attribute.Equals("true", StringComparison.OrdinalIgnoreCase))
				{
					isNotFirstLaunch = true;
				}
				if (!isNotFirstLaunch)
				{
					// The flag is written immediately, before any input is processed, so every
					// later start takes the not-first-launch path.
					SessionHandler.GetSessionHandler().SetAttribute("is_not_first_launch", true.ToString(), false);
				}
				foreach (XElement audioInputElement in inputConfigElement.Elements("audio_input"))
				{
					if (audioInputElement.HasAttribute("index") && int.TryParse((string)audioInputElement.Attribute("index"), out inputIndex))
					{
						// Every input is initialised identically in both the default and the
						// active preset.
						foreach (Preset preset in presets)
						{
							// GrowToAtLeast reports whether the slot was new, and only new slots
							// get the noise-gate defaults below.
							bool isNewSlot = preset.GrowToAtLeast("Inputs", inputIndex + 1);
							// inputToInit is captured by the name-sync handlers below, so each
							// closure keeps this preset's own stream even as the loop moves on.
							InputStream inputToInit = preset.Inputs[inputIndex];
							preset.Inputs[inputIndex].Id = (string)audioInputElement.Attribute("id");
							// The id attribute is required here, because ToLower on a missing id
							// throws NullReferenceException.
							preset.Inputs[inputIndex].ShortcutsPrefix = ((string)audioInputElement.Attribute("id")).ToLower();
							preset.Inputs[inputIndex].Index = inputIndex;
							preset.Inputs[inputIndex].RequestAudioConfig += new EventHandler<AudioConfigRequestEventArgs>(this.OnRequestAudioConfig);
							preset.Inputs[inputIndex].ClearAllSolosButThis += new EventHandler<ClearSoloEventArgs>(this.OnClearAllSolosButThis);
							preset.Inputs[inputIndex].MacroData.ThresholdChanged += new EventHandler(this.OnMacroThresholdChanged);
							preset.Inputs[inputIndex].MacroData.IsEnabledGlobally = true;
							// Each preset's input listens to focus changes. Handlers are attached
							// again for every preset in the list.
							this.m_FocusServer.ActiveInputs.CollectionChanged += preset.Inputs[inputIndex].OnActiveInputsChanged;
							preset.Inputs[inputIndex].IsIpSource = "true".Equals((string)audioInputElement.Attribute("ip_source"), StringComparison.OrdinalIgnoreCase);
							// The pan defaults are hard left for Pan0 and hard right for Pan1.
							// These are exactly the values at which the crossfeed tests in
							// GetAllMappingsXML stay off.
							preset.Inputs[inputIndex].SetDefault("Pan0", -100);
							preset.Inputs[inputIndex].SetDefault("Pan1", 100);
							if (!isNotFirstLaunch && preset.Inputs[inputIndex].Id.StartsWith("input", StringComparison.OrdinalIgnoreCase))
							{
								preset.Inputs[inputIndex].Mute = true;
							}
							// Links the first external input controller whose SwitcherIn equals
							// this input index, or null when there is none.
							preset.Inputs[inputIndex].ConfigExternalInputSourceController = (from controller in this.m_ExtInputAudioSourceControllerList
								where controller.SwitcherIn == inputIndex
								select controller).FirstOrDefault<ExternalInputSourceController>();
							// internal_only takes precedence over is_talkback, and an input with
							// neither flag is PROGRAM.
							string internalOnly = (string)audioInputElement.Attribute("internal_only");
							if (!string.IsNullOrEmpty(internalOnly) && string.Equals(internalOnly, "true", StringComparison.OrdinalIgnoreCase))
							{
								preset.Inputs[inputIndex].InputType = FrameWork.Data.AudioMixer.ui_configuration.Types.input_type.INTERNAL_ONLY;
							}
							else
							{
								string isTalkback = (string)audioInputElement.Attribute("is_talkback");
								if (!string.IsNullOrEmpty(isTalkback) && string.Equals(isTalkback, "true", StringComparison.OrdinalIgnoreCase))
								{
									preset.Inputs[inputIndex].InputType = FrameWork.Data.AudioMixer.ui_configuration.Types.input_type.TALKBACK;
								}
								else
								{
									preset.Inputs[inputIndex].InputType = FrameWork.Data.AudioMixer.ui_configuration.Types.input_type.PROGRAM;
								}
							}
							// Each rename republishes the full audio list on a worker task.
							// UpdatePage then starts a second task for the page write itself.
							preset.Inputs[inputIndex].DisplayNameChanged += delegate(object sender, EventArgs args)
							{
								if (this.DisplayNamesChanged != null)
								{
									this.DisplayNamesChanged(sender, args);
								}
								Task.Run(delegate
								{
									this.UpdatePage("audiomixer", this.GetAudioList().ToString());
								});
							};
							// For example, a new program input with the gate feature on starts
							// gated at -60 dB. That is below the -59.8 threshold, so
							// GetInputChannelLevel treats it as silent until its fader is raised.
							if (isNewSlot && noiseGateEnabled && preset.Inputs[inputIndex].InputType != FrameWork.Data.AudioMixer.ui_configuration.Types.input_type.TALKBACK)
							{
								preset.Inputs[inputIndex].IsNoiseGateEnabled = true;
								preset.Inputs[inputIndex].FaderLevelDb = -60f;
							}
							// A missing display_name becomes an empty string before the resource
							// lookup.
							string displayName = (string)audioInputElement.Attribute("display_name") ?? "";
							// The configured display name applies only when the preset has none,
							// so names the user has set survive.
							if (string.IsNullOrEmpty(preset.Inputs[inputIndex].DisplayName))
							{
								preset.Inputs[inputIndex].DisplayName = LocalizedString.GetStringResourceIfInsideCurlies(displayName);
							}
							// Audio bins push their name to the column. Other non-IP inputs take
							// their name from the column and follow later renames of it.
							if (preset.Inputs[inputIndex].IsAudioBin)
							{
								// The column is found by input id. With no matching column the
								// name is not pushed and no handler is attached.
								Column columnByName = ColumnList.GetColumnList().GetColumnByName(preset.Inputs[inputIndex].Id);
								if (columnByName != null)
								{
									columnByName.CustomLongName = inputToInit.DisplayName;
									inputToInit.PropertyChanged += delegate(object s, PropertyChangedEventArgs args)
									{
										if (args.PropertyName == "DisplayName")
										{
											columnByName.CustomLongName = inputToInit.DisplayName;
										}
									};
								}
							}
							else if (!preset.Inputs[inputIndex].IsIpSource)
							{
								Column columnByName = ColumnList.GetColumnList().GetColumnByName(preset.Inputs[inputIndex].Id);
								if (columnByName != null)
								{
									inputToInit.DisplayName = columnByName.CustomLongName;
									columnByName.PropertyChanged += delegate(object s, PropertyChangedEventArgs args)
									{
										if (args.PropertyName == "CustomLongName")
										{
											inputToInit.DisplayName = columnByName.CustomLongName;
										}
									};
								}
							}
							// An unparsable follows_video value leaves SourceIndex as stored.
							if (audioInputElement.HasAttribute("follows_video"))
							{
								int displayGroup;
								if (int.TryParse((string)audioInputElement.Attribute("follows_video"), out displayGroup))
								{
									preset.Inputs[inputIndex].SourceIndex = displayGroup;
								}
							}
							// Nested audio_input elements name slave inputs of this one.
							// Duplicates are skipped, and the list drives VU merge groups and the
							// copied mapping lines.
							foreach (XElement slaveElement in audioInputElement.Elements("audio_input"))
							{
								int slaveIndex;
								if (int.TryParse((string)slaveElement.Attribute("index"), out slaveIndex) && !preset.Inputs[inputIndex].SlaveIndicies.Contains(slaveIndex))
								{
									preset.Inputs[inputIndex].SlaveIndicies.Add(slaveIndex);
								}
							}
						}
					}
				}
				foreach (Preset preset in presets)
				{
					// Trims the input list to the last parsed index + 1, so the config must list
					// inputs with the highest index last.
					while (preset.Inputs.Count > inputIndex + 1)
					{
						// Removes from the end, one entry at a time, until the count equals the
						// last parsed index plus one.
						preset.RemoveFromList(preset.Inputs.Count - 1, "Inputs");
					}
				}
			}
			if (logicalOutputConfigElement != null)
			{
				// Like inputIndex, this ends as the last parsed output index and sets the trimmed
				// output count.
				int outputIndex = 0;
				foreach (XElement audioOutputElement in logicalOutputConfigElement.Elements("audio_output"))
				{
					if (audioOutputElement.HasAttribute("index") && int.TryParse((string)audioOutputElement.Attribute("index"), out outputIndex))
					{
						foreach (Preset preset in presets)
						{
							// The grow result is not used for outputs, so outputs get no
							// first-slot defaults here.
							preset.GrowToAtLeast("Outputs", outputIndex + 1);
							// A slot whose stored Id differs from the config is reset to defaults,
							// so settings are not carried over to a different output.
							if (!string.IsNullOrWhiteSpace(preset.Outputs[outputIndex].Id) && !string.Equals(preset.Outputs[outputIndex].Id, (string)audioOutputElement.Attribute("id"), StringComparison.OrdinalIgnoreCase))
							{
								preset.Outputs[outputIndex].RestoreDefaults(false);
							}
							// The id attribute is required, as for inputs, because ToLower on a
							// missing id throws.
							preset.Outputs[outputIndex].ShortcutsPrefix = ((string)audioOutputElement.Attribute("id")).ToLower();
							preset.Outputs[outputIndex].Id = (string)audioOutputElement.Attribute("id");
							// HideUi is only switched on here; without the attribute the stored
							// value is kept.
							if (string.Equals((string)audioOutputElement.Attribute("hide_ui"), "true", StringComparison.OrdinalIgnoreCase))
							{
								preset.Outputs[outputIndex].HideUi = true;
							}
							if (string.Equals((string)audioOutputElement.Attribute("supports_agc"), "true", StringComparison.OrdinalIgnoreCase))
							{
								preset.Outputs[outputIndex].SupportsAgc = true;
								// Relays each supporting output's AGC change through the mixer's
								// AgcSettingChanged field, when one is attached.
								preset.Outputs[outputIndex].AgcSettingChanged += delegate(object s, EventArgs e)
								{
									if (this.AgcSettingChanged != null)
									{
										this.AgcSettingChanged(s, e);
									}
								};
							}
							preset.Outputs[outputIndex].Index = outputIndex;
							preset.Outputs[outputIndex].RequestAudioConfig += new EventHandler<AudioConfigRequestEventArgs>(this.OnRequestAudioConfig);
							preset.Outputs[outputIndex].ClearAllSolosButThis += new EventHandler<ClearSoloEventArgs>(this.OnClearAllSolosButThis);
							if (string.Equals((string)audioOutputElement.Attribute("has_adv_config"), "false", StringComparison.OrdinalIgnoreCase))
							{
								preset.Outputs[outputIndex].HasAdvConfig = false;
							}
							// Unlike inputs, outputs always take their display name from the
							// configuration, so a stored output name is replaced on every start.
							preset.Outputs[outputIndex].DisplayName = LocalizedString.GetStringResourceIfInsideCurlies((string)audioOutputElement.Attribute("display_name"));
							// Only ids in the routing list that begin with lowercase "aux"
							// qualify, which in that list means aux1 to aux3.
							if (AudioMixer4.RoutingMatrixLogicalOutputs.Contains(preset.Outputs[outputIndex].Id) && preset.Outputs[outputIndex].Id.StartsWith("aux"))
							{
								// Digits are gathered from the whole id in order, so "aux1" yields
								// "1".
								string auxDigits = new string((from c in preset.Outputs[outputIndex].Id
									where char.IsDigit(c)
									select c).ToArray<char>());
								int auxNumber = -1;
								if (int.TryParse(auxDigits, out auxNumber))
								{
									// Aux labels are 0-based. For example, "aux2" writes
									// AuxLabels[1], and the list is padded with empty strings as
									// needed.
									auxNumber--;
									while (AudioMixer4.AuxLabels.Count <= auxNumber)
									{
										AudioMixer4.AuxLabels.Add("");
									}
									AudioMixer4.AuxLabels[auxNumber] = preset.Outputs[outputIndex].DisplayName;
								}
							}
						}
					}
				}
				foreach (Preset preset in presets)
				{
					// Same trimming rule as for inputs: the last parsed index sets the count.
					while (preset.Outputs.Count > outputIndex + 1)
					{
						preset.RemoveFromList(preset.Outputs.Count - 1, "Outputs");
					}
				}
			}
			// The cache size is fixed here from the default preset's input count and NumChannels.
			// Later changes to either are not reflected.
			this._CachedInputChannelLevels = new double?[this._AudioMixerConfiguration.DefaultPreset.Inputs.Count, AudioMixer4._NumChannels];
			this._CachedInputChannelLevelsIgnoreMute = new double?[this._AudioMixerConfiguration.DefaultPreset.Inputs.Count, AudioMixer4._NumChannels];
			for (int i = 0; i < this._AudioMixerConfiguration.DefaultPreset.Inputs.Count; i++)
			{
				for (int j = 0; j < AudioMixer4._NumChannels; j++)
				{
					this._CachedInputChannelLevels[i, j] = null;
					this._CachedInputChannelLevelsIgnoreMute[i, j] = null;
				}
			}
			// Created after the presets and caches are ready, because a "refresh" or
			// "new_vu_client" message calls back into the mixer straight away.
			this.m_AudioMixer4Server = new AudioMixer4.AudioMixer4Server(this, this._InputResponseServer);
			if (this.outputAudioConfigs == null)
			{
				this.outputAudioConfigs = new List<OutputAudioConfig>();
			}
			// The sender thread starts now but does nothing until m_Loaded is set and the reset
			// event is signalled.
			new Thread(new ThreadStart(this.SendMessagesProc))
			{
				Name = "UI.SendMessagesProc",
				Priority = ThreadPriority.Normal,
				IsBackground = true
			}.Start();
			// The raw meter state is what ProcessMessage syncs and reads; the processed state is
			// what it writes back as ratios.
			this.m_VuMeters = new VmStateData<vu_meters.Builder>("AudioMixer.vu_meters_raw", new VuCallback(this));
			this.m_VuMetersProcessed = new StateData<vu_meters.Builder>("AudioMixer.vu_meters", vu_meters.CreateBuilder());
			// ProcessMessage checks this flag before touching m_VuMeters, so it is set only after
			// both state objects exist.
			this.m_Loaded = true;
			// Hooks the "audiomixer_solo" shortcut and the "main_ftb_value" state to their
			// handlers.
			this.AttachHandlersToShortcuts();
			this.SendVuMergeXml();
			// On exit, m_Exiting is set, and the sender loop ends after its current pass.
			SessionHandler.GetSessionHandler().SaveForExit += new EventHandler(this.OnTCHDExit);
			// Change handlers are attached to the active preset only. Default-preset streams raise
			// nothing here.
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				inputStream.InputChanged += new EventHandler<AudioConfigChangedEventArgs>(this.OnInputOrOutputChanged);
			}
			foreach (OutputStream outputStream in this._AudioMixerConfiguration.ActivePreset.Outputs)
			{
				outputStream.OutputChanged += new EventHandler<AudioConfigChangedEventArgs>(this.OnInputOrOutputChanged);
			}
			// Sends mappings, switcher VU levels, thresholds, advanced settings and delays, giving
			// the engine the full state once at start.
			this.SendAllLevels(true);
			Task.Run(delegate
			{
				this.UpdatePage("audiomixer", this.GetAudioList().ToString());
			});
			this._MemPresetDockModel.MemPresetSaveRequest += this.OnMemPresetSave;
			this._MemPresetDockModel.MemPresetLoadRequest += this.OnMemPresetLoad;
			this._MemPresetDockModel.MemPresetRequestDefault += this.OnMemPresetDefault;
			this._MemPresetDockModel.MemPresetImportFinished += this.OnMemPresetImportFinished;
			this._MemPresetDockModel.MemPresetChanged += this.OnMemPresetChanged;
			// Publishes the initial bin list with no action marked.
			this.OnMemPresetChanged(null, null);
		}

		/// <summary>
		/// The write always happens on a worker task. Callers that already wrap this in Task.Run
		/// add a second hop, so writes to the same path may finish in any order.
		/// </summary>
		public void UpdatePage(string pageDictionaryPath, string newPage)
		{
			Task.Run(delegate
			{
				this._PageDictionary.UpdatePage(pageDictionaryPath, newPage);
			});
		}

		/// <summary>
		/// Rebuilds the whole bin list on every change, with one audio_bin per memory preset in
		/// dock order. The thumbnail attribute is empty for presets whose HasFile is true and holds
		/// SavedThumbFilename otherwise.
		/// </summary>
		private void OnMemPresetChanged(object sender, MemPresetChangedEventArgs e)
		{
			AudioMixer4 @this = this;
			XElement binsElement = new XElement("audio_bins");
			foreach (MemPreset memPreset in this._MemPresetDockModel.MemPresets)
			{
				XElement binElement = new XElement("audio_bin");
				binElement.SetAttributeValue("thumbnail", memPreset.HasFile ? "" : memPreset.SavedThumbFilename);
				binElement.SetAttributeValue("name", memPreset.DisplayName);
				string action = "";
				// Only the bin named by the event shows an action. A null event or a negative
				// index marks none.
				if (e != null && e.MemPresetIndex >= 0 && e.MemPresetIndex == this._MemPresetDockModel.MemPresets.IndexOf(memPreset))
				{
					action = e.MemPresetChangeType.ToFriendlyString();
				}
				binElement.SetAttributeValue("action", action);
				binsElement.Add(binElement);
			}
			@this.UpdatePage("audio_bins", binsElement.ToString());
		}

		/// <summary>
		/// Stores the active preset's XML from GetSaveXml, including the external audio sources,
		/// into the chosen memory preset.
		/// </summary>
		private void OnMemPresetSave(object sender, MemPresetEventArgs e)
		{
			AudioMixer4 @this = this;
			MemPreset memPreset = e.MemPreset;
			if (@this == null)
			{
				return;
			}
			memPreset.SaveXmlToPreset(@this.GetSaveXml());
			if (!File.Exists(memPreset.SavedThumbFilename))
			{
				// Thumbnails are numbered from 1. An existing file is kept.
				this.WriteThumbnail(memPreset.Index + 1, memPreset.SavedThumbFilename);
				memPreset.RefreshThumbnail(false);
			}
		}

		/// <summary>
		/// Stores the default preset's buffers, which carry no audio_source elements. Loading such
		/// a preset therefore leaves the external sources unchanged.
		/// </summary>
		private void OnMemPresetDefault(object sender, MemPresetEventArgs e)
		{
			AudioMixer4 @this = this;
			MemPreset memPreset = e.MemPreset;
			if (@this == null)
			{
				return;
			}
			memPreset.SaveXmlToPreset(@this.GetDefaultXml());
			if (!File.Exists(memPreset.SavedThumbFilename))
			{
				this.WriteThumbnail(memPreset.Index + 1, memPreset.SavedThumbFilename);
				memPreset.RefreshThumbnail(false);
			}
		}

		/// <summary>
		/// Unlike save and default, an import writes the numbered thumbnail without checking
		/// whether a file already exists.
		/// </summary>
		private void OnMemPresetImportFinished(object sender, MemPresetEventArgs e)
		{
			MemPreset memPreset = e.MemPreset;
			this.WriteThumbnail(memPreset.Index + 1, memPreset.SavedThumbFilename);
			memPreset.RefreshThumbnail(false);
		}

		/// <summary>
		/// Loads the memory preset's stored XML into the active preset through LoadFromXml.
		/// </summary>
		private void OnMemPresetLoad(object sender, MemPresetEventArgs e)
		{
			AudioMixer4 @this = this;
			if (@this == null)
			{
				return;
			}
			@this.LoadFromXml(e.MemPreset.LoadXmlFromPreset());
		}

		/// <summary>
		/// Clears solo on every other active-preset stream, comparing against the sender by
		/// reference. ClearOutputOnly leaves inputs alone, ClearInputOnly leaves outputs alone, and
		/// any other type clears both.
		/// </summary>
		private void OnClearAllSolosButThis(object sender, ClearSoloEventArgs e)
		{
			if (e.ClearType != ClearSoloEventArgs.ClearSoloType.ClearOutputOnly)
			{
				using (List<InputStream>.Enumerator enumerator = this._AudioMixerConfiguration.ActivePreset.Inputs.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (enumerator.Current != sender)
						{
							enumerator.Current.Solo = false;
						}
					}
				}
			}
			if (e.ClearType != ClearSoloEventArgs.ClearSoloType.ClearInputOnly)
			{
				using (List<OutputStream>.Enumerator enumerator = this._AudioMixerConfiguration.ActivePreset.Outputs.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (enumerator.Current != sender)
						{
							enumerator.Current.Solo = false;
						}
					}
				}
			}
		}

		public void SetMeterCombo(ComboBox combo)
		{
			this.m_MeterSelectionCombo = combo;
		}

		/// <summary>
		/// The result has an audiomixer4 root, one buffer element per data builder of the active
		/// preset, then one audio_source element per external input controller in list order.
		/// LoadFromXml reads it back in that same shape.
		/// </summary>
		public XElement GetSaveXml()
		{
			XElement mixerElement = new XElement("audiomixer4");
			using (List<IBuilderLite>.Enumerator enumerator = this._AudioMixerConfiguration.ActivePreset.GetData().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// Each protobuf builder is stored as one hex "buffer" element, in GetData
					// order.
					mixerElement.Add(new XElement("buffer", AudioMixer4.ByteArrayToString(enumerator.Current.WeakBuild().ToByteString().ToByteArray())));
				}
			}
			int controllerIndex = 0;
			foreach (ExternalInputSourceController externalInputSourceController in this.m_ExtInputAudioSourceControllerList)
			{
				int formatIndex = -1;
				// format_index is written only for an ExternalInputModel whose current audio input
				// is an Input. For other sources the attribute is left out, and loading then
				// leaves the format unchanged.
				if (externalInputSourceController.CurrentExternalSource is ExternalInputModel)
				{
					Framework.UI.Video.External.Input audioInput = (externalInputSourceController.CurrentExternalSource as ExternalInputModel).CurrentAudioInput as Framework.UI.Video.External.Input;
					if (audioInput != null)
					{
						formatIndex = audioInput.FormatNo;
					}
				}
				// The index attribute is the controller's position in the list, and LoadFromXml
				// uses it to find the controller again.
				XElement sourceElement = new XElement("audio_source", new object[]
				{
					new XAttribute("name", externalInputSourceController.SelectedSourceDisplayName),
					new XAttribute("index", controllerIndex)
				});
				if (formatIndex >= 0)
				{
					sourceElement.SetAttributeValue("format_index", formatIndex);
				}
				mixerElement.Add(sourceElement);
				controllerIndex++;
			}
			return mixerElement;
		}

		/// <summary>
		/// Same buffer layout as GetSaveXml, taken from the default preset and with no audio_source
		/// elements.
		/// </summary>
		public XElement GetDefaultXml()
		{
			XElement mixerElement = new XElement("audiomixer4");
			using (List<IBuilderLite>.Enumerator enumerator = this._AudioMixerConfiguration.DefaultPreset.GetData().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					mixerElement.Add(new XElement("buffer", AudioMixer4.ByteArrayToString(enumerator.Current.WeakBuild().ToByteString().ToByteArray())));
				}
			}
			return mixerElement;
		}

		/// <summary>
		/// An XML root other than audiomixer4 is ignored without any change. Otherwise the buffers
		/// are loaded first, then slave indices and controllers are re-linked, then the saved
		/// external sources and formats are applied, and finally shortcut spoofing is switched back
		/// on.
		/// </summary>
		public void LoadFromXml(XElement mixerXml)
		{
			if (mixerXml.Name != "audiomixer4")
			{
				return;
			}
			// Changes made while loading are not reported as shortcuts. This is restored at the
			// end.
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				inputStream.SpoofChangesAsShortcuts = false;
			}
			using (List<OutputStream>.Enumerator enumerator = this._AudioMixerConfiguration.ActivePreset.Outputs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.SpoofChangesAsShortcuts = false;
				}
			}
			// Buffer i in the saved XML is loaded into data builder i, so the order must match
			// GetSaveXml.
			for (int i = 0; i < this._AudioMixerConfiguration.ActivePreset.GetData().Count<IBuilderLite>(); i++)
			{
				// When the XML has fewer buffers than the preset has builders, the remaining
				// builders keep their current data.
				List<XElement> buffers = mixerXml.Elements("buffer").ToList<XElement>();
				if (buffers.Count<XElement>() > i)
				{
					// Retries until the configuration accepts the change and syncs. m_RadioSilence
					// keeps change handlers and shortcut echoes quiet while data is replaced.
					do
					{
						List<IBuilderLite> data = this._AudioMixerConfiguration.ActivePreset.GetData();
						// The hex text is decoded by StringToByteArray. The builder is cleared
						// before merging so that no field from the old data survives.
						ByteString byteString = ByteString.CopyFrom(AudioMixer4.StringToByteArray(buffers[i].Value));
						data[i].WeakClear();
						data[i].WeakMergeFrom(byteString);
						this.m_RadioSilence = true;
						this._AudioMixerConfiguration.ActivePreset.SetNewData(null, data[i], false);
						this._AudioMixerConfiguration.ActivePreset.RequiresSync = true;
					}
					while (!this._AudioMixerConfiguration.ChangedAndSync(null));
					// Slave indices come from the configuration, not from the saved data. They are
					// merged back here, but only for inputs whose Id still matches.
					for (int j = 0; j < this._AudioMixerConfiguration.DefaultPreset.Inputs.Count<InputStream>(); j++)
					{
						// jj is a copy of the loop counter, and it is the value the SwitcherIn
						// query below captures.
						int jj = j;
						InputStream inputStream = this._AudioMixerConfiguration.DefaultPreset.Inputs[jj];
						if (inputStream.SlaveIndicies.Count > 0 && this._AudioMixerConfiguration.ActivePreset.Inputs.Count > jj && this._AudioMixerConfiguration.ActivePreset.Inputs[jj].Id == inputStream.Id)
						{
							foreach (int slaveIndex in inputStream.SlaveIndicies)
							{
								if (!this._AudioMixerConfiguration.ActivePreset.Inputs[jj].SlaveIndicies.Contains(slaveIndex))
								{
									this._AudioMixerConfiguration.ActivePreset.Inputs[jj].SlaveIndicies.Add(slaveIndex);
								}
							}
						}
						// Re-links each input's controller by SwitcherIn after every buffer load,
						// with the same rule as the constructor.
						this._AudioMixerConfiguration.ActivePreset.Inputs[jj].ConfigExternalInputSourceController = (from controller in this.m_ExtInputAudioSourceControllerList
							where controller.SwitcherIn == jj
							select controller).FirstOrDefault<ExternalInputSourceController>();
					}
					// Silence is lifted before one full level push, so the engine gets the loaded
					// state once.
					this.m_RadioSilence = false;
					// This push runs once for each buffer that was loaded, not once per call.
					this.SendAllLevels(true);
				}
			}
				// Saved audio sources are applied after all buffers have been loaded.
				foreach (XElement sourceElement in mixerXml.Elements("audio_source").ToList<XElement>())
				{
					if (sourceElement.HasAttribute("name") && sourceElement.HasAttribute("index"))
					{
						string name = (string)sourceElement.Attribute("name");
						string indexText = (string)sourceElement.Attribute("index");
						string formatIndexText = (string)sourceElement.Attribute("format_index");
						int controllerIndex = -1;
						int formatIndex = -1;
						// Audio sources are matched by controller position and source name.
						// Indexes out of range are ignored.
						if (int.TryParse(indexText, out controllerIndex) && controllerIndex >= 0 && controllerIndex < this.m_ExtInputAudioSourceControllerList.Count<ExternalInputSourceController>())
						{
							// Every source with a matching name is applied in turn, so the last
							// match in the controller's list is the one that stays current. Input
							// models that have no current audio input are skipped.
							foreach (ExternalSourceModel externalSourceModel in from src in this.m_ExtInputAudioSourceControllerList[controllerIndex].ExternalSources
								where src.Name == name
								select src)
							{
								if (!(externalSourceModel is ExternalInputModel) || (externalSourceModel as ExternalInputModel).CurrentAudioInput != null)
								{
									if (externalSourceModel != null)
									{
										this.m_ExtInputAudioSourceControllerList[controllerIndex].CurrentExternalSource = externalSourceModel;
										if (externalSourceModel is ExternalInputModel && int.TryParse(formatIndexText, out formatIndex))
										{
											Framework.UI.Video.External.Input audioInput = (externalSourceModel as ExternalInputModel).CurrentAudioInput as Framework.UI.Video.External.Input;
											if (audioInput != null)
											{
												audioInput.FormatNo = formatIndex;
											}
										}
									}
								}
							}
						}
					}
				}
			// Re-enables shortcut reporting for every active stream, whatever it was before the
			// load.
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				inputStream.SpoofChangesAsShortcuts = true;
			}
			using (List<OutputStream>.Enumerator enumerator = this._AudioMixerConfiguration.ActivePreset.Outputs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.SpoofChangesAsShortcuts = true;
				}
			}
		}

		/// <summary>
		/// Pairs active input i with controller i by list position, not by SwitcherIn, and handles
		/// only IP inputs. Each call subscribes the two source-change handlers again.
		/// </summary>
		public void StartWatchingInputChanges()
		{
			if (this._AudioMixerConfiguration != null)
			{
				for (int i = 0; i < this._AudioMixerConfiguration.ActivePreset.Inputs.Count && i < this.m_ExtInputAudioSourceControllerList.Count; i++)
				{
					if (this._AudioMixerConfiguration.ActivePreset.Inputs[i].IsIpSource)
					{
						int skypeIndex = this.GetSkypeIndex(this.m_ExtInputAudioSourceControllerList[i]);
						this._AudioMixerConfiguration.ActivePreset.Inputs[i].TalkShowDirectSource = skypeIndex;
						// An IP input counts as a mic only when it is not a talk-show-direct
						// caller and its source is VOIP.
						this._AudioMixerConfiguration.ActivePreset.Inputs[i].IsMic = (skypeIndex < 0 && this.VoiceOverCheck(this.m_ExtInputAudioSourceControllerList[i]));
						this.m_ExtInputAudioSourceControllerList[i].FollowedSourceChanged += new EventHandler(this.OnFollowedSourceChanged);
						this.m_ExtInputAudioSourceControllerList[i].SelectedSourceChanged += new EventHandler<System.Windows.DependencyPropertyChangedEventArgs>(this.OnSelectedSourceChanged);
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the caller index and mic flag for the input at the sender's list position,
		/// then re-derives the mix-minus flag across all inputs.
		/// </summary>
		private void OnFollowedSourceChanged(object sender, EventArgs e)
		{
			for (int i = 0; i < this._AudioMixerConfiguration.ActivePreset.Inputs.Count && i < this.m_ExtInputAudioSourceControllerList.Count; i++)
			{
				if (sender == this.m_ExtInputAudioSourceControllerList[i])
				{
					int skypeIndex = this.GetSkypeIndex(this.m_ExtInputAudioSourceControllerList[i]);
					this._AudioMixerConfiguration.ActivePreset.Inputs[i].TalkShowDirectSource = skypeIndex;
					this._AudioMixerConfiguration.ActivePreset.Inputs[i].IsMic = (skypeIndex < 0 && this.VoiceOverCheck(sender));
				}
			}
			// The mix-minus flag is set whenever any input has a talk-show-direct source.
			this.NeedsTsdMixMinus = this._AudioMixerConfiguration.ActivePreset.Inputs.Any((InputStream inp) => inp.TalkShowDirectSource >= 0);
		}

		/// <summary>
		/// Same recomputation as OnFollowedSourceChanged, run when the selected source changes
		/// rather than the followed one.
		/// </summary>
		private void OnSelectedSourceChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			for (int i = 0; i < this._AudioMixerConfiguration.ActivePreset.Inputs.Count && i < this.m_ExtInputAudioSourceControllerList.Count; i++)
			{
				if (sender == this.m_ExtInputAudioSourceControllerList[i])
				{
					InputStream inputStream = this._AudioMixerConfiguration.ActivePreset.Inputs[i];
					int skypeIndex = this.GetSkypeIndex(this.m_ExtInputAudioSourceControllerList[i]);
					inputStream.TalkShowDirectSource = skypeIndex;
					inputStream.IsMic = (skypeIndex < 0 && this.VoiceOverCheck(sender));
				}
			}
			this.NeedsTsdMixMinus = this._AudioMixerConfiguration.ActivePreset.Inputs.Any((InputStream inp) => inp.TalkShowDirectSource >= 0);
		}

		/// <summary>
		/// True only for an audio-model controller whose selected source is VOIP, or whose current
		/// source follows an input of VOIP type. Any sender that is not a controller gives false.
		/// </summary>
		private bool VoiceOverCheck(object sender)
		{
			ExternalInputSourceController externalInputSourceController = sender as ExternalInputSourceController;
			return externalInputSourceController != null && externalInputSourceController.ModelType == ExternalInputSourceController.ExtInModelType.Audio && (externalInputSourceController.GetSelectedSourceType() == InputSourceType.VOID_VOIP || (externalInputSourceController.CurrentExternalSource is FollowInputModel && (externalInputSourceController.CurrentExternalSource as FollowInputModel).InputSourceType == InputSourceType.VOID_VOIP));
		}

		/// <summary>
		/// Finds a caller name from the selected source name, or else from a followed VOIP input's
		/// audio input name, by looking for the caller marker text, and turns its number into a
		/// 0-based index.
		/// </summary>
		private int GetSkypeIndex(ExternalInputSourceController extSourceController)
		{
			string callerName = null;
			// A directly selected caller takes priority over one reached through a followed VOIP
			// input.
			if (extSourceController.SelectedSourceDisplayName.Contains("Skype TX Caller"))
			{
				callerName = extSourceController.SelectedSourceDisplayName;
			}
			if (extSourceController.CurrentExternalSource is FollowInputModel)
			{
				FollowInputModel followInputModel = (FollowInputModel)extSourceController.CurrentExternalSource;
				if (followInputModel.InputSourceType == InputSourceType.VOID_VOIP)
				{
					AudioInput audioInput = followInputModel.CurrentAudioInput as AudioInput;
					if (callerName == null && audioInput != null && audioInput.Name.Contains("Skype TX Caller"))
					{
						callerName = audioInput.Name;
					}
				}
			}
			int result = -1;
			// Uses the first run of digits in the name, converted from 1-based to 0-based. For
			// example, "Skype TX Caller 3" gives 2. Without digits the result is -1.
			if (!string.IsNullOrEmpty(callerName) && int.TryParse(Regex.Match(callerName, "\\d+").Value, out result))
			{
				result--;
			}
			return result;
		}

		/// <summary>
		/// outputIndex is a position in the physical output list. MASTER sets "master", AUX builds
		/// "aux" plus the index, and an INPUT with an index inside the input list takes that
		/// input's id. Any other case leaves the source unchanged. The optional push sends mappings
		/// and switcher levels only.
		/// </summary>
		public void SetAudioOutput(int outputIndex, OutputAudioConfig config, bool sendLevels = true)
		{
			if (outputIndex >= this._PhysicalOutputs.Count)
			{
				return;
			}
			PhysicalOutput physicalOutput = this._PhysicalOutputs[outputIndex];
			if (physicalOutput != null)
			{
				// An aux source is named "aux" plus config.Index as given. An input source
				// requires an index inside the input list.
				if (config.AudioType == OutputAudioType.MASTER)
				{
					physicalOutput.LogicalSource = "master";
				}
				else if (config.AudioType == OutputAudioType.AUX)
				{
					physicalOutput.LogicalSource = "aux" + config.Index.ToString();
				}
				else if (config.AudioType == OutputAudioType.INPUT && config.Index < this._AudioMixerConfiguration.ActivePreset.Inputs.Count)
				{
					physicalOutput.LogicalSource = this._AudioMixerConfiguration.ActivePreset.Inputs[config.Index].Id;
				}
			}
			if (sendLevels)
			{
				this.SendAllLevels(false);
			}
		}

		/// <summary>
		/// Applies config i to physical output i. Configs beyond the physical output count are
		/// dropped by the guard in SetAudioOutput, and a single push follows at the end.
		/// </summary>
		public void SetAudioOutputList(List<OutputAudioConfig> configs)
		{
			for (int i = 0; i < configs.Count; i++)
			{
				this.SetAudioOutput(i, configs[i], false);
			}
			this.SendAllLevels(false);
		}

		/// <summary>
		/// Finds the physical output by id, ignoring case, and applies the config to it. An unknown
		/// id is ignored and sends nothing.
		/// </summary>
		public void SetAudioOutput(string outputString, OutputAudioConfig config, bool sendLevels = true)
		{
			PhysicalOutput physicalOutput = this._PhysicalOutputs.FirstOrDefault((PhysicalOutput pOutput) => pOutput.Id.Equals(outputString, StringComparison.OrdinalIgnoreCase));
			if (physicalOutput != null)
			{
				this.SetAudioOutput(this._PhysicalOutputs.IndexOf(physicalOutput), config, sendLevels);
			}
		}

		/// <summary>
		/// Physical ids are matched exactly, while logical ids are matched ignoring case against
		/// outputs and then inputs, so a physical output can be fed straight from an input. After
		/// any change there is one push, and the audio list page is republished.
		/// </summary>
		public void SetAudioOutputs(params OutputAudioConfig2[] configs)
		{
			bool changed = false;
			foreach (OutputAudioConfig2 cfg in configs)
			{
				PhysicalOutput physicalOutput = this._PhysicalOutputs.FirstOrDefault((PhysicalOutput phyOut) => phyOut.Id == cfg.PhysicalOutput);
				OutputStream outputStream = this._AudioMixerConfiguration.ActivePreset.Outputs.FirstOrDefault((OutputStream logOut) => logOut.Id.Equals(cfg.LogicalOutput, StringComparison.OrdinalIgnoreCase));
				InputStream inputStream = this._AudioMixerConfiguration.ActivePreset.Inputs.FirstOrDefault((InputStream logOut) => logOut.Id.Equals(cfg.LogicalOutput, StringComparison.OrdinalIgnoreCase));
				// Only known logical ids are applied, and levels are resent only if something
				// actually changed.
				if (physicalOutput != null && (outputStream != null || inputStream != null) && physicalOutput.LogicalSource != cfg.LogicalOutput)
				{
					physicalOutput.LogicalSource = cfg.LogicalOutput;
					changed = true;
				}
			}
			if (changed)
			{
				this.SendAllLevels(false);
				Task.Run(delegate
				{
					this.UpdatePage("audiomixer", this.GetAudioList().ToString());
				});
			}
		}

		/// <summary>
		/// Builds the audio list returned to VU clients and written to the "audiomixer" page. The
		/// index attributes are list positions in the active preset and in the physical output
		/// list.
		/// </summary>
		public XElement GetAudioList()
		{
			XElement inputList = new XElement("inputs");
			XElement outputList = new XElement("outputs");
			XElement physical_outputList = new XElement("physical_outputs");
			// The stream collections are read through NetUtilities.InvokeIfNecessary, which can
			// run the block on the UI thread. The root attribute built below is appended outside
			// that block.
			NetUtilities.InvokeIfNecessary(delegate
			{
				for (int i = 0; i < this.NumInputs; i++)
				{
					InputStream inputStream = this._AudioMixerConfiguration.ActivePreset.Inputs[i];
					inputList.Add(new XElement("input", new object[]
					{
						new XAttribute("index", i.ToString()),
						new XAttribute("name", inputStream.Id),
						new XAttribute("display_name", inputStream.DisplayName)
					}));
				}
				for (int j = 0; j < this.NumOutputs; j++)
				{
					OutputStream outputStream = this._AudioMixerConfiguration.ActivePreset.Outputs[j];
					outputList.Add(new XElement("output", new object[]
					{
						new XAttribute("index", j.ToString()),
						new XAttribute("name", outputStream.Id),
						new XAttribute("has_pan", false),
						new XAttribute("display_name", outputStream.DisplayName)
					}));
				}
				for (int k = 0; k < this._PhysicalOutputs.Count; k++)
				{
					PhysicalOutput physicalOutput = this._PhysicalOutputs[k];
					XElement physicalOutputElement = new XElement("physical_output", new object[]
					{
						new XAttribute("id", physicalOutput.Id.ToString()),
						new XAttribute("logical_source", physicalOutput.LogicalSource)
					});
					// secondary_logical_source is written only for physical outputs that name a
					// secondary slider.
					if (physicalOutput.SecondaryOutputSlider != null)
					{
						physicalOutputElement.Add(new XAttribute("secondary_logical_source", physicalOutput.SecondaryOutputSlider));
					}
					physical_outputList.Add(physicalOutputElement);
				}
			});
			// The root also takes the last attribute of the configuration root. When that root has
			// no attributes, LastAttribute is null, and XElement ignores null content.
			return new XElement("audiomixer", new object[]
			{
				inputList,
				outputList,
				physical_outputList,
				this._AudioMixerXml.LastAttribute
			});
		}

		/// <summary>
		/// Returns the first physical output, in document order, whose logical source matches
		/// ignoring case, or null when none does.
		/// </summary>
		public PhysicalOutput GetFirstAssignedToLogicalOutput(string logicalOutputId)
		{
			return this._PhysicalOutputs.Where((PhysicalOutput phyOut) => phyOut.LogicalSource.Equals(logicalOutputId, StringComparison.OrdinalIgnoreCase)).FirstOrDefault<PhysicalOutput>();
		}

		/// <summary>
		/// Returns null for an index outside the physical output list instead of throwing.
		/// </summary>
		public string GetLogicalOutput(int physicalOutputIdx)
		{
			string result = null;
			if (physicalOutputIdx >= 0 && physicalOutputIdx < this._PhysicalOutputs.Count<PhysicalOutput>())
			{
				result = this._PhysicalOutputs[physicalOutputIdx].LogicalSource;
			}
			return result;
		}

		/// <summary>
		/// Matches against physical output ids, ignoring case, and returns -1 when none matches.
		/// </summary>
		public int GetPhysicalOutputIndex(string physicalInputId)
		{
			return this._PhysicalOutputs.FindIndex((PhysicalOutput phy) => string.Equals(phy.Id, physicalInputId, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Returns null when the physical output is fed by an input or by an id that matches no
		/// output. GetAllMappingsXML relies on that to choose the direct-input path.
		/// </summary>
		private OutputStream GetOutputSource(PhysicalOutput physicalOutput)
		{
			return this._AudioMixerConfiguration.ActivePreset.Outputs.FirstOrDefault((OutputStream outp) => string.Equals(physicalOutput.LogicalSource, outp.Id, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Looks up an active output by id, ignoring case, and returns it as
		/// INotifyPropertyChanged, or null when none matches.
		/// </summary>
		public INotifyPropertyChanged GetOutputSource(string audioName)
		{
			return this._AudioMixerConfiguration.ActivePreset.Outputs.FirstOrDefault((OutputStream outp) => string.Equals(audioName, outp.Id, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Returns the active input whose id equals the physical output's logical source, or null
		/// when the source is an output or unknown.
		/// </summary>
		private InputStream GetInputSource(PhysicalOutput physicalOutput)
		{
			return this._AudioMixerConfiguration.ActivePreset.Inputs.FirstOrDefault((InputStream inp) => string.Equals(physicalOutput.LogicalSource, inp.Id, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Also returns null when the physical output has no secondary slider or the slider id
		/// matches no output.
		/// </summary>
		private OutputStream GetSecondaryOutputSlider(PhysicalOutput physicalOutput)
		{
			// With no outputs at all there is nothing to match, so the result is null.
			if (this._AudioMixerConfiguration.ActivePreset.Outputs.Count < 1)
			{
				return null;
			}
			return this._AudioMixerConfiguration.ActivePreset.Outputs.FirstOrDefault((OutputStream outp) => string.Equals(physicalOutput.SecondaryOutputSlider, outp.Id, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Builds and sends three messages: filtering, compressor and noise gate. Inputs are keyed
		/// by stream index and outputs by physical output index. Only physical outputs fed by a
		/// logical output get EQ and compressor entries, and the noise gate covers inputs only.
		/// </summary>
		protected void SendAdvAudioSettings()
		{
			XElement filteringElement = new XElement("audiomixer_filtering");
			XElement compressorElement = new XElement("audiomixer_compressor");
			XElement noiseGateElement = new XElement("audiomixer_noise_gate");
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				XElement inputEqElement = new XElement("input", new object[]
				{
					new XAttribute("no", inputStream.Index),
					new XAttribute("enabled", inputStream.Eq.IsEnabled)
				});
				inputEqElement.Add(inputStream.Eq.GetXmlElements());
				filteringElement.Add(inputEqElement);
				XElement inputCompressorElement = new XElement("input", new object[]
				{
					new XAttribute("no", inputStream.Index),
					new XAttribute("enabled", inputStream.Compressor.IsEnabled)
				});
				inputCompressorElement.Add(inputStream.Compressor.GetXmlAttributes());
				compressorElement.Add(inputCompressorElement);
				XElement inputNoiseGateElement = new XElement("input", new object[]
				{
					new XAttribute("no", inputStream.Index),
					new XAttribute("enabled", inputStream.IsNoiseGateEnabled),
					new XAttribute("threshold", inputStream.NoiseGateThreshold)
				});
				noiseGateElement.Add(inputNoiseGateElement);
			}
			foreach (PhysicalOutput physicalOutput in this._PhysicalOutputs)
			{
				OutputStream outputSource = this.GetOutputSource(physicalOutput);
				if (outputSource != null)
				{
					XElement outputEqElement = new XElement("output", new object[]
					{
						new XAttribute("no", physicalOutput.Index),
						new XAttribute("enabled", outputSource.Eq.IsEnabled)
					});
					outputEqElement.Add(outputSource.Eq.GetXmlElements());
					filteringElement.Add(outputEqElement);
					XElement outputCompressorElement = new XElement("output", new object[]
					{
						new XAttribute("no", physicalOutput.Index),
						new XAttribute("enabled", outputSource.Compressor.IsEnabled)
					});
					outputCompressorElement.Add(outputSource.Compressor.GetXmlAttributes());
					compressorElement.Add(outputCompressorElement);
				}
			}
			this.SendXMLCommand(filteringElement.ToString());
			this.SendXMLCommand(compressorElement.ToString());
			this.SendXMLCommand(noiseGateElement.ToString());
		}

		/// <summary>
		/// Merges the changes into the stored follow info, where a key that is already present is
		/// overwritten. Every active input is then given the same dictionary reference, so later
		/// merges are visible to all of them.
		/// </summary>
		public void SetVisibleSources(Dictionary<int, SourceFollowInfo> followInfoChanges)
		{
			foreach (KeyValuePair<int, SourceFollowInfo> keyValuePair in followInfoChanges)
			{
				this._FollowInfo[keyValuePair.Key] = keyValuePair.Value;
			}
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				inputStream.FollowInfo = this._FollowInfo;
			}
		}

		/// <summary>
		/// Only the first output that supports AGC is checked, and with no such output the result
		/// is false.
		/// </summary>
		public bool IsStreamAgcEnabled()
		{
			OutputStream outputStream = (from outp in this._AudioMixerConfiguration.ActivePreset.Outputs
				where outp.SupportsAgc
				select outp).FirstOrDefault<OutputStream>();
			return outputStream != null && outputStream.IsAgcEnabled;
		}

		public bool IsAnySoloChecked()
		{
			return this._AudioMixerConfiguration.ActivePreset.Inputs.Any((InputStream inp) => inp.Solo) || this._AudioMixerConfiguration.ActivePreset.Outputs.Any((OutputStream oup) => oup.Solo);
		}

		/// <summary>
		/// Sets the fader of every output whose lowercased id contains "master", so ids such as
		/// "Master" or "master2" are included. The value is in dB and is narrowed to float.
		/// </summary>
		public void SetMasterVolume(double v)
		{
			foreach (OutputStream outputStream in from oup in this._AudioMixerConfiguration.ActivePreset.Outputs
				where oup.Id.ToLower().Contains("master")
				select oup)
			{
				outputStream.FaderLevelDb = (float)v;
			}
		}

		/// <summary>
		/// Resets only the active preset's streams; the default preset is left as it is.
		/// </summary>
		public void SetToDefaults(bool firstLaunch)
		{
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				inputStream.RestoreDefaults(false);
			}
			foreach (OutputStream outputStream in this._AudioMixerConfiguration.ActivePreset.Outputs)
			{
				outputStream.RestoreDefaults(false);
			}
		}

		public void OnAllowSDIEmbeddedChanged(object sender, SDIAudioEventArgs e)
		{
		}

		public void EnableLtc(int inputNumber)
		{
		}

		/// <summary>
		/// Wakes the sender thread. Several calls made before the thread waits again collapse into
		/// a single pass, because the AutoResetEvent only holds one signal.
		/// </summary>
		internal void NotifyVuThreadOfChange()
		{
			this._VuResetEvent.Set();
		}

		private void WriteThumbnail(int index, string thumbPath)
		{
			int width = 320;
			int height = 180;
			int emSize = 96;
			// A fixed 320x180 image with the 1-based preset number centred on it. The directory is
			// created if needed.
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(56, 92, 127)))
					{
						graphics.FillRectangle(solidBrush, 0, 0, width, height);
					}
					StringFormat format = new StringFormat
					{
						LineAlignment = StringAlignment.Center,
						Alignment = StringAlignment.Center
					};
					// The number is drawn with a 96-point Verdana font, centred in the full image
					// rectangle.
					graphics.DrawString(index.ToString(), new System.Drawing.Font(new FontFamily("Verdana"), (float)emSize), new SolidBrush(Color.FromArgb(29, 31, 31)), new RectangleF(0f, 0f, (float)width, (float)height), format);
				}
				string directoryName = Path.GetDirectoryName(thumbPath);
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				bitmap.Save(thumbPath);
			}
		}

		/// <summary>
		/// Latency is only sent while a TeeManager is set. Setting TeeManager pushes all the
		/// current delays.
		/// </summary>
		private void SendAudioLatency(int input, double latencyMillisecs)
		{
			if (this.TeeManager != null)
			{
				// Each call sends the tee XML at once, so SendAudioLatencyForAll sends one message
				// per input that has a delay.
				this.TeeManager.SetAudioFormat(new TeeSource(TeeSourceType.INPUT_AUDIO_INDEX, input), latencyMillisecs);
				this.TeeManager.SendXml(true);
			}
		}

		private void SendAudioLatencyForAll()
		{
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				// Only inputs with a positive delay are sent. Zero delays are not pushed.
				if (inputStream.AudioDelay > 0.0)
				{
					this.SendAudioLatency(inputStream.Index, inputStream.AudioDelay);
				}
			}
		}

		/// <summary>
		/// Only the flag is set here. The sender loop sees it after its current pass returns.
		/// </summary>
		private void OnTCHDExit(object sender, EventArgs e)
		{
			this.m_Exiting = true;
		}

		/// <summary>
		/// Clears both caches for all channels of one input, so the next read recomputes that
		/// input's level with and without mute.
		/// </summary>
		private void InvalidateCacheForInput(int input)
		{
			for (int i = 0; i < AudioMixer4._NumChannels; i++)
			{
				this._CachedInputChannelLevels[input, i] = null;
				this._CachedInputChannelLevelsIgnoreMute[input, i] = null;
			}
		}

		/// <summary>
		/// Loops over the default preset's input count, which is the size the caches were created
		/// with.
		/// </summary>
		private void InvalidateCache()
		{
			for (int i = 0; i < this._AudioMixerConfiguration.DefaultPreset.Inputs.Count; i++)
			{
				for (int j = 0; j < AudioMixer4._NumChannels; j++)
				{
					this._CachedInputChannelLevels[i, j] = null;
					this._CachedInputChannelLevelsIgnoreMute[i, j] = null;
				}
			}
		}

		/// <summary>
		/// Returns a linear ratio, not dB, computed as fader ratio times channel gain ratio times
		/// any talk ducking, and caches it per input and channel. For example, a fader of -10 dB
		/// and a channel gain of +3 dB while another mic talks give DBToRatio(-10) times
		/// DBToRatio(3) times DBToRatio(-20).
		/// </summary>
		private double GetInputChannelLevel(int inputIndex, int channel, bool checkMuteButton = true)
		{
			// A talk change on any input makes every cached level stale, because talk ducking
			// affects all the other inputs.
			if (this._AudioMixerConfiguration.ActivePreset.Inputs.Any((InputStream inp) => inp.ProcessTalkUpdate))
			{
				this.InvalidateCache();
				foreach (InputStream inputStream in from inp in this._AudioMixerConfiguration.ActivePreset.Inputs
					where inp.ProcessTalkUpdate
					select inp)
				{
					inputStream.ProcessTalkUpdate = false;
				}
			}
			// Two caches are kept: one honouring the mute button and one ignoring it. Both are
			// indexed by [input, channel] and were sized at construction.
			double?[,] cache = checkMuteButton ? this._CachedInputChannelLevels : this._CachedInputChannelLevelsIgnoreMute;
			double? cachedLevel = cache[inputIndex, channel];
			if (cachedLevel == null)
			{
				if (inputIndex >= this._AudioMixerConfiguration.ActivePreset.Inputs.Count)
				{
					// An out-of-range input returns -59.8 and nothing is cached for it.
					return -59.8;
				}
				InputStream inputStream = this._AudioMixerConfiguration.ActivePreset.Inputs[inputIndex];
				double faderLevelDb = inputStream.FaderLevelDb;
				double level = 0.0;
				bool solo = inputStream.Solo;
				bool isSilent = faderLevelDb < -59.8;
				if (checkMuteButton)
				{
					isSilent = (inputStream.Mute || faderLevelDb < -59.8);
				}
				// Solo overrides mute and a fader below -59.8, so a soloed input is still heard.
				if (!isSilent || solo)
				{
					double faderRatio = AudioUtilities.DBToRatio(faderLevelDb);
					double gainRatio = AudioUtilities.DBToRatio((double)inputStream.Gain[channel]);
					double duckingRatio = 1.0;
					if (!inputStream.Talk)
					{
						// Talk ducking: while any mic input has Talk on, every input that is not
						// talking is reduced by 20 dB.
						for (int i = 0; i < this.NumInputs; i++)
						{
							InputStream otherInput = this._AudioMixerConfiguration.ActivePreset.Inputs[i];
							if (otherInput.IsMic && otherInput.Talk)
							{
								duckingRatio = AudioUtilities.DBToRatio(-20.0);
								break;
							}
						}
					}
					// Final ratio is fader x per-channel gain x ducking. Muted or silent inputs
					// give 0.
					level = faderRatio * gainRatio * duckingRatio;
				}
				cache[inputIndex, channel] = new double?(level);
				cachedLevel = new double?(level);
			}
			return cachedLevel.Value;
		}

		/// <summary>
		/// Returns the reciprocal. A speed of 0 gives positive infinity, because double division
		/// does not throw.
		/// </summary>
		private double ConvertSpeedToSeconds(double speed)
		{
			return 1.0 / speed;
		}

		/// <summary>
		/// Sends nothing when no input has slaves. Each group lists the master input first and then
		/// its slaves; for example, input 2 with slave 3 gives a group containing input 2 and then
		/// input 3.
		/// </summary>
		private void SendVuMergeXml()
		{
			IEnumerable<InputStream> mergedInputs = from inp in this._AudioMixerConfiguration.ActivePreset.Inputs
				where inp.SlaveIndicies.Count<int>() > 0
				select inp;
			if (mergedInputs.Count<InputStream>() > 0)
			{
				XElement mergeElement = new XElement("vu_meter_merge");
				foreach (InputStream inputStream in mergedInputs)
				{
					XElement groupElement = new XElement("group", new object[]
					{
						new XElement("input", new XAttribute("no", inputStream.Index)),
						from slaveIndex in inputStream.SlaveIndicies
						select new XElement("input", new XAttribute("no", slaveIndex))
					});
					mergeElement.Add(groupElement);
				}
				this.SendXMLCommand(mergeElement.ToString());
			}
		}

		/// <summary>
		/// Mappings and switcher VU levels always go. Thresholds, advanced settings and latency go
		/// only when asked for.
		/// </summary>
		private void SendAllLevels(bool sendAdvancedSettings = true)
		{
			// Mappings are always sent before the switcher VU levels.
			this.SendXMLCommand(this.GetAllMappingsXML().ToString());
			this.SendXMLSwitcherVuCommand(this.GetAllVuLevelsXML());
			if (sendAdvancedSettings)
			{
				this.SendXMLCommand(this.GetAllThresholds());
				this.SendAdvAudioSettings();
				this.SendAudioLatencyForAll();
			}
		}

		/// <summary>
		/// For example, a macro threshold of -30 dB with the fader at -10 dB sends DBToRatio(-20).
		/// If the same input is muted, the fader counts as -59.8 and the value sent is
		/// DBToRatio(29.8).
		/// </summary>
		private string GetAllThresholds()
		{
			XElement automationElement = new XElement("audiomixer_automation");
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				double macroThreshold = inputStream.MacroData.MacroThreshold;
				int delayMs = inputStream.MacroData.DelayMs;
				double faderLevelDb = inputStream.FaderLevelDb;
				// A muted or fully-down input counts as -59.8 dB, so the macro threshold is
				// relative to the effective fader. The engine receives 10^... via
				// DBToRatio(threshold - fader).
				if (inputStream.Mute || faderLevelDb < -59.8)
				{
					faderLevelDb = -59.8;
				}
				automationElement.Add(new XElement("automation", new object[]
				{
					new XAttribute("no", inputStream.Index),
					new XAttribute("threshold", AudioUtilities.DBToRatio(macroThreshold - faderLevelDb)),
					new XAttribute("delay_ms", delayMs)
				}));
			}
			return automationElement.ToString();
		}

		/// <summary>
		/// Sends one input element per active input, with chN and chN_mute attributes for each
		/// channel up to NumChannels. The mute value does not depend on the channel, so it repeats
		/// for every channel of an input.
		/// </summary>
		private string GetAllVuLevelsXML()
		{
			XElement levelsElement = new XElement("levels");
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				XElement inputElement = new XElement("input", new XAttribute("num", inputStream.Index));
				for (int i = 0; i < AudioMixer4._NumChannels; i++)
				{
					// Switcher levels ignore the mute button. The mute state is sent separately
					// per channel.
					inputElement.Add(new XAttribute(string.Format("ch{0}", i.ToString()), this.GetInputChannelLevel(inputStream.Index, i, false)));
					inputElement.Add(new XAttribute(string.Format("ch{0}_mute", i.ToString()), inputStream.GetIsSilent(false, true)));
				}
				levelsElement.Add(inputElement);
			}
			return levelsElement.ToString();
		}

		/// <summary>
		/// Walks every active input against every physical output. A physical output fed directly
		/// by an input carries only that input, channel to channel, at its level ignoring mute and
		/// with no output fader. One fed by a logical output applies the solo, mix-minus, routing,
		/// pan and fade rules. One fed by neither produces no lines.
		/// </summary>
		private StringBuilder GetAllMappingsXML()
		{
			List<int> talkbackSources = new List<int>();
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				// Collects the talk-show-direct sources that are currently in talkback, for the
				// mix-minus test further down.
				if (inputStream.SkypeTalkback && inputStream.TalkShowDirectSource >= 0)
				{
					talkbackSources.Add(inputStream.TalkShowDirectSource);
				}
			}
			StringBuilder stringBuilder = new StringBuilder("<audiomixer_mappings>");
			// The placeholders are input number, input channel, output number, output channel,
			// volume and speed.
			string format = "\n  <mapping inputno=\"{0}\" inputchan=\"{1}\" outputno=\"{2}\" outputchan=\"{3}\" vol=\"{4}\" speed=\"{5}\" />";
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				foreach (PhysicalOutput physicalOutput in this._PhysicalOutputs)
				{
					InputStream inputSource = this.GetInputSource(physicalOutput);
					OutputStream outputSource = this.GetOutputSource(physicalOutput);
					OutputStream secondaryOutputSlider = this.GetSecondaryOutputSlider(physicalOutput);
					if (inputSource != null)
					{
						if (inputStream == inputSource)
						{
							for (int i = 0; i < AudioMixer4._NumChannels; i++)
							{
								// The direct-input path reads the level that ignores mute, so the
								// mute button does not cut an input that feeds a physical output
								// directly.
								double inputChannelLevel = this.GetInputChannelLevel(inputStream.Index, i, false);
								// Zero levels produce no mapping line. An absent mapping means
								// silence for that crosspoint.
								if (inputChannelLevel > 0.0)
								{
									// The speed attribute is 2 x level while an input is being
									// unmuted for follow, giving a fade. Otherwise it is 1000, the
									// same value as AudioCutSpeed, giving a cut.
									stringBuilder.AppendFormat(format, new object[]
									{
										inputStream.Index.ToString(),
										i.ToString(),
										physicalOutput.Index.ToString(),
										i.ToString(),
										FixedConvert.ToString(inputChannelLevel),
										FixedConvert.ToString(inputSource.UnmutingForFollow ? (AudioMixer4.AutoFadeOnSpeed * inputChannelLevel) : AudioMixer4.AudioCutSpeed)
									});
									// Slave inputs get an identical mapping so that merged inputs
									// move together.
									using (IEnumerator<int> enumerator = inputStream.SlaveIndicies.GetEnumerator())
									{
										while (enumerator.MoveNext())
										{
											int slaveIndex = enumerator.Current;
											stringBuilder.AppendFormat(format, new object[]
											{
												slaveIndex,
												i.ToString(),
												physicalOutput.Index.ToString(),
												i.ToString(),
												FixedConvert.ToString(inputChannelLevel),
												FixedConvert.ToString(inputSource.UnmutingForFollow ? (AudioMixer4.AutoFadeOnSpeed * inputChannelLevel) : AudioMixer4.AudioCutSpeed)
											});
										}
										continue;
									}
								}
							}
						}
					}
					else if (outputSource != null)
					{
						OutputStream outputStream = outputSource;
						bool usesSolo = physicalOutput.UsesSolo;
						bool inputSoloPath = false;
						bool outputSoloPath = false;
						if (usesSolo)
						{
							// These queries are lazy and are evaluated again every time they are
							// used.
							IEnumerable<InputStream> talkbackSoloInputs = from inp in this._AudioMixerConfiguration.ActivePreset.Inputs
								where inp.SkypeTalkback && inp.TalkShowDirectSource >= 0
								select inp;
							IEnumerable<OutputStream> soloedOutputs = from outp in this._AudioMixerConfiguration.ActivePreset.Outputs
								where outp.Solo
								select outp;
							IEnumerable<InputStream> soloedInputs = from inp in this._AudioMixerConfiguration.ActivePreset.Inputs
								where inp.Solo
								select inp;
							// Solo precedence on outputs that use solo: talkback inputs with a
							// talk-show-direct source win first. Soloed outputs come next, and
							// then soloed inputs. Inputs outside the winning set are dropped from
							// this output.
							if (talkbackSoloInputs.Count<InputStream>() > 0)
							{
								if (!talkbackSoloInputs.Contains(inputStream))
								{
									continue;
								}
								inputSoloPath = true;
							}
							else if (soloedOutputs.Count<OutputStream>() > 0)
							{
								// Only the first soloed output is monitored, and it replaces the
								// configured logical source for this physical output.
								outputStream = soloedOutputs.First<OutputStream>();
								outputSoloPath = true;
							}
							else if (soloedInputs.Count<InputStream>() > 0)
							{
								if (!soloedInputs.Contains(inputStream))
								{
									continue;
								}
								inputSoloPath = true;
							}
						}
						bool soloPath = inputSoloPath || outputSoloPath;
						bool mixMinusExcluded = false;
						// Mix-minus: a physical output tied to a talk-show-direct source must not
						// hear that source back. When that source is currently in talkback, only
						// talkback sources pass. Otherwise the matching source and talkback
						// sources are excluded.
						if (physicalOutput.MinusTalkShowDirect >= 0)
						{
							if (talkbackSources.Exists((int p) => p == physicalOutput.MinusTalkShowDirect))
							{
								mixMinusExcluded = !inputStream.IsTalkbackSource;
							}
							else
							{
								mixMinusExcluded = (physicalOutput.MinusTalkShowDirect == inputStream.TalkShowDirectSource || inputStream.IsTalkbackSource);
							}
						}
						else
						{
							// With no mix-minus configured, talkback sources reach the output only
							// through solo.
							mixMinusExcluded = (inputStream.IsTalkbackSource && !inputSoloPath);
						}
						// A line is only considered when the monitored output is not silent, the
						// input is not silent, mix-minus does not exclude it, and any secondary
						// slider is not silent.
						if (!(outputStream.GetIsSilent(usesSolo, !soloPath) || inputStream.GetIsSilent(usesSolo, true) || mixMinusExcluded) && (secondaryOutputSlider == null || !secondaryOutputSlider.GetIsSilent(usesSolo, !soloPath)))
						{
							// The position in RoutingMatrixLogicalOutputs selects the input's
							// mask: master is 0 and aux1 to aux3 are 1 to 3. Any other id gives
							// -1, which keeps the default mask.
							int routingIndex = AudioMixer4.RoutingMatrixLogicalOutputs.IndexOf(outputStream.Id);
							ulong routingMask = AudioMixer4.DefaultRoutingMatrix;
							// Per-input routing masks apply only to outputs in
							// RoutingMatrixLogicalOutputs and never on solo paths. Everything else
							// uses DefaultRoutingMatrix.
							if (routingIndex >= 0 && routingIndex < inputStream.RoutingMasks.Count && !inputSoloPath)
							{
								routingMask = inputStream.RoutingMasks[routingIndex];
							}
							// Each of the 64 mask bits is one crosspoint: bit k routes input
							// channel k % 8 to output channel k / 8. Crosspoints beyond
							// NumChannels are skipped.
							for (int k = 0; k < 64; k++)
							{
								int outputChannel = k / 8;
								int inputChannel = k % 8;
								// C# precedence makes this (routingMask >> (k - 8)) & 1. When the left
								// pan leaves hard left, input ch0 also feeds output ch1, provided
								// ch0 is routed to output ch0 (bit k - 8 with k = 8 is bit 0).
								bool pan0Crossfeed = inputStream.Pan0 > -100f && inputChannel == 0 && outputChannel == 1 && (routingMask >> k - 8 & 1UL) == 1UL;
								// This is the mirror of the line above. When the right pan leaves
								// hard right, input ch1 also feeds output ch0, provided ch1 is
								// routed to output ch1 (bit 9).
								bool pan1Crossfeed = inputStream.Pan1 < 100f && inputChannel == 1 && outputChannel == 0 && (routingMask >> k + 8 & 1UL) == 1UL;
								if (((routingMask >> k & 1UL) == 1UL || pan0Crossfeed || pan1Crossfeed) && outputChannel < AudioMixer4._NumChannels && inputChannel < AudioMixer4._NumChannels)
								{
									// On a solo-driven path the output and secondary faders are
									// bypassed (treated as 0 dB), except when the output is
									// "phones".
									bool bypassOutputFader = outputStream == null || (inputSoloPath && outputStream.Id != "phones");
									bool bypassSecondaryFader = secondaryOutputSlider == null || (inputSoloPath && secondaryOutputSlider.Id != "phones");
									// The input level here honours mute. It is multiplied by the
									// output and secondary fader ratios, and a bypassed or missing
									// fader is taken as 0 dB.
									double level = this.GetInputChannelLevel(inputStream.Index, inputChannel, true) * AudioUtilities.DBToRatio((double)(bypassOutputFader ? 0f : outputStream.FaderLevelDb)) * AudioUtilities.DBToRatio((double)(bypassSecondaryFader ? 0f : secondaryOutputSlider.FaderLevelDb));
									// The crossfeed paths use the pan value of the source channel
									// with the opposite side flag. The straight ch0 to ch0 and ch1
									// to ch1 paths use Pan0 as the left side and Pan1 as the right
									// side, and channels 2 and up get no pan factor. At the
									// defaults (Pan0 -100, Pan1 100), both straight paths get a
									// factor of 1.0.
									if (pan0Crossfeed)
									{
										level *= this.GetBalanceLevelModFromSliderValue(inputStream.Pan0, false);
									}
									else if (pan1Crossfeed)
									{
										level *= this.GetBalanceLevelModFromSliderValue(inputStream.Pan1, true);
									}
									else if (inputChannel == 0 && outputChannel == 0)
									{
										level *= this.GetBalanceLevelModFromSliderValue(inputStream.Pan0, true);
									}
									else if (inputChannel == 1 && outputChannel == 1)
									{
										level *= this.GetBalanceLevelModFromSliderValue(inputStream.Pan1, false);
									}
									// Fade-to-black scales every non-solo path by 1 - m_FtbValue.
									// For example, an FTB value of 0.25 leaves 75 % of the level,
									// and 1.0 silences the path. Solo and talkback-monitoring
									// paths are exempt.
									if (!soloPath)
									{
										level *= 1.0 - this.m_FtbValue;
									}
									// Lines with a level of zero are dropped, so an output that is
									// fully faded or silenced produces no line at all.
									if (level > 0.0)
									{
										stringBuilder.AppendFormat(format, new object[]
										{
											inputStream.Index.ToString(),
											inputChannel.ToString(),
											physicalOutput.Index.ToString(),
											outputChannel,
											FixedConvert.ToString(level),
											FixedConvert.ToString(inputStream.UnmutingForFollow ? (AudioMixer4.AutoFadeOnSpeed * level) : AudioMixer4.AudioCutSpeed)
										});
										using (IEnumerator<int> enumerator = inputStream.SlaveIndicies.GetEnumerator())
										{
											while (enumerator.MoveNext())
											{
												int slaveIndex = enumerator.Current;
												stringBuilder.AppendFormat(format, new object[]
												{
													slaveIndex.ToString(),
													inputChannel.ToString(),
													physicalOutput.Index.ToString(),
													outputChannel,
													FixedConvert.ToString(level),
													FixedConvert.ToString(inputStream.UnmutingForFollow ? (AudioMixer4.AutoFadeOnSpeed * level) : AudioMixer4.AudioCutSpeed)
												});
											}
											continue;
										}
									}
								}
							}
						}
					}
				}
			}
			// UnmutingForFollow holds for one mapping pass only, so the fade speed is sent once
			// and the following passes use cut speed.
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				inputStream.UnmutingForFollow = false;
			}
			stringBuilder.Append("\n</audiomixer_mappings>");
			return stringBuilder;
		}

		private double GetBalanceLevelModFromSliderValue(double val, bool left)
		{
			// Pan curve for a slider value in -100..100. The side being panned towards stays at
			// 1.0, a hard pan (|val| > 99.9) cuts the other side to 0, and anything between is
			// attenuated by |1 - cos(val/100 * pi/2)| * -80 dB. For example, val = 50 gives
			// cos(pi/4) = 0.707 and about -23.4 dB on the opposite side.
			double cosine = Math.Cos(val / 100.0 * 1.5707963267948966);
			// Example: Pan0 = -100 on the left side returns 1.0 here, while Pan0 = -100 on the
			// right side skips this test and returns 0 at the next one. A value of 0 gives cos 0 =
			// 1 and so 0 dB on both sides.
			if ((val > 0.0 && !left) || (val < 0.0 & left))
			{
				return 1.0;
			}
			if (Math.Abs(val) > 99.9)
			{
				return 0.0;
			}
			return AudioUtilities.DBToRatio(Math.Abs(1.0 - cosine) * -80.0);
		}

		/// <summary>
		/// The type checks are exact, so float, long or string values give 0 without any message.
		/// The notification is only raised when the args or the value are null.
		/// </summary>
		private double GetDoubleFromArgs(ShortcutEventArgs e)
		{
			double result = 0.0;
			if (e != null && e.Value != null)
			{
				// Only double and int are accepted. Other types silently give 0.
				if (e.Value.GetType() == typeof(double))
				{
					result = (double)e.Value;
				}
				if (e.Value.GetType() == typeof(int))
				{
					result = (double)((int)e.Value);
				}
			}
			else
			{
				NotificationSystem.Instance?.AddMessage(e?.ShortcutName + " parameter is wrong type.");
			}
			return result;
		}

		/// <summary>
		/// Returns null only for missing args or a missing value. A bool is used as it is, a string
		/// is parsed, and any other type gives false.
		/// </summary>
		private bool? GetBoolFromArgs(ShortcutEventArgs e)
		{
			bool result = false;
			if (e != null && e.Value != null)
			{
				if (e.Value is bool)
				{
					result = (bool)e.Value;
				}
				if (e.Value is string)
				{
					// An unparsable string gives false, not null.
					bool.TryParse(e.Value as string, out result);
				}
				return new bool?(result);
			}
			return null;
		}

		private void OnAudiomixerSoloFlags(object sender, ShortcutEventArgs e)
		{
			// The value is a '|'-separated list of ids. Soloing outputs takes precedence, and
			// inputs are only applied when no output is named.
			string[] soloIds = ((string)e.Value).Split(new char[]
			{
				'|'
			});
			bool namesInput = false;
			bool namesOutput = false;
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				// Ids are compared exactly against the split parts. For example, "mic1|aux2" where
				// aux2 is an output solos aux2 alone among outputs and leaves every input's solo
				// untouched.
				if (soloIds.Contains(inputStream.Id))
				{
					namesInput = true;
				}
			}
			foreach (OutputStream outputStream in this._AudioMixerConfiguration.ActivePreset.Outputs)
			{
				if (soloIds.Contains(outputStream.Id))
				{
					namesOutput = true;
				}
			}
			if (namesOutput)
			{
				foreach (OutputStream outputStream in this._AudioMixerConfiguration.ActivePreset.Outputs)
				{
					outputStream.Solo = soloIds.Contains(outputStream.Id);
				}
			}
			else if (namesInput)
			{
				// No output was named in this branch, so every output's solo is switched off and
				// that state is spoofed for each output.
				foreach (OutputStream outputStream in this._AudioMixerConfiguration.ActivePreset.Outputs)
				{
					outputStream.Solo = soloIds.Contains(outputStream.Id);
					this.SetStateAndSpoof(outputStream.Id.ToLower() + "_solo", outputStream.Solo);
				}
				for (int i = 0; i < this._AudioMixerConfiguration.ActivePreset.Inputs.Count<InputStream>(); i++)
				{
					InputStream inputStream = this._AudioMixerConfiguration.ActivePreset.Inputs[i];
					// The state is spoofed only for inputs whose solo actually changed, to avoid
					// echoing shortcuts.
					if (inputStream.Solo != soloIds.Contains(inputStream.Id))
					{
						inputStream.Solo = soloIds.Contains(inputStream.Id);
						this.SetStateAndSpoof(inputStream.Id.ToLower() + "_solo", inputStream.Solo);
					}
				}
				this.SendSoloFlaggedState();
			}
			// Unknown ids or an empty value change nothing and send no levels.
			if (namesInput | namesOutput)
			{
				this.SendAllLevels(false);
			}
		}

		/// <summary>
		/// Joins the ids of soloed inputs, then of soloed outputs, with '|', which is the same
		/// format OnAudiomixerSoloFlags splits. For example, two soloed inputs mic1 and mic2 give
		/// "mic1|mic2". The state is set without being sent to the macro.
		/// </summary>
		private void SendSoloFlaggedState()
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (InputStream inputStream in this._AudioMixerConfiguration.ActivePreset.Inputs)
			{
				if (inputStream.Solo)
				{
					stringBuilder.Append((stringBuilder.Length == 0) ? inputStream.Id : ("|" + inputStream.Id));
				}
			}
			foreach (OutputStream outputStream in this._AudioMixerConfiguration.ActivePreset.Outputs)
			{
				if (outputStream.Solo)
				{
					stringBuilder.Append((stringBuilder.Length == 0) ? outputStream.Id : ("|" + outputStream.Id));
				}
			}
			this.m_Shortcuts.SetState("audiomixer_solo", stringBuilder.ToString());
		}

		/// <summary>
		/// Each call attaches both handlers again on the shared Shortcuts instance.
		/// </summary>
		public void AttachHandlersToShortcuts()
		{
			Shortcuts shortcuts = Shortcuts.GetShortcuts();
			shortcuts.AttachToShortcut("audiomixer_solo", new EventHandler<ShortcutEventArgs>(this.OnAudiomixerSoloFlags));
			shortcuts.AttachToStateChange("main_ftb_value", new EventHandler<FeedbackEventArgs>(this.OnFtbValueChanged));
		}

		/// <summary>
		/// Returns true only when the state changed and was also forwarded to the macro.
		/// </summary>
		public bool SetStateAndSpoof(string shortcut, object state_value)
		{
			// The macro is notified only when the state really changed and no load is in progress.
			if (this.m_Shortcuts.SetState(shortcut, state_value) && !this.m_RadioSilence)
			{
				this.m_Shortcuts.SendShortcutToMacro(shortcut, state_value);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Closes both configuration popups before asking listeners to show the hardware
		/// configuration.
		/// </summary>
		public void OpenHardwareConfig()
		{
			this.IsConfigOpen = false;
			this.IsOutputConfigOpen = false;
			if (this.RequestHardwareConfigPopup != null)
			{
				this.RequestHardwareConfigPopup(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns false when no "audiomixer" server is configured or when the send fails. The Xml
		/// wrapper is disposed after the send.
		/// </summary>
		private bool SendXMLCommand(string cmd)
		{
			bool result;
			using (Xml xml = new Xml(cmd))
			{
				result = false;
				if (this._CommandServers.ContainsKey("audiomixer"))
				{
					result = xml.Send(this._CommandServers["audiomixer"]);
				}
			}
			return result;
		}

		/// <summary>
		/// Sends only when a "hardware" server is configured. The send result is not reported to
		/// the caller.
		/// </summary>
		private void SendXMLHardwareCommand(string cmd)
		{
			using (Xml xml = new Xml(cmd))
			{
				if (this._CommandServers.ContainsKey("hardware"))
				{
					xml.Send(this._CommandServers["hardware"]);
				}
			}
		}

		/// <summary>
		/// Returns false when no "switcher_vu" server is configured or when the send fails.
		/// </summary>
		private bool SendXMLSwitcherVuCommand(string cmd)
		{
			bool result;
			using (Xml xml = new Xml(cmd))
			{
				xml.GetDataString();
				result = false;
				if (this._CommandServers.ContainsKey("switcher_vu"))
				{
					result = xml.Send(this._CommandServers["switcher_vu"]);
				}
			}
			return result;
		}

		private void OnFtbValueChanged(object sender, FeedbackEventArgs e)
		{
			// Only boxed doubles are accepted, so an int or a string value is ignored.
			if (!(e.Value is double))
			{
				return;
			}
			// Throttles FTB updates. Changes of less than 0.05 are ignored, but the end values 0
			// and 1 always apply, so a fade always lands fully open or fully black.
			if ((double)e.Value != 0.0 && (double)e.Value != 1.0 && Math.Abs(this.m_FtbValue - (double)e.Value) < 0.05)
			{
				return;
			}
			this.m_FtbValue = (double)e.Value;
			this.SendAllLevels(false);
		}

		/// <summary>
		/// Returns a new one-element array on each call.
		/// </summary>
		public string[] AcceptableTags
		{
			get
			{
				return new string[]
				{
					"audiomixer"
				};
			}
		}

		public bool IsPresetXml
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// One pass of the sender thread. It syncs the raw meters, computes input and output levels
		/// in dB, updates the stream meters and VuLookup, refreshes the processed state on its own
		/// interval, queues a VU XML message on another interval and then sends at most one queued
		/// message. All stream reads happen on this background thread.
		/// </summary>
		private void ProcessMessage()
		{
			// Each pass waits for NotifyVuThreadOfChange. Without a signal the thread blocks here,
			// and the 20 ms sleep caps the pass rate.
			Thread.Sleep(20);
			this._VuResetEvent.WaitOne();
			if (this.m_Loaded && this.m_VuMeters.SyncNeeded())
			{
				this.m_VuMeters.Sync();
				// Sized from the current input count on every pass, so input levels follow the
				// live list.
				double[,] inputLevels = new double[this.NumInputs, AudioMixer4._NumChannels];
				for (int inpIdx = 0; inpIdx < this.NumInputs; inpIdx++)
				{
					for (int i = 0; i < AudioMixer4._NumChannels; i++)
					{
						if (this.m_VuMeters.GetData().InputCount > inpIdx && this.m_VuMeters.GetData().InputList[inpIdx].LevelCount > i)
						{
							// The raw meter ratio is scaled by the input's own level ignoring
							// mute, so the meter shows post-fader level.
							inputLevels[inpIdx, i] = AudioUtilities.RatioToDB((double)this.m_VuMeters.GetData().InputList[inpIdx].GetLevel(i) * this.GetInputChannelLevel(inpIdx, i, false));
						}
						else
						{
							inputLevels[inpIdx, i] = -59.8;
						}
					}
					// Vu1Level and Vu2Level always take channels 0 and 1, whatever NumChannels is.
					this._AudioMixerConfiguration.ActivePreset.Inputs[inpIdx].Vu1Level = inputLevels[inpIdx, 0];
					this._AudioMixerConfiguration.ActivePreset.Inputs[inpIdx].Vu2Level = inputLevels[inpIdx, 1];
					this.VuLookup[this._AudioMixerConfiguration.ActivePreset.Inputs[inpIdx].Id] = new ValueTuple<double, double>(inputLevels[inpIdx, 0], inputLevels[inpIdx, 1]);
					// Physical outputs fed directly by this input get the same meter values under
					// their own ids.
					foreach (PhysicalOutput physicalOutput in from phyOut in this._PhysicalOutputs
						where phyOut.LogicalSource.Equals(this._AudioMixerConfiguration.ActivePreset.Inputs[inpIdx].Id, StringComparison.OrdinalIgnoreCase)
						select phyOut)
					{
						this.VuLookup[physicalOutput.Id] = new ValueTuple<double, double>(inputLevels[inpIdx, 0], inputLevels[inpIdx, 1]);
					}
					for (int j = 0; j < AudioMixer4._NumChannels; j++)
					{
						this._AudioMixerConfiguration.ActivePreset.Inputs[inpIdx].GainVus[j] = inputLevels[inpIdx, j];
					}
				}
				double[,] outputLevels = new double[this.NumOutputs, AudioMixer4._NumChannels];
				for (int k = 0; k < this.NumOutputs; k++)
				{
					OutputStream output = this._AudioMixerConfiguration.ActivePreset.Outputs[k];
					// Both queries are lazy and are evaluated again where they are used below.
					IEnumerable<PhysicalOutput> carryingOutputs = from phyOut in this._PhysicalOutputs
						where this.GetOutputSource(phyOut) == output
						select phyOut;
					IEnumerable<PhysicalOutput> secondaryOutputs = from phyOut in this._PhysicalOutputs
						where this.GetSecondaryOutputSlider(phyOut) == output
						select phyOut;
					// An output's meter is read from the first physical output that carries it, or
					// else from one that uses it as a secondary slider. With neither, it reads
					// -59.8.
					PhysicalOutput meterOutput = carryingOutputs.FirstOrDefault<PhysicalOutput>();
					if (meterOutput == null)
					{
						meterOutput = secondaryOutputs.FirstOrDefault<PhysicalOutput>();
					}
					for (int l = 0; l < AudioMixer4._NumChannels; l++)
					{
						if (meterOutput != null && this.m_VuMeters.GetData().OutputCount > meterOutput.Index && this.m_VuMeters.GetData().OutputList[meterOutput.Index].LevelCount > l)
						{
							// Output meters use the raw ratio from the engine with no fader
							// scaling, because the engine output already includes the faders.
							outputLevels[k, l] = AudioUtilities.RatioToDB((double)this.m_VuMeters.GetData().OutputList[meterOutput.Index].GetLevel(l));
						}
						else
						{
							outputLevels[k, l] = -59.8;
						}
					}
					this._AudioMixerConfiguration.ActivePreset.Outputs[k].Vu1Level = outputLevels[k, 0];
					this._AudioMixerConfiguration.ActivePreset.Outputs[k].Vu2Level = outputLevels[k, 1];
					if (FrameWork.Versions.CLR.Access.ProductType() == ProductType.H55_US && string.Equals(this._AudioMixerConfiguration.ActivePreset.Outputs[k].Id, "master", StringComparison.OrdinalIgnoreCase))
					{
						// Maps the louder master channel from about -60 dB onto 0..6 lamps, using
						// floor((dB + 60) / 80 * 6) clamped at 0. For example, -20 dB gives
						// floor(40 / 80 * 6) = 3.
						int topLamp = (int)Math.Max(Math.Floor((Math.Max(outputLevels[k, 0], outputLevels[k, 1]) - -60.0) / 80.0 * 6.0), 0.0);
						// The 100 ms gate uses m_LastVuFc3Update, the time of the last XML send,
						// and a top lamp of 0 always goes through. Even then lamp 0 is lit,
						// because the loop gives 2^0 = 1.
						if (topLamp == 0 || this.m_LastVuFc3Update.AddMilliseconds(100.0) < DateTime.Now)
						{
							int lampFlags = 0;
							// Lights lamps 0..topLamp as a bitmask. For example, topLamp = 3 gives 1 + 2 +
							// 4 + 8 = 15.
							for (int m = topLamp; m >= 0; m--)
							{
								lampFlags += (int)Math.Pow(2.0, (double)m);
							}
							Shortcuts.GetShortcuts().SetState("hlc_vu_light_flags", lampFlags);
						}
					}
					// Physical outputs that have a secondary slider keep their own lookup entry
					// and are not overwritten with this output's level.
					foreach (PhysicalOutput physicalOutput in from phyOut in carryingOutputs
						where this.GetSecondaryOutputSlider(phyOut) == null
						select phyOut)
					{
						this.VuLookup[physicalOutput.Id] = new ValueTuple<double, double>(outputLevels[k, 0], outputLevels[k, 1]);
					}
					this.VuLookup[output.Id] = new ValueTuple<double, double>(outputLevels[k, 0], outputLevels[k, 1]);
				}
				// Physical inputs use raw unscaled levels. A mono entry copies channel 0 into
				// channel 1.
				foreach (string inputId in this.PhysicalInputVuIndices.Keys)
				{
					int vuIndex = this.PhysicalInputVuIndices[inputId];
					if (vuIndex >= 0 && this.m_VuMeters.GetData().InputCount > vuIndex && this.m_VuMeters.GetData().InputList[vuIndex].LevelCount >= 1)
					{
						double channel0Db = AudioUtilities.RatioToDB((double)this.m_VuMeters.GetData().InputList[vuIndex].GetLevel(0));
						double channel1Db = channel0Db;
						if (this.m_VuMeters.GetData().InputList[vuIndex].LevelCount >= 2)
						{
							channel1Db = AudioUtilities.RatioToDB((double)this.m_VuMeters.GetData().InputList[vuIndex].GetLevel(1));
						}
						this.VuLookup[inputId] = new ValueTuple<double, double>(channel0Db, channel1Db);
					}
				}
				// Processed meter state is refreshed at most every 83 ms. The do/while retries
				// until the shared state accepts the write.
				if (this.m_LastVuFc4Update.AddMilliseconds(83.0) < DateTime.Now)
				{
					do
					{
						vu_meters.Builder builder = this.m_VuMetersProcessed.GetData();
						for (int n = 0; n < inputLevels.GetLength(0); n++)
						{
							vu_meters.Types.vu_level.Builder inputLevelBuilder = new vu_meters.Types.vu_level.Builder();
							// IsMuted comes from the input's IsSilent, and the levels are turned
							// back from dB into ratios.
							inputLevelBuilder.IsMuted = this._AudioMixerConfiguration.ActivePreset.Inputs[n].IsSilent;
							for (int channel = 0; channel < AudioMixer4._NumChannels; channel++)
							{
								inputLevelBuilder.AddLevel((float)AudioUtilities.DBToRatio(inputLevels[n, channel]));
							}
							// Builder lists grow as needed and are never shrunk here.
							if (builder.InputCount <= n)
							{
								builder.AddInput(inputLevelBuilder);
							}
							else
							{
								builder.SetInput(n, inputLevelBuilder);
							}
						}
						for (int outIdx = 0; outIdx < outputLevels.GetLength(0); outIdx++)
						{
							vu_meters.Types.vu_level.Builder outputLevelBuilder = new vu_meters.Types.vu_level.Builder();
							for (int channel = 0; channel < AudioMixer4._NumChannels; channel++)
							{
								outputLevelBuilder.AddLevel((float)AudioUtilities.DBToRatio(outputLevels[outIdx, channel]));
							}
							if (builder.OutputCount <= outIdx)
							{
								builder.AddOutput(outputLevelBuilder);
							}
							else
							{
								builder.SetOutput(outIdx, outputLevelBuilder);
							}
						}
					}
					while (!this.m_VuMetersProcessed.ChangedAndSync());
					this.m_LastVuFc4Update = DateTime.Now;
				}
				// XML VU messages go to clients at most every 166 ms. Only channels above -59.8
				// are included.
				if (this.m_LastVuFc3Update.AddMilliseconds(166.0) < DateTime.Now)
				{
					// Each channel above -59.8 dB adds an element carrying the stream's position,
					// id, display name, channel, silent flag and level in dB.
					XElement vusElement = new XElement("vus");
					for (int inpIdx = 0; inpIdx < inputLevels.GetLength(0); inpIdx++)
					{
						for (int channel = 0; channel < inputLevels.GetLength(1); channel++)
						{
							if (inputLevels[inpIdx, channel] > -59.8)
							{
								bool isSilent = this._AudioMixerConfiguration.ActivePreset.Inputs[inpIdx].IsSilent;
								vusElement.Add(new XElement("input_vu", new object[]
								{
									new XAttribute("input", inpIdx),
									new XAttribute("name", this._AudioMixerConfiguration.ActivePreset.Inputs[inpIdx].Id),
									new XAttribute("display_name", this._AudioMixerConfiguration.ActivePreset.Inputs[inpIdx].DisplayName),
									new XAttribute("channel", channel),
									new XAttribute("is_muted", isSilent),
									new XAttribute("level", inputLevels[inpIdx, channel])
								}));
							}
						}
					}
					for (int outIdx = 0; outIdx < outputLevels.GetLength(0); outIdx++)
					{
						for (int channel = 0; channel < outputLevels.GetLength(1); channel++)
						{
							if (outputLevels[outIdx, channel] > -59.8)
							{
								bool isSilent = this._AudioMixerConfiguration.ActivePreset.Outputs[outIdx].IsSilent;
								vusElement.Add(new XElement("output_vu", new object[]
								{
									new XAttribute("output", outIdx),
									new XAttribute("name", this._AudioMixerConfiguration.ActivePreset.Outputs[outIdx].Id),
									new XAttribute("display_name", this._AudioMixerConfiguration.ActivePreset.Outputs[outIdx].DisplayName),
									new XAttribute("channel", channel),
									new XAttribute("is_muted", isSilent),
									new XAttribute("level", outputLevels[outIdx, channel])
								}));
							}
						}
					}
					// The output whose id is exactly "master" also gets master_vu entries with the
					// fixed display name "Master". This comparison is case-sensitive, unlike the
					// lamp check above.
					for (int outIdx = 0; outIdx < outputLevels.GetLength(0); outIdx++)
					{
						if (this._AudioMixerConfiguration.ActivePreset.Outputs[outIdx].Id == "master")
						{
							for (int channel = 0; channel < outputLevels.GetLength(1); channel++)
							{
								if (outputLevels[outIdx, channel] > -59.8)
								{
									bool isSilent = this._AudioMixerConfiguration.ActivePreset.Outputs[outIdx].IsSilent;
									vusElement.Add(new XElement("master_vu", new object[]
									{
										new XAttribute("output", outIdx),
										new XAttribute("display_name", "Master"),
										new XAttribute("channel", channel),
										new XAttribute("is_muted", isSilent),
										new XAttribute("level", outputLevels[outIdx, channel])
									}));
								}
							}
						}
					}
					// One empty message is still sent after activity stops, so clients clear their
					// meters. Consecutive empty messages are skipped.
					if (vusElement.Elements().Count<XElement>() > 0 || !this.m_LastVuMessageWasEmpty)
					{
						lock (this.m_VuMessagesLockObject)
						{
							this.vuMessages.Enqueue(vusElement.ToString());
						}
						// The flag is updated only when a message is queued, so a run of empty
						// passes queues just the first empty message.
						this.m_LastVuMessageWasEmpty = (vusElement.Elements().Count<XElement>() == 0);
					}
					this.m_LastVuFc3Update = DateTime.Now;
				}
			}
			// Only one queued message is sent per pass. vuMessages.Count is read outside the lock,
			// so the dequeue itself is done under it.
			if (this.vuMessages.Count > 0)
			{
				string cmd = null;
				lock (this.m_VuMessagesLockObject)
				{
					cmd = this.vuMessages.Dequeue();
				}
				if (!string.IsNullOrEmpty(cmd))
				{
					this.m_AudioMixer4Server.SendVusToClients(cmd);
				}
			}
		}

		/// <summary>
		/// The loop checks m_Exiting only between passes. A pass blocks in WaitOne until the reset
		/// event is signalled, so shutdown waits for the next signal.
		/// </summary>
		private void SendMessagesProc()
		{
			while (!this.m_Exiting)
			{
				// Each pass runs through ExceptionLogger.PerformActionAndLogExceptions, and the
				// loop goes straight on to the next pass.
				ExceptionLogger.PerformActionAndLogExceptions(new Action(this.ProcessMessage));
			}
		}

		/// <summary>
		/// An input request links the input controller by SwitcherIn and the output controller by
		/// InputNum, then opens the input popup. An output request clears the controller, looks one
		/// up by SaveName and opens the output popup. Neither branch closes the other popup.
		/// </summary>
		private void OnRequestAudioConfig(object sender, AudioConfigRequestEventArgs args)
		{
			if (args.AudioStream is InputStream)
			{
				this.ConfigDataContext = (args.AudioStream as InputStream);
				int idx = (args.AudioStream as InputStream).Index;
				this.ConfigExternalInputSourceController = (from controller in this.m_ExtInputAudioSourceControllerList
					where controller.SwitcherIn == idx
					select controller).FirstOrDefault<ExternalInputSourceController>();
				this.ConfigExternalOutputSourceController = (from outputController in this.m_ExtOutputAudioSourceControllerList
					where outputController.InputNum == idx
					select outputController).FirstOrDefault<ExternalOutputSourceController>();
				this.ConfigPlacementTarget = args.PlacementTarget;
				this.IsConfigOpen = true;
			}
			if (args.AudioStream is OutputStream)
			{
				this.ConfigExternalOutputSourceController = null;
				this.OutputConfigDataContext = (args.AudioStream as OutputStream);
				if (this.OutputConfigDataContext != null)
				{
					// Searches from the end, so the last controller with a matching SaveName wins.
					for (int i = this.m_ExtOutputAudioSourceControllerList.Count - 1; i >= 0; i--)
					{
						// The comparison is case-sensitive against the lowercased id, so a
						// SaveName holding uppercase letters never matches.
						if (this.m_ExtOutputAudioSourceControllerList[i].SaveName == this.OutputConfigDataContext.Id.ToLower())
						{
							this.ConfigExternalOutputSourceController = this.m_ExtOutputAudioSourceControllerList[i];
							break;
						}
					}
				}
				this.ConfigPlacementTarget = args.PlacementTarget;
				this.IsOutputConfigOpen = true;
			}
		}

		/// <summary>
		/// A macro threshold change resends only the automation thresholds; the mappings are left
		/// as they are.
		/// </summary>
		private void OnMacroThresholdChanged(object sender, EventArgs args)
		{
			this.SendXMLCommand(this.GetAllThresholds());
		}

		/// <summary>
		/// Level changes resend the merge groups, switcher VU, thresholds and mappings. Advanced
		/// changes resend only the advanced settings. A delay change from an input resends that
		/// input's latency, while one from any other sender sends nothing. Every other change type
		/// does a full SendAllLevels(true). The tasks may run concurrently, so the pushes can
		/// arrive in any order.
		/// </summary>
		private void OnInputOrOutputChanged(object sender, AudioConfigChangedEventArgs args)
		{
			Task.Run(delegate()
			{
				// Only a level change on an input clears that input's cache. Everything runs on a
				// worker task.
				if (args.Type == AudioConfigChangedEventArgs.ChangedType.Levels && args.Stream == AudioConfigChangedEventArgs.StreamType.Input)
				{
					this.InvalidateCacheForInput(args.Index);
				}
				// During LoadFromXml these changes are suppressed, and one full push follows the
				// load.
				if (!this.m_RadioSilence)
				{
					if (args.Type == AudioConfigChangedEventArgs.ChangedType.Levels)
					{
						this.SendVuMergeXml();
						this.SendXMLSwitcherVuCommand(this.GetAllVuLevelsXML());
						this.SendXMLCommand(this.GetAllThresholds());
						this.SendXMLCommand(this.GetAllMappingsXML().ToString());
						return;
					}
					if (args.Type == AudioConfigChangedEventArgs.ChangedType.AdvancedAudio)
					{
						this.SendAdvAudioSettings();
						return;
					}
					if (args.Type == AudioConfigChangedEventArgs.ChangedType.Delay)
					{
						InputStream inputStream = sender as InputStream;
						if (inputStream != null)
						{
							this.SendAudioLatency(inputStream.Index, inputStream.AudioDelay);
							return;
						}
					}
					else
					{
						this.SendAllLevels(true);
					}
				}
			});
		}

		public static string ByteArrayToString(byte[] ba)
		{
			StringBuilder stringBuilder = new StringBuilder(ba.Length * 2);
			foreach (byte b in ba)
			{
				// Two lowercase hex digits per byte. For example, 0x0A becomes "0a", and
				// StringToByteArray reverses this.
				stringBuilder.AppendFormat("{0:x2}", b);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// For example, "0aff" decodes to the two bytes 0x0A and 0xFF.
		/// </summary>
		private static byte[] StringToByteArray(string hex)
		{
			// Expects an even-length hex string. An odd length makes Substring throw on the last
			// pair.
			int length = hex.Length;
			byte[] bytes = new byte[length / 2];
			for (int i = 0; i < length; i += 2)
			{
				bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
			}
			return bytes;
		}

		/// <summary>
		/// Raises PropertyChanged with this mixer as sender and does nothing when no handler is
		/// attached.
		/// </summary>
		protected void NotifyPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}

		/// <summary>
		/// The position of an id in this list is the index into each input's RoutingMasks. The list
		/// is public and mutable, so adding an entry also changes which outputs pick up the
		/// per-input masks.
		/// </summary>
		public static List<string> RoutingMatrixLogicalOutputs = new List<string>
		{
			"master",
			"aux1",
			"aux2",
			"aux3"
		};

		/// <summary>
		/// Mask used whenever an input has no per-output mask or is on a solo path.
		/// GetAllMappingsXML reads it bit by bit, one bit per crosspoint.
		/// </summary>
		public static ulong DefaultRoutingMatrix = 9241421688590303745UL;

		private static ObservableCollection<string> _AuxLabels = new ObservableCollection<string>();

		/// <summary>
		/// Read once when the type is initialised. Only the exact value "false" turns the feature
		/// off.
		/// </summary>
		private static bool _IsRoutingEnabled = !FrameWork.Versions.CLR.Access.Setting("/features/audiomixer_routing").Equals("false");

		private static bool _AreMemPresetsEnabled = !FrameWork.Versions.CLR.Access.Setting("/features/audiomixer_mem_presets").Equals("false");

		private Dictionary<string, int> _PhysicalInputVuIndices = new Dictionary<string, int>();

		private bool _CurrentlyRecording;

		private double _TransitionSeconds = 1.0;

		private bool _IsOutput1AudioConfigured = true;

		private bool _IsOutput2AudioConfigured = true;

		private Dictionary<string, ValueTuple<double, double>> _VuLookup = new Dictionary<string, ValueTuple<double, double>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Its ActiveInputs collection is watched by every input in both presets through
		/// OnActiveInputsChanged.
		/// </summary>
		private FocusServer m_FocusServer = new FocusServer();

		private InputStream _ConfigDataContext;

		private AudioMixer4.UpdateInfo m_UpdateInfo = new AudioMixer4.UpdateInfo();

		private Shortcuts m_Shortcuts = Shortcuts.GetShortcuts();

		private ExternalInputSourceController _ConfigExternalInputSourceController;

		private ExternalOutputSourceController _ConfigExternalOutputSourceController;

		private OutputStream _OutputConfigDataContext;

		private System.Windows.FrameworkElement _ConfigPlacementTarget;

		private bool _IsConfigOpen;

		private bool _IsOutputConfigOpen;

		private static int _NumChannels = 4;

		private List<ExternalInputSourceController> m_ExtInputAudioSourceControllerList;

		private List<ExternalOutputSourceController> m_ExtOutputAudioSourceControllerList;

		private ColumnListSource _ColumnListSource;

		private TeeManager _TeeManager;

		private bool _NeedsTsdMixMinus;

		private List<bool> m_VideoInputIsOnProgramArray = new List<bool>();

		private List<bool> m_AudioInputIsMutedForFollow = new List<bool>();

		/// <summary>
		/// Public and created unsignalled, so the sender thread waits until NotifyVuThreadOfChange
		/// is first called.
		/// </summary>
		public AutoResetEvent _VuResetEvent = new AutoResetEvent(false);

		private AudioMixer4.AudioMixer4Server m_AudioMixer4Server;

		private List<OutputAudioConfig> outputAudioConfigs;

		private bool m_Loaded;

		private bool m_Exiting;

		/// <summary>
		/// True while LoadFromXml replaces preset data. OnInputOrOutputChanged and SetStateAndSpoof
		/// check it to hold back pushes and macro echoes.
		/// </summary>
		private bool m_RadioSilence;

		private ComboBox m_MeterSelectionCombo;

		private SettingsUI m_SettingsUi = new SettingsUI("Switcher.settings_ui");

		/// <summary>
		/// The fade-to-black amount, from 0 for no fade to 1 for full black, as applied in
		/// GetAllMappingsXML.
		/// </summary>
		private double m_FtbValue;

		private VmStateData<vu_meters.Builder> m_VuMeters;

		private StateData<vu_meters.Builder> m_VuMetersProcessed;

		private DateTime m_LastVuUpdate = DateTime.MinValue;

		/// <summary>
		/// Time of the last queued VU XML message. The lamp update also measures its 100 ms from
		/// this time.
		/// </summary>
		private DateTime m_LastVuFc3Update = DateTime.MinValue;

		/// <summary>
		/// Time of the last write to the processed meter state, gated at 83 ms.
		/// </summary>
		private DateTime m_LastVuFc4Update = DateTime.MinValue;

		/// <summary>
		/// VU XML messages waiting to be sent. ProcessMessage fills it and drains it one message
		/// per pass.
		/// </summary>
		private Queue<string> vuMessages = new Queue<string>();

		/// <summary>
		/// True after an empty VU message has been queued, so that further empty passes are not
		/// queued.
		/// </summary>
		private bool m_LastVuMessageWasEmpty;

		private object m_PresetLockObject = new object();

		private object m_VuMessagesLockObject = new object();

		/// <summary>
		/// Command server name mapped to its send destination, filled from command_servers in the
		/// constructor.
		/// </summary>
		private Dictionary<string, string> _CommandServers = new Dictionary<string, string>();

		private string _InputResponseServer;

		private AudioMixerConfiguration _AudioMixerConfiguration = new AudioMixerConfiguration("Components.UI.Audiomixer4");

		/// <summary>
		/// Physical outputs in configuration order. This position differs from each output's Index,
		/// which is its engine output number.
		/// </summary>
		private List<PhysicalOutput> _PhysicalOutputs = new List<PhysicalOutput>();

		private XElement _AudioMixerXml;

		private DateTime _LastFollowChange = DateTime.MinValue;

		private Dictionary<int, SourceFollowInfo> _FollowInfo = new Dictionary<int, SourceFollowInfo>();

		private PageDictionary _PageDictionary = new PageDictionary();

		/// <summary>
		/// Linear level per [input, channel], honouring mute. A null entry means the value is stale
		/// and will be recomputed on the next read.
		/// </summary>
		private double?[,] _CachedInputChannelLevels;

		private double?[,] _CachedInputChannelLevelsIgnoreMute;

		/// <summary>
		/// Speed sent for an immediate cut, and for every mapping line that is not fading in for
		/// follow.
		/// </summary>
		public const double AudioCutSpeed = 1000.0;

		/// <summary>
		/// Multiplied by the line's level to give the speed while an input is unmuting for follow.
		/// </summary>
		public const double AutoFadeOnSpeed = 2.0;

		public const double ClippingWarningTimerSeconds = 3.0;

		public const double TrimUnity = 50.0;

		public const int NumDanteInputs = 8;

		public const int ChannelsPerDanteIn = 2;

		/// <summary>
		/// Sets the minimum number of configuration presets and the number of memory preset slots
		/// in the dock.
		/// </summary>
		public const int NumPresets = 9;

		private MemPresetDockModel _MemPresetDockModel = new MemPresetDockModel("audiomixer4", "", AudioMixer4.NumPresets, null, "audiomixer");
	}
}
