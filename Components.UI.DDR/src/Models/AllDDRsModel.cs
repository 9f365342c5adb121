/*
 * Keeps one shared set of DDR models loaded from and saved to per-index XML files in the session's
 * DDR directory. GetModelAsync lazily creates the single root on a worker thread, pads the DDR
 * list up to the requested index and fills the model from its saved file or a fallback. It then
 * hands the model to the caller. A 500 ms timer, ChangedAndSync, application exit and Dispose all
 * funnel into Serialize, which writes only DDRs reporting changes and skips while a change block
 * is open. Switcher setting changes push tally state onto each DDR.
 */
using Components.UI.Config;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Services;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Video;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace Components.UI.DDR.Models
{
    public class AllDDRsModel : RootViewModel, IDisposable
    {
        internal ITCHDLiveService TCHDService { get; private set; }

        public AllDDRsModel()
        {
            if (DDRModel.EnableRunLog)
            {
                // The run log exists only when DDRModel.EnableRunLog is set; otherwise _ddrRunLog
                // stays null and every model gets a null log.
                this._ddrRunLog = new DdrRunLog(Path.Combine(SessionHandler.GetSessionHandler().GetDirectory(), @"Logs\DDR Run Log\"));
            }

            // Creates the DDR collection and hooks its CollectionChanged to Changed, so adding or
            // removing a DDR propagates a change.
            this.RegisterList<DDRModel>(ref this._ddrs);
            // Application.Current belongs to the UI thread, and the constructor may run on a
            // Task.Run worker from GetModelAsync.
            NetUtilities.InvokeIfNecessary(() =>
            {
                Application.Current.Exit += this.ApplicationExit;
            });

            // _serializing_path is a field initializer, so it is already set here before the
            // constructor body runs.
            if (!Directory.Exists(this._serializing_path))
            {
                Directory.CreateDirectory(this._serializing_path);
            }

            // First tick after 500 ms, then every 500 ms on a thread-pool thread; Serialize's own
            // flag keeps overlapping ticks from running two passes.
            this._serializing_timer = new Timer(((o) => { Serialize(); }), null, 500, 500);


            Components.UI.PTZ.Models.Config.switcherSettings.DataChanged += this._switcherSettings_DataChanged;

            // TCHDService stays null until the resolver supplies an ITCHDLiveService.
            ServiceResolver.AddServiceNotifier<ITCHDLiveService>(( service) => 
            {
                TCHDService = service;
            });
        }

        /// <summary>
        /// Any sender other than a SettingsUI is ignored. A DDR without a Column is skipped; one
        /// without a tally is matched once to the video source whose DefaultName equals Column.Id
        /// (case- and culture-sensitive compare). If no source matches, it is retried on the next
        /// change.
        /// </summary>
        private void _switcherSettings_DataChanged(object sender, EventArgs e)
        {
            var setting = sender as SettingsUI;
            if (setting == null)
                return;

            foreach (DDRModel ddr in this.DDRs)
            {
                if (ddr.Column != null)
                {
                    if (ddr.TallyObject == null)
                    {
                        var videoSource = setting.VideoSources.FirstOrDefault(x => string.Compare(x.DefaultName, ddr.Column.Id) == 0);
                        if (videoSource != null)
                            ddr.TallyObject = videoSource.Tally;
                    }
                    if (ddr.TallyObject != null)
                    {
                        ddr.OnProgram = ddr.TallyObject.IsOnProgram;
                        ddr.OnPreview = ddr.TallyObject.IsOnPreview;
                    }
                }
            }
        }
        
        [VmBinding("DdrsList")]
        public ThreadSafeObservableCollection<DDRModel> DDRs
        {
            get { return this._ddrs; }
            set
            {
                // Assigning the same instance raises no notification.
                if (value == this._ddrs) return;
                this._ddrs = value;
                this.NotifyPropertyChanged("DDRs");
            }
        }

        private ThreadSafeObservableCollection<DDRModel> _ddrs;

        static object _rootModelLock = new object();

        public static AllDDRsModel RootModel { get; private set; }
        /// <summary>
        /// Returns immediately; the callback runs later on a worker thread, inside the root lock
        /// and while the model's changes are suppressed. Default transitions are computed on the
        /// calling thread, and HLC playback gets none.
        /// </summary>
        public static void GetModelAsync(
            int ddrIndex, 
            int numPresets, 
            bool IsHlcPlayback,
            Action<DDRModel> callback)
        {
            var defaultTransitions = !IsHlcPlayback ? 
                Onyx_TransitionCombo.GetDefaultTransitions(true) :
                new string[] { };

            Task.Run(() =>
            {
                lock (_rootModelLock)
                {
                    if (RootModel == null)
                        RootModel = new AllDDRsModel();
                }

                if (RootModel == null)
                    return;

                DDRModel model = null;
                lock (_rootModelLock)
                {
                    // Pads the list so ddrIndex is valid, e.g. ddrIndex 2 on an empty list adds
                    // three default DDRs (indexes 0, 1, 2).
                    while (RootModel.DDRs.Count < ddrIndex + 1)
                    {
                        RootModel.AddDefaultDDR(RootModel.DDRs);
                    }
                    model = RootModel.DDRs[ddrIndex];
                    model.SuppressChanges();
                    model.IsHlcPlayback = IsHlcPlayback;
                    model.DdrRunLog = RootModel._ddrRunLog;

                    // Guarantees nine transition preset slots; defaults then fill only empty slots
                    // up to the shorter of the two lengths, e.g. four defaults fill slots 0–3 when
                    // blank and leave 4–8 untouched.
                    while (model.TransitionPresets.Count < 9)
                    {
                        model.TransitionPresets.Add(string.Empty);
                    }

                    if (!IsHlcPlayback)
                    {
                        for (int i = 0; i < Math.Min(model.TransitionPresets.Count, defaultTransitions.Length); i++)
                        {
                            if (string.IsNullOrEmpty(model.TransitionPresets[i]))
                            {
                                model.TransitionPresets[i] = defaultTransitions[i];
                            }
                        }
                    }
                   

                    // Source order: the saved <index>.xml, then DDRFC4.GetXML, then an empty "ddr"
                    // element; a failed load is swallowed so the next fallback applies.
                    var file = Path.Combine(RootModel._serializing_path, string.Format("{0}.xml", ddrIndex));
                    XElement elm = null;
                    try
                    {
                        if (File.Exists(file))
                        {
                            elm = XElement.Load(file);
                        }
                    }
                    catch
                    {

                    }
                    if (elm == null)
                    {
                        elm = DDRFC4.GetXML(ddrIndex);
                    }
                    if (elm == null)
                    {
                        elm = new XElement("ddr");
                    }
                    model.SetXML(elm);

                    // Pads presets to numPresets after SetXML, so loaded presets count toward the
                    // total.
                    while (model.Presets.Count < numPresets)
                    {
                        model.AddDefaultPreset(model.Presets);
                    }
                    // Selecting index 0 may set CurrentPreset; if it is still null it is taken
                    // directly from Presets at the selected index.
                    if (model.CurrentPreset == null)
                        model.SelectedPresetIndex = 0;
                    if (model.CurrentPreset == null)
                    {
                        model.CurrentPreset = model.Presets[model.SelectedPresetIndex];
                    }
                    model.PlayingPreset = model.CurrentPreset;

                    if (callback != null)
                        callback(model);

                    // Re-enabled only after the callback, so setup and caller initialization do
                    // not report changes.
                    model.UnsuppressChanges();
                }
            });
        }

        private void ApplicationExit(object sender, ExitEventArgs e)
        {
            this.Serialize();
        }

        /// <summary>
        /// Releases the change block through the base, then writes out any pending changes.
        /// </summary>
        public override bool ChangedAndSync(RootViewModel.ChangeBlock block)
        {
            base.ChangedAndSync(block);
            this.Serialize();
            return true;
        }

        private Object _serialize_lock = new object();
        private void Serialize()
        {
            lock (this._serialize_lock)
            {
                // Check and set happen under one lock so only one pass runs at a time; a pass is
                // skipped, not queued, while a change block is open, and a later timer tick
                // retries it.
                if (this._serializing || this.Changing)
                    return;
                this._serializing = true;
            }
            
            try
            {
                foreach (var ddr in DDRs)
                {
                    var elm = new XElement("ddr");
                    // GetChanges fills elm and reports whether anything changed; unchanged DDRs
                    // are not written.
                    bool changed = ddr.GetChanges(elm);

                    if (changed)
                    {
                        // A failure saving one DDR is swallowed so the remaining DDRs are still
                        // written.
                        try
                        {
                            elm.Save(Path.Combine(this._serializing_path, string.Format("{0}.xml", ddr.DDRIndex)));

                            //save the play list xml if required
                            ddr.UpdatePlaylistXml();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so an exception cannot leave serialization stuck off.
                lock (this._serialize_lock)
                {
                    this._serializing = false;
                }
            }

        }

        private bool _serializing;
        Timer _serializing_timer;

        public void Dispose()
        {
            this.Serialize();
        }

        private String _serializing_path = Path.Combine(SessionHandler.GetSessionHandler().GetDirectory(), string.Format(@"DDR"));
        protected DdrRunLog _ddrRunLog;
    }
}
