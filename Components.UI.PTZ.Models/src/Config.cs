/*
 * Builds the single PTZ configuration view model from PTZ.config and keeps one camera per switcher
 * input column, in column order. The static constructor resizes and binds the camera list, seeds
 * four datalink keys and publishes Singleton. It then wires switcher settings changes to tally
 * updates and, once a switcher pane exists, that pane's source changes to camera datalink
 * refreshes. The selected camera is mirrored to and from the ptzs_delegate_flags shortcut state as
 * a one-bit mask, and in follow-preview mode it tracks the preview row. Presets are served through
 * IPresetService, and the ptz_presets XML page is rebuilt on a background task that merges bursts
 * of requests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Components.UI.PTZ.Constants;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls.PresetDock;
using Framework.UI.Video;
using Framework.UI.Video.DataLink;
using Framework.UI.Video.WebServer;
using FrameWork.Versions.CLR;

namespace Components.UI.PTZ.Models
{ 
    using Shortcuts = Components.UI.Shortcuts.Shortcuts;

	public class Config : RootViewModel<FrameWork.Data.PTZ.config.Builder>, IPresetService
	{
        public const int NUM_PRESET_PAGES = 1;
        public const int NUM_PRESETS_PER_PAGE = 16;

        /// <summary>
        /// Shared switcher settings; their DataChanged event drives UpdateTally through
        /// UpdateTallyStatic, and their VideoSources supply each camera's tally object.
        /// </summary>
        public static SettingsUI switcherSettings;

        /// <summary>
        /// Static, but set by each Config instance that is built outside design mode, so the most
        /// recently constructed instance decides its value.
        /// </summary>
        public static bool SupportsVirtualPTZ { get; private set; }

		#region == Private Members ==

        private ObservableCollection<Protocol> _protocols;
        private ObservableCollection<Camera> _cameras;
        private DataLinkStateData _dataLink;
        private bool _followPreview = false;
        /// <summary>
        /// -1 means no camera is selected; SelectedCamera returns null for it.
        /// </summary>
        private int _cameraIndex = -1;

        #endregion

        /// <summary>
        /// Input, input_graphics and input_preview columns merged without duplicates and sorted by
        /// ColumnIndex; camera i is bound to InputColumns[i].
        /// </summary>
        public static Column[] InputColumns { get; private set; }

		public static Config Singleton { get; private set; }

		/// <summary>
		/// Runs once. Cameras are fitted to the column count before Singleton is published, because
		/// the tally handler and static helpers read Singleton.
		/// </summary>
		static Config()
		{
			switcherSettings = new SettingsUI("Switcher.settings_ui");

            InputColumns = ColumnList.GetColumnList(Components.UI.Switcher.Interfaces.Constants.ColumnType.input)
                            .Union(ColumnList.GetColumnList(Components.UI.Switcher.Interfaces.Constants.ColumnType.input_graphics))
                            .Union(ColumnList.GetColumnList(Components.UI.Switcher.Interfaces.Constants.ColumnType.input_preview))
                            .OrderBy(x => x.ColumnIndex).ToArray();
            int inputCount = InputColumns.Length;

			var values = new Config("PTZ.config");

            values.DataLinkStateData.SetKey("PTZ PGM Alias", String.Empty);
            values.DataLinkStateData.SetKey("PTZ PGM Comment", String.Empty);
            values.DataLinkStateData.SetKey("PTZ PREV Alias", String.Empty);
            values.DataLinkStateData.SetKey("PTZ PREV Comment", String.Empty);
			
			using (new RootViewModel.ChangeBlock(values))
			{
				// add required Cameras
				for (int i = 0; i < inputCount; i++)
				{
                    // Pads the list so camera i exists. For example, six columns with four saved
                    // cameras add two defaults, and all six get InputIndex 0 to 5. The second
                    // check only assigns when the add actually grew the list.
                    if (values.Cameras.Count <= i)
                    { values.AddDefaultItemToList("Cameras"); }

					if (values.Cameras.Count > i)
                    { 
						values.Cameras[i].InputIndex = i;
                        values.Cameras[i].SetShortcutPrefix(InputColumns[i].Id.ToLower());
                    }
				}

				// remove over-written Cameras
				while (values.Cameras.Count > inputCount)
				{ values.RemoveFromList(inputCount, "Cameras"); }

				// Tallies are reset here and recomputed by UpdateTally after Singleton is set.
				// Column relies on camera.Index lying within InputColumns after the trim above.
				foreach (var camera in values.Cameras)
				{
					camera.IsEnabled = true;
					camera.TallyPreview = false;
					camera.TallyProgram = false;

                    camera.Column = InputColumns[camera.Index];
				}
			}

			Singleton = values;

			switcherSettings.DataChanged += UpdateTallyStatic;
			values.UpdateTally();


            // If no switcher pane is registered yet, this waits for the collection's ListChanged
            // event; otherwise it wires the first pane at once.
            ServiceResolver.AddServiceNotifier<ISwitcherPanesCollection>((service) =>
                {
                    if (service.Count < 1)
                    { service.ListChanged += Service_ListChanged; }
                    else
                    { Service_ListChanged(null, null); }
                }
            );
		}

        /// <summary>
        /// Unsubscribes from ListChanged once pane 0 exists, so later list changes don't attach
        /// further source handlers. A change of either source refreshes every camera's datalink.
        /// </summary>
        private static void Service_ListChanged(object sender, EventArgs e)
        {
            ISwitcherPanesCollection service = ServiceResolver.ResolveService<ISwitcherPanesCollection>();
            if (service == null || service.Count < 1 || service[0] == null) { return; }

            service.ListChanged -= Service_ListChanged;
            service[0].SourceAChanged += (s, args) =>
            {
                foreach (Camera camera in Singleton.Cameras) { camera.UpdateDatalink(null); }
            };
            service[0].SourceBChanged += (s, args) =>
                {
                    foreach (Camera camera in Singleton.Cameras) { camera.UpdateDatalink(null); }
                };
        }

		// used for settings_ui DataChanged event
		private static void UpdateTallyStatic(object sender, EventArgs e)
		{
			Singleton.UpdateTally();
		}

		/// <summary>
		/// For each camera with a valid index whose column fits within VideoSources, it looks up
		/// the video source once by a case-insensitive match of DefaultName against the column Id
		/// and caches its tally. It then copies the program and preview flags. Without a match,
		/// both flags keep their reset value of false.
		/// </summary>
		internal void UpdateTally()
		{
			if (switcherSettings == null || switcherSettings.VideoSources == null)
            { return; }
            
            foreach (Camera camera in Cameras)
            {
                if (camera.Index >= 0 && camera.Index < InputColumns.Length)
                {
                    Column col = InputColumns[camera.Index];
                    if (col.ColumnIndex < switcherSettings.VideoSources.Count)
                    {
                        if (camera.TallyObject == null)
                        {
                            // Assumes switcherSettings has been loaded with settings from switcher.settings_ui
                            // Need to make sure to use the correct name.
                            var videoSource = switcherSettings.VideoSources.FirstOrDefault(x => String.Compare(x.DefaultName, col.Id, true) == 0);
                            if (videoSource != null)
                            { camera.TallyObject = videoSource.Tally; }
                        }

                        if (camera.TallyObject != null)
                        {
                            camera.TallyProgram = camera.TallyObject.IsOnProgram;
                            camera.TallyPreview = camera.TallyObject.IsOnPreview;
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Virtual PTZ is on only when the setting is exactly "true"; a missing or other value
		/// turns it off. The constructor also subscribes to preview-row and delegate-flag state
		/// changes and registers this instance as the IPresetService.
		/// </summary>
		public Config(string fc4name)
			:base(fc4name)
		{
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // if val isDefined then it's true. just need to care whether statement is true which means things are wired
                SupportsVirtualPTZ = !String.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/features/virtual_ptz")) && FrameWork.Versions.CLR.Access.Setting("/features/virtual_ptz") == "true";
            }

			Shortcuts.GetShortcuts().AttachToStateChange("main_b_row_named_input", PreviewRowChanged);
            Shortcuts.GetShortcuts().AttachToStateChange("ptzs_delegate_flags", DelegateChanged);

            ServiceResolver.Register<IPresetService>(this);
		}

        public override void Init()
        {
            base.Init();

            // A null shortcut value toggles FollowPreview; any other value is converted to a bool.
            // A value that can't be converted is ignored.
            Shortcuts.GetShortcuts().AttachToShortcut(Commands.FollowPreview, (s, e) =>
            {
                try
                {
                    if (e.Value == null) { FollowPreview = !FollowPreview; }
                    else { FollowPreview = Convert.ToBoolean(e.Value); }
                }
                catch { }
            });
        }

        #region == Public Members ==

        [VmBinding("ProtocolsList")]
		public ObservableCollection<Protocol> Protocols
		{
			get
            { return _protocols; }
			set
            {
                if (value == _protocols) { return; }
                
				_protocols  = value;
                NotifyPropertyChanged("Protocols");
            }
		}

        [VmBinding("CamerasList")]
        public ObservableCollection<Camera> Cameras
        {
            get
            { return _cameras; }
            set
            {
                if (value == _cameras) { return; }

                _cameras = value;
                NotifyPropertyChanged("Cameras");
            }
        }

        /// <summary>
        /// Moves IsSelected from the old camera to the new one and publishes 2^value as the
        /// delegate mask. For example, 3 gives 8. For -1, Math.Pow gives 0.5, which Convert.ToInt64
        /// rounds to even, so it publishes 0.
        /// </summary>
        [VmBinding]
        public Int32 CameraIndex
        {
            get { return _cameraIndex; }
            set
            {
                if (value == _cameraIndex) { return; }

                if (SelectedCamera != null) { SelectedCamera.IsSelected = false; }
                _cameraIndex = value;
                if (SelectedCamera != null) { SelectedCamera.IsSelected = true; }

                NotifyPropertyChanged("CameraIndex");
                NotifyPropertyChanged("SelectedCamera");

                Shortcuts.GetShortcuts().SetState("ptzs_delegate_flags", Convert.ToInt64(Math.Pow(2, value)));
            }
        }

        public Camera SelectedCamera
        {
            get
            {
                if (_cameraIndex < 0 || _cameraIndex >= Cameras.Count) { return null; }
                return Cameras[_cameraIndex];
            }
        }

        [VmBinding]
        public Boolean FollowPreview
        {
            get { return _followPreview; }
            set
            {
                // The equality guard also stops the state and macro echo from repeating when the
                // same value comes back.
                if (value == _followPreview) { return; }

                _followPreview = value;
                Shortcuts.GetShortcuts().SetState(Commands.FollowPreview, value);
                Shortcuts.GetShortcuts().SendShortcutToMacro(Commands.FollowPreview, value);

                NotifyPropertyChanged("FollowPreview");
            }
        }

        /// <summary>
        /// Only acts while FollowPreview is on. A value such as "input3" parses to 3 and selects
        /// the first enabled camera with InputIndex 2. Non-string values, other prefixes or
        /// non-numeric suffixes are ignored.
        /// </summary>
        private void PreviewRowChanged(object sender, FeedbackEventArgs fb)
        {
            if (!FollowPreview || Cameras.Count < 1) { return; }

            string value = null;
            try
            { value = (string)fb.Value; }
            catch { return; }
            
            if (value == null) { return; }
            if (!value.StartsWith("input", StringComparison.OrdinalIgnoreCase)) { return; }
            
            int index;
            if (!Int32.TryParse(value.Remove(0, "input".Length), out index)) { return; }
            
            for (int i = 0; i < Cameras.Count; i++)
            {
                if (Cameras[i].IsEnabled && Cameras[i].InputIndex == index - 1)
                {
                    CameraIndex = i;
                    // Triggers the shortcut with the same one-bit mask that CameraIndex just
                    // stored as state, e.g. camera 2 sends 4.
                    Shortcuts.GetShortcuts().TriggerShortcut("ptzs_delegate_flags", Convert.ToInt64(Math.Pow(2, i)));
                    return;
                }
            }
        }

        /// <summary>
        /// Only Int32 or Int64 values are accepted; any other type leaves the mask at -1 and
        /// returns. The highest set bit below Cameras.Count wins: mask 10 (bits 1 and 3) selects
        /// camera 3, and mask 0 selects -1, which clears the selection.
        /// </summary>
        private void DelegateChanged(object sender, FeedbackEventArgs fb)
        {
            long delegateMask = -1;

            try
            {
                if (fb.Value is Int32) { delegateMask = Convert.ToInt64(fb.Value); }
                else if (fb.Value is Int64) { delegateMask = Convert.ToInt64(fb.Value); }
            }
            catch { return; }

            if (delegateMask < 0) { return; }

            int newIndex = -1;
            for (int i = 0; i < Cameras.Count; i++)
            {
                if ((((long)Math.Pow(2, i) & delegateMask) > 0))
                { newIndex = i; }
            }

            CameraIndex = newIndex;
        }

        #endregion

        /// <summary>
        /// Fetched lazily on first use and then reused.
        /// </summary>
        internal DataLinkStateData DataLinkStateData
        {
            get
            {
                if (_dataLink == null) { _dataLink = DataLinkStateData.GetDataLinkStateData(); }
                return _dataLink;
            }
        }

        /// <summary>
        /// Returns the column's position in InputColumns, matched with ==, which is also the camera
        /// index; returns null when the column isn't an input column.
        /// </summary>
        public static int? GetCameraIndex(Column col)
        {
            for (int i = 0; i < InputColumns.Length; i++)
            {
                if (col == InputColumns[i]) { return i; }
            }

            return null;
        }

        /// <summary>
        /// Reads Singleton, so it is meant for use after the static constructor has finished.
        /// </summary>
        public static Camera GetCamera(Column col)
        {
            var index = GetCameraIndex(col);
            if (index != null && index >= 0 && index < Singleton.Cameras.Count) { return Singleton.Cameras[index.Value]; }

            return null;
        }

        /// <summary>
        /// The boxed int serves only as the lock object. _xml_page_wait marks a pending rebuild
        /// request and _xml_page_thread marks a running worker task.
        /// </summary>
        private object _xml_page_lock = 1;
        private PageDictionary _PageDictionary;
        private bool _xml_page_wait = false;
        private bool _xml_page_thread = false;

        /// <summary>
        /// Assigning a non-null dictionary schedules a page rebuild at once.
        /// </summary>
        public PageDictionary PageDictionary
        {
            get { return _PageDictionary; }
            set
            {
                _PageDictionary = value;
                if (value == null) { return; }

                UpdateXmlPage();
            }
        }

        /// <summary>
        /// Flattens every preset page of every non-null camera into one array. With must_have_name
        /// set, presets with an empty alias are left out. All presets of a camera share one source
        /// holding its column Id (null without a column) and its shortcut prefix.
        /// </summary>
        public IPreset[] GetPresets(bool must_have_name)
        {
            List<IPreset> list = new List<IPreset>(); 
            foreach (Camera camera in Cameras)
            {
                if (camera == null) continue;
                _Source source = new _Source() { SwitcherId = camera.Column?.Id, ShortcutPrefix = camera.ShortcutPrefix };
                for(int i = 0; i < camera.MemPresetDockModels.Length; ++i)
                {
                    foreach (MemPreset preset in camera.MemPresetDockModels[i].MemPresets)
                    {
                        if (!must_have_name || !String.IsNullOrEmpty(preset.Alias))
                        {
                            list.Add(new _Preset()
                            {
                                Index = preset.Index,
                                Alias = preset.Alias,
                                Comment = preset.Comment,
                                Source = source
                            });
                        }
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Does nothing before the static constructor has published Singleton.
        /// </summary>
        internal static void UpdateXmlPage()
        {
            if (Singleton == null) { return; }
            Singleton.UpdateXmlPageInternal();
        }

        /// <summary>
        /// Each call sets the wait flag, but only the first call starts a task. That task sleeps in
        /// 20 ms steps until a pass finds no new request, so calls at 0, 10 and 25 ms lead to a
        /// single rebuild roughly 20 ms after the last call.
        /// </summary>
        private void UpdateXmlPageInternal()
        {
            if (PageDictionary == null) { return; }

            lock (_xml_page_lock)
            {
                _xml_page_wait = true;
                if (_xml_page_thread) { return; }
                _xml_page_thread = true;
            }

            Task.Run(() =>
                {
                    while (true)
                    {
                        bool wait = false;
                        lock (_xml_page_lock)
                        {
                            wait = _xml_page_wait;
                            _xml_page_wait = false;
                        }

                        if (!wait) { break; }
                        Thread.Sleep(20);
                    }

                    // The running flag is cleared before building, so a request arriving during
                    // the build starts a new task instead of being lost.
                    lock (_xml_page_lock)
                    { _xml_page_thread = false; }

                    // Produces an inputs element with one input per camera, holding index, plus
                    // column_index and column_id when a column is set; XElement skips the null
                    // attributes. The camera's own preset XML is nested inside.
                    PageDictionary.UpdatePage("ptz_presets", new XElement("inputs", from camera in Cameras
                                                             select new XElement("input",
                                                                        new XAttribute("index", camera.Index),
                                                                        camera.Column != null ? new XAttribute("column_index", camera.Column.ColumnIndex) : null,
                                                                        camera.Column != null ? new XAttribute("column_id", camera.Column.Id) : null,
                                                                        camera.GetXmlPage())).ToString());
                });
        }

        /// <summary>
        /// Private implementations returned by GetPresets; their setters are internal, so outside
        /// callers can only read them.
        /// </summary>
        private class _Source : IPresetSource
        {
            public String SwitcherId { get; internal set; }
            public String ShortcutPrefix { get; internal set; }
        }

        private class _Preset : IPreset
        {
            public Int32 Index { get; internal set; }
            public String Alias { get; internal set; }
            public String Comment { get; internal set; }
            public IPresetSource Source { get; internal set; }
        }

        
	}
}
