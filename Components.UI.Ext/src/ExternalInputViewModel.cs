/*
 * Keeps one observable list of input sources that mixes configured external video and audio inputs
 * with network sources found by an NDI finder. InitExtInputSources loads the input settings,
 * subscribes to their changes and adds an entry for each available input not yet listed.
 * InitRemoteIdentifySources then records how many entries are already present and creates the
 * native finder. RefreshSourceList polls that finder, inserts newly seen sources after the fixed
 * entries, removes vanished ones, raises events and publishes an XML list of NDI sources to the
 * page dictionary. A shared lock keeps a refresh and Dispose from using the finder handle at the
 * same time.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Components.UI.Config;
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.External;
using Framework.UI.Video.Network.Output;
using Framework.UI.Video.WebServer;
using NewTek;
using CLR = FrameWork.Versions.CLR;
using Utf8 = Framework.UI.Utf8;
#endregion

namespace Components.UI.Ext
{
	/// <summary>
	/// Owns the native NDI finder handle. It is released by Dispose or, failing that, by the
	/// finalizer.
	/// </summary>
	public class ExternalInputViewModel : IDisposable
	{
		public event EventHandler<EventArgs> NDISourceListUpdated;

		public event EventHandler<EventArgs> ExtInputSourceUpdated;

		public event EventHandler<NDISourceAppearedArgs> NDISourceAppearedEvent;
		public event EventHandler<NDISourceOfflineArgs> NDISourceOffline;

		/// <summary>
		/// Taken by RefreshSourceList and Dispose, so the finder cannot be destroyed while its
		/// source array is being read.
		/// </summary>
		private readonly object m_RemoteSourcesChangedLock = new object();

		private ThreadSafeObservableCollection<ExternalSourceModel> m_ExtInSourceList;

		private InputSettings m_ExtInputSettings;

		private IntPtr _NdiFind = IntPtr.Zero;

		/// <summary>
		/// Count of list entries present when InitRemoteIdentifySources ran. It is the base of the
		/// region where discovered NDI sources are inserted.
		/// </summary>
		private int m_NumInputsAlwaysOnline;

		/// <summary>
		/// While true, RefreshSourceList leaves the list untouched.
		/// </summary>
		private bool m_NDISourceListFreeze;

		private bool _Disposed;

        /// <summary>
        /// Static, so every instance shares it. It holds names of NDI sources still awaited, and a
        /// name is removed once a matching online source appears.
        /// </summary>
        private static List<string> m_DeserializedNDISources = null;

		private IExtApp m_App;

		protected PageDictionary m_PageDictionary = new PageDictionary();

		/// <summary>
		/// Read once, during type initialisation.
		/// </summary>
		public static bool supportsExtLocalSources = CLR.Access.Setting("/features/supports_ext_local_sources").Equals("true", StringComparison.OrdinalIgnoreCase);
        
		public ExternalInputViewModel(IExtApp app)
		{
			m_App = app;

			m_ExtInSourceList = new ThreadSafeObservableCollection<ExternalSourceModel>();

            NDISourceOffline?.Invoke(this, new NDISourceOfflineArgs());
		}

		public void InitRemoteIdentifySources()
		{
			// Snapshots the current count, so this should run after the fixed entries have been
			// added.
			m_NumInputsAlwaysOnline = m_ExtInSourceList.Count();

			NDIlib.find_create_t createT = default(NDIlib.find_create_t);
			createT.p_groups = IntPtr.Zero;
			// Falls back to false when any part of the settings chain is null.
			createT.show_local_sources = (m_App?.SystemData?.SourceSettings?.SourceSetting?.ShowLocalSources ?? false);

			// The finder is created only once, so later calls change nothing but the count
			// snapshot.
			if (_NdiFind == IntPtr.Zero)
			{
				_NdiFind = NDIlib.find_create_v2(ref createT);
                
                // Publishes an empty ndi_list page in the background, so the page exists before
                // the first refresh fills it.
                Task.Run(() =>
                {
                    m_PageDictionary.UpdatePage("ndi_sources", new XElement("ndi_list").ToString().ToString());
                });
            }
		}

		public void InitExtInputSources()
		{
			// Creating the settings and subscribing only when null keeps repeated calls from
			// attaching the handler twice.
			if (m_ExtInputSettings == null)
			{
				m_ExtInputSettings = new InputSettings("ext.input");
				m_ExtInputSettings.DataChanged += OnExtInputSettingsDataChanged;
			}

			PopulateExtInputSourcesIfNecessary();
		}

		/// <summary>
		/// The finder handle is native, so it is released here. Dispose destroys the finder and
		/// suppresses this finalizer.
		/// </summary>
		~ExternalInputViewModel()
		{
			if (_NdiFind != IntPtr.Zero)
			{
				NDIlib.find_destroy(_NdiFind);
				_NdiFind = IntPtr.Zero;
			}
		}

		public ThreadSafeObservableCollection<ExternalSourceModel> ExtInSourceList => m_ExtInSourceList;

		public InputSettings ExtInputSettings => m_ExtInputSettings;

		public int NumInputsAlwaysOnline => m_NumInputsAlwaysOnline;

		public List<string> DeserializedNDISources
        {
		    get { return m_DeserializedNDISources; }
		    set
            {
                // Reference comparison, so assigning the same list instance does nothing.
                if (m_DeserializedNDISources == value)
                    return;
                
                m_DeserializedNDISources = value;
            }
        }

		public PageDictionary PageDictionary => m_PageDictionary;

		public void RefreshSourceList()
		{
			lock (m_RemoteSourcesChangedLock)
			{
				if (!m_NDISourceListFreeze && _NdiFind != IntPtr.Zero)
				{
					uint sourceCount = 0u;
					// Element size used to step through the native source array that the finder
					// returns.
					int size = Marshal.SizeOf(typeof(NDIlib.source_t));
					IntPtr ptr = NDIlib.find_get_current_sources(_NdiFind, ref sourceCount);
					int networkSourcesEnd = m_NumInputsAlwaysOnline;
					// The discovered-source region starts after the always-online count plus the
					// non-follow ExtSource and MediaSource entries. For example, 2 + 3 + 1 puts
					// the first new NDI entry at index 6.
					networkSourcesEnd += m_ExtInSourceList.Where((ExternalSourceModel x) => x != null && x.InputSourceType == InputSourceType.ExtSource && !x.IsFollow).ToList().Count;
					networkSourcesEnd += m_ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.MediaSource && !x.IsFollow).ToList().Count;
					bool notifyListeners = false;
					List<ExternalSourceModel> sourcesFoundInNewList = new List<ExternalSourceModel>();
					int insertIndex = networkSourcesEnd;
					for (int i = 0; i < sourceCount; i++)
					{
						NDIlib.source_t structure = (NDIlib.source_t)Marshal.PtrToStructure(IntPtr.Add(ptr, i * size), typeof(NDIlib.source_t));
						string sourceName = Utf8.Utf8ToString(structure.p_ndi_name, default(uint?));
						string ipAsString = Utf8.Utf8ToString(structure.p_url_address, default(uint?));
                        // Skips sources that are this machine's own enabled outputs. An
                        // unparseable address yields a null endpoint, and such a source is kept.
                        if (!IsMyAddress(NetUtilities.CreateIPEndPoint(ipAsString), sourceName))
                        {                        
				            NDISourceModel ndiSourceModel = null;
                            // Matches existing NDI entries by label, ignoring case, so a
                            // rediscovered source is not added twice.
                            ExternalSourceModel externalSourceModel = m_ExtInSourceList.Where((ExternalSourceModel src) => src is NDISourceModel && string.Equals((src as NDISourceModel).Label, sourceName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                            if (externalSourceModel == null)
                            {
                                ndiSourceModel = new NDISourceModel(sourceName, ipAsString);
                                // The category is the label with any bracketed, quoted or
                                // parenthesised part removed. The item label is that part with
                                // brackets and parentheses stripped. For example, "STUDIO-PC (Cam
                                // 1)" gives category "STUDIO-PC" and item "Cam 1".
                                string pattern = "(\\[.*\\])|(\".*\")|('.*')|(\\(.*\\))";
                                ndiSourceModel.DisplayCategory = Regex.Replace(ndiSourceModel.Label, pattern, "").Trim();
                                ndiSourceModel.DisplayItemLabel = Regex.Match(ndiSourceModel.Label, pattern).Value.Replace("[", "").Replace("]", "").Replace("(", "").Replace(")", "");
                                // New sources keep the finder's order inside the region. Past the
                                // end of the list they are appended.
                                if (insertIndex < m_ExtInSourceList.Count)
                                {
                                    m_ExtInSourceList.Insert(insertIndex, ndiSourceModel);
                                    insertIndex++;
                                }
                                else
                                {
                                    m_ExtInSourceList.Add(ndiSourceModel);
                                    insertIndex = m_ExtInSourceList.Count();
                                }

                                sourcesFoundInNewList.Add(ndiSourceModel);
                            }
                            else
                            {
                                // The next new source goes right after an already listed match, so
                                // order follows the finder's order.
                                insertIndex = m_ExtInSourceList.IndexOf(externalSourceModel) + 1;
                                sourcesFoundInNewList.Add(externalSourceModel);
                            }

                            // Only newly created entries are checked against the awaited names.
                            // The index advances only when nothing is removed, so duplicate names
                            // are all consumed.
                            if (m_DeserializedNDISources != null && ndiSourceModel != null)
                            {
                                for (int j = 0; j < m_DeserializedNDISources.Count;)
                                {
                                    if (ndiSourceModel.Label == m_DeserializedNDISources[j] && ndiSourceModel.Online)
                                    {
                                        string tempSourceString = m_DeserializedNDISources[j];
                                        m_DeserializedNDISources.RemoveAt(j);
                                        if (NDISourceAppearedEvent != null)
                                        {
                                            NDISourceAppearedEvent(this, new NDISourceAppearedArgs(tempSourceString, ndiSourceModel));
                                        }
                                    }
                                    else
                                    {
                                        j++;
                                    }
                                }
                            }
			                networkSourcesEnd++;
			                // Set for every source that is not this machine's own output,
			                // including ones already listed, so listeners are notified on each
			                // poll that sees any such source.
			                notifyListeners = true;
			            }
					}
			        
					// The query is copied first so entries can be removed during the loop.
					// Disconnect and Silence entries are kept even when not reported.
					foreach (ExternalSourceModel item in (from x in m_ExtInSourceList
															  where x is NDISourceModel && !sourcesFoundInNewList.Contains(x)
															  select x).ToList())
					{
						if (item.Type != ExternalSourceModel.TypeEnum.Disconnect && item.Type != ExternalSourceModel.TypeEnum.Silence)
						{
							m_ExtInSourceList.Remove(item);
							notifyListeners = true;
						}
					}

					// Listeners and the web page are updated when at least one source other
					// than this machine's own outputs was seen, or when entries were removed.
					if (notifyListeners && this.NDISourceListUpdated != null)
					{
                        FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("The RSID has triggered", "RSID");
						this.NDISourceListUpdated(this, EventArgs.Empty);
                        
					    // Copied before handing off, so the background task does not enumerate the
					    // list while later refreshes change it.
					    List<ExternalSourceModel> ndiSourceList = m_ExtInSourceList.ToList();

					    Task.Run(() =>
					    {
					        // Errors in building or publishing the XML are reported as
					        // notifications instead of escaping the task.
					        try
					        {
					            XElement xnode = new XElement("ndi_list");
					            foreach (ExternalSourceModel element in ndiSourceList)
					            {
					                NDISourceModel nsmodel = element as NDISourceModel;
					                if (nsmodel != null)
					                {
					                    XElement temp = nsmodel.ToXml();
					                    if (temp != null)
					                        xnode.Add(temp);
					                }
					            }

					            m_PageDictionary.UpdatePage("ndi_sources", xnode.ToString());
					        }
					        catch (Exception e)
					        {
					            NotificationSystem.Instance.AddMessage(e.Message, PriorityLevel.ERROR);
					        }
					    });
					    
					}
				}
			}
		}

		/// <summary>
		/// True only when the endpoint's IPv4 address belongs to this host, some enabled output
		/// uses the same port, and the name does not contain "MIX". A null endpoint gives false.
		/// The host addresses are looked up again on every call.
		/// </summary>
		private bool IsMyAddress(IPEndPoint endPoint, string sourceName)
		{
			if (endPoint == null)
			{
				return false;
			}
			Configuration networkOutputConfiguration = m_App.NetworkOutputConfiguration;
			IPAddress[] addressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			foreach (IPAddress iPAddress in addressList)
			{
				if (iPAddress.AddressFamily == AddressFamily.InterNetwork && object.Equals(endPoint.Address, iPAddress) && networkOutputConfiguration.Outputs.Any((Output x) => x != null && x.IsEnabled && x.PortNum == endPoint.Port) && !sourceName.Contains("MIX"))
				{
					return true;
				}
			}
			return false;
		}

		private void OnExtInputSettingsDataChanged(object sender, EventArgs e)
		{
			// Repopulates on the thread pool. List additions go through InvokeIfNecessary.
			Task.Run(delegate
			{
				PopulateExtInputSourcesIfNecessary();
			});
		}

		/// <summary>
		/// Adds an entry for each available video or audio input that has no non-follow ExtSource
		/// entry referencing the same input object. ExtInputSourceUpdated is raised only when
		/// something was added.
		/// </summary>
		public void PopulateExtInputSourcesIfNecessary()
		{
			bool changed = false;
            for (int i = 0; i < m_ExtInputSettings.VideoInputs.Count; i++)
            {
                if (m_ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && !x.IsFollow && (x as ExternalInputModel).ExtInput == m_ExtInputSettings.VideoInputs[i])
                    .ToList().Count == 0 && m_ExtInputSettings.VideoInputs[i].Available)
                {
                    NetUtilities.InvokeIfNecessary(delegate
                    {
                        m_ExtInSourceList.Add(new ExternalInputModel(m_ExtInputSettings.VideoInputs[i].Name, m_ExtInputSettings.VideoInputs[i].Name, true, m_ExtInputSettings.VideoInputs[i]) { IsVideoSource = true });
                        changed = true;
                    });
                }
            }

		    Dictionary<string, int> soundboardLevels= new Dictionary<string, int>();
		    // The setting is expected as "name;level" pairs joined by '|'. Malformed pairs and
		    // non-integer levels are skipped, and later duplicates overwrite earlier ones. For
		    // example, "Mic;50|Line;x" yields {Mic: 50}.
		    foreach (var levelPair in CLR.Access.Setting("/audio/input_device_levels").Split('|'))
		    {
		        var pairParts = levelPair.Split(';');
		        if (pairParts.Count() != 2)
		            continue;

		        int levelNum;
		        if (int.TryParse(pairParts[1], out levelNum))
		            soundboardLevels[pairParts[0]] = levelNum;
		    }

            for (int i = 0; i < m_ExtInputSettings.AudioInputs.Count; i++)
            {
                if (m_ExtInSourceList.Where(x => x != null && x.InputSourceType == InputSourceType.ExtSource && !x.IsFollow && (x as ExternalInputModel).ExtInput == m_ExtInputSettings.AudioInputs[i])
                    .ToList().Count == 0 && m_ExtInputSettings.AudioInputs[i].Available)
                {
					string displayName = m_ExtInputSettings.AudioInputs[i].Name;

                    // Only the display name changes. The device's Name stays the key used for
                    // matching and levels.
                    if (String.Equals(CLR.Access.Setting("/audio/rename_mobo_devices"), "true", StringComparison.OrdinalIgnoreCase))
                    {
                        string lineInDevice = "Microphone (Realtek High Definition Audio)";
                        if (displayName.Contains(lineInDevice))
                        {
                            displayName = displayName.Replace(lineInDevice, "Line In");
                            // The renamed line-in device also gets a fixed clipping level
                            // override.
                            m_ExtInputSettings.AudioInputs[i].ClippingLevelOverride = 11.8;
                        }
                        string microphoneDevice = "Microphone (Sound Blaster Play! 3)";
                        if (displayName.Contains(microphoneDevice))
                        {
                            displayName = displayName.Replace(microphoneDevice, "Microphone");
                        }
                    }

                    // Tries the name without " (Default)" first, then the full name. If both have
                    // levels, the full name's is applied last and wins. Mic gain is reset to 0
                    // whenever a level is applied.
                    foreach (var name in new[]
                    {
                        m_ExtInputSettings.AudioInputs[i].Name.Replace(" (Default)", ""),
                        m_ExtInputSettings.AudioInputs[i].Name
                    })
                    {
                        if (soundboardLevels.ContainsKey(name))
                        {
                            m_ExtInputSettings.AudioInputs[i].WindowsDeviceLevel = soundboardLevels[name];
                            m_ExtInputSettings.AudioInputs[i].WindowsDeviceMicGain = 0;
                        }
                    }

                    NetUtilities.InvokeIfNecessary(delegate
                    {
                        m_ExtInSourceList.Add(new ExternalInputModel(m_ExtInputSettings.AudioInputs[i].Name, displayName, false, m_ExtInputSettings.AudioInputs[i]) { IsVideoSource = false });
                        changed = true;
                    });
                }
            }

            if (changed && this.ExtInputSourceUpdated != null)
            {
                this.ExtInputSourceUpdated(this, EventArgs.Empty);
            }
		}

        public void Dispose()
        {
            // Suppresses finalisation because the finder has already been released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                // The page dictionary is a managed object, so it is disposed only on the explicit
                // Dispose path and not from the finalizer.
                if (disposing)
                {
                    if (m_PageDictionary != null)
                    {
                        m_PageDictionary.Dispose();
                        m_PageDictionary = null;
                    }
                }
                // Taken so the finder is not destroyed in the middle of a RefreshSourceList pass.
                lock (m_RemoteSourcesChangedLock)
                {
                    if (_NdiFind != IntPtr.Zero)
                    {
                        NDIlib.find_destroy(_NdiFind);
                        _NdiFind = IntPtr.Zero;
                    }
                }
                _Disposed = true;
            }
        }
    }
}
