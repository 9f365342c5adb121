/*
 * Holds the shared state of a surface delegate and the constructor that connects it to the
 * shortcut service held in m_shortKuts. Field tables map row types, strip rows, DSK selections and
 * color groups to shortcut names, layer numbers and flag values, and reusable StringBuilders and
 * string fragments are used to assemble shortcut names. The constructor seeds the surface state
 * cache and registers handlers for surface connection, bank, macro, input-select, per-strip
 * delegate, record/replay, mix-out and grab-still shortcuts, presetting many of their states. It
 * then builds the GeminiSurface objects per strip, refreshes LCD text when column short names
 * change, creates the deferred macro-name action, and finally restores each stripe's bank from the
 * session. Handlers are attached before most states are preset, and the session banks are applied
 * last.
 */
using System.Linq;

namespace Modules.UI
{
    public partial class ProductSurfaceDelegate
    {
        #region Test
        /// <summary>
        /// Good for Tricaster and any product that doesn't need to send the channel or device id for lighting the Input LEDs.
        /// </summary>
        protected string[] _rowTypes = new string[] { "main_dskrow", "main", "virtualinputs_dskrow", "virtualinputs",
                               "strip1", "strip2", "strip3", "strip4", "strip1_dskrow", "strip2_dskrow",
                               "strip3_dskrow", "strip4_dskrow", "strip1_mix", "strip2_mix",
                               "strip3_mix", "strip4_mix", "strip1_out", "strip2_out", "strip3_out",
                               "strip4_out"};
        
        /// <summary>
        /// Good for TriCaster BOX and any product with multiple I/O cards. Channel info is sent before the Input ID so we can properly
        /// light the Input LEDs.
        /// </summary>
        protected string[] _rowTypesI = new string[] { "strip1_v1", "strip2_v1", "strip3_v1", "strip4_v1", "strip1_v2", "strip2_v2", "strip3_v2", "strip4_v2", "strip1_v3", "strip2_v3",
                                "strip3_v3", "strip4_v3", "strip1_v4", "strip2_v4", "strip3_v4", "strip4_v4", "strip1_v5", "strip2_v5", "strip3_v5", "strip4_v5", "strip1_v6", "strip2_v6", "strip3_v6", "strip4_v6",
                                "strip1_v7", "strip2_v7", "strip3_v7", "strip4_v7", "strip1_v8", "strip2_v8", "strip3_v8", "strip4_v8", "strip1_main", "strip2_main", "strip3_main", "strip4_main", "strip1_previz",
                                "strip2_previz", "strip3_previz", "strip4_previz"};

        /// <summary>
        /// These shortcut collections populate the <see cref="RequestedShortCuts"/> collection.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> _supportedShortcuts = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>()
        {
            { "main_dskrow", new System.Collections.Generic.List<string>(){ "select" }},
            { "main", new System.Collections.Generic.List<string>(){"a_row", "b_row", "toggle_livematte", "toggle_procamp"}},
            { "virtualinputs_dskrow", new System.Collections.Generic.List<string>(){ "select" }},
            { "virtualinputs", new System.Collections.Generic.List<string>(){"a_row", "b_row", "c_row", "d_row", "dsk1_select", "dsk2_select", "dsk3_select", "dsk4_select", "dskrow_select", "rowtoggle_ac_row", "rowtoggle_bd_row", "rowtoggle_acbd_ac_row", "rowtoggle_acbd_bd_row"} },
            { "strip1", new System.Collections.Generic.List<string>(){"a_row", "b_row", "c_row", "d_row", "dsk1_select", "dsk2_select", "dsk3_select", "dsk4_select", "dskrow_select", "rowtoggle_ac_row", "rowtoggle_bd_row"} },
            { "strip2", new System.Collections.Generic.List<string>(){"a_row", "b_row", "c_row", "d_row", "dsk1_select", "dsk2_select", "dsk3_select", "dsk4_select", "dskrow_select", "rowtoggle_ac_row", "rowtoggle_bd_row"} },
            { "strip3", new System.Collections.Generic.List<string>(){"a_row", "b_row", "c_row", "d_row", "dsk1_select", "dsk2_select", "dsk3_select", "dsk4_select", "dskrow_select", "rowtoggle_ac_row", "rowtoggle_bd_row"} },
            { "strip4", new System.Collections.Generic.List<string>(){"a_row", "b_row", "c_row", "d_row", "dsk1_select", "dsk2_select", "dsk3_select", "dsk4_select", "dskrow_select", "rowtoggle_ac_row", "rowtoggle_bd_row"} },
            { "strip1_dskrow", new System.Collections.Generic.List<string>(){"select"} },
            { "strip2_dskrow", new System.Collections.Generic.List<string>(){"select"} },
            { "strip3_dskrow", new System.Collections.Generic.List<string>(){"select"} },
            { "strip4_dskrow", new System.Collections.Generic.List<string>(){"select"} }
        };
       
        /// <summary>
        /// Color group name to index, 0 through 3. The dictionary uses the default comparer, so
        /// keys are case-sensitive: "Gold" would not match "gold", and an indexer lookup with an
        /// unknown key throws KeyNotFoundException.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, int> _colorGroupTranslations = new System.Collections.Generic.Dictionary<string, int>()
        {
            {"fx",0},
            {"gold",1},
            {"blue",2},
            {"red",3}
        };
        #region PTZ Variables
        // PTZ
        private System.Collections.BitArray arrPtzAutoFocus = new System.Collections.BitArray(16, false);
        /// <summary>
        /// Both this array and arrPtzAutoFocus above hold 16 flags that all start false, so valid
        /// indexes are 0 to 15. BitArray throws ArgumentOutOfRangeException for any index outside
        /// that range.
        /// </summary>
        private System.Collections.BitArray arrPtzAutoIris = new System.Collections.BitArray(16, false);
        #endregion
        #region Gemini Variables
        /// <summary>
        /// A plain object with no state of its own, so its only use is by reference identity.
        /// </summary>
        private object objGemini = new object();
        #endregion
        #region LCD Panel Variables
        /// <summary>
        /// Also a plain stateless object, usable only by reference identity.
        /// </summary>
        private object lockSrcsToLcd = new object();
        /// <summary>
        /// Keyed by lowercase surface type: "gemini" maps to 3 and "geminijr" to 2. The default
        /// comparer is case-sensitive, so a lookup with any other casing misses.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> dictSurfNumLedsPerRow = new System.Collections.Generic.Dictionary<string, int>() { { "gemini", 3 }, { "geminijr", 2 } };
        #endregion
        #region Overridable Variables
        /// <summary>
        /// Valid Surfaces are keeped here. We allow to connect all surfaces, but we only handle few.
        /// </summary>
        protected System.Collections.Generic.HashSet<string> _connectedSurfaces = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Valid Surfaces that are connected when the product launches.
        /// </summary>
        protected System.Collections.Generic.HashSet<string> _startupConnectedSurfaces = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Valid Surfaces are keeped here by their name. The difference between this collection and the '_connectedSurfaces' one is that '_connectedSurfaces' keeps the COMPID, while this keeps the surface name;
        /// </summary>
        protected System.Collections.Generic.HashSet<string> _connectedSurfacesByName = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// This is a collection of all the Products that can never have a Gemini Bank3 Surface associated. Having a bank3 surface for one of these products is an error.
        /// </summary>
        protected System.Collections.Generic.HashSet<string> _productsWithNoGeminiBank3Surface = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// This variable is set to true when we failed the switcher Initialization due to missing surface in the surface configuration
        /// </summary>
        protected bool _HasFailedDueToMissingSurface = false;
        /// <summary>
        /// This bool is set to true when the product is initialized. Some products like TC return from their InitializeSurfaces before Initializing to wait on xml loading.
        /// </summary>
        protected bool _IsInitialized = false;
        /// <summary>
        /// Starts empty. Unlike the HashSets above, this dictionary uses the default,
        /// case-sensitive comparer.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, string> _surfaceNameTranslations = new System.Collections.Generic.Dictionary<string, string>();
        #endregion
        #region Configuration Variables
        // use the variable so its not a round trip to the config every time
        private Components.UI.Services.Services.ControlSurface _cS = Components.UI.Controls.Utilities.LazySingleton<Components.UI.Services.Services.ControlSurface>.Instance;
        #endregion
        #region LCD Panel Variables
        /// <summary>
        /// The three panel builders below start with a capacity of 80 characters. A StringBuilder
        /// grows past its capacity when needed, so 80 is not a length limit.
        /// </summary>
        private System.Text.StringBuilder Panel0LcdString = new System.Text.StringBuilder(80);
        private System.Text.StringBuilder Panel1LcdString = new System.Text.StringBuilder(80);
        private System.Text.StringBuilder Panel2LcdString = new System.Text.StringBuilder(80);
        /// <summary>
        /// Starts empty. The deferred action built in the constructor only blanks and refills LCDs
        /// when an entry for _gemini or _geminiJR is present here. With no entry, it does nothing.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Components.UI.Services.Services.ControlSurfaceLCDPanels> _cSLCDPanelsPerGeminiType = new System.Collections.Generic.Dictionary<string, Components.UI.Services.Services.ControlSurfaceLCDPanels>();
        #endregion
        #region Gemini
        /// <summary>
        /// Filled in the constructor: "strip1" and "strip2" each list three surfaces, and "strip3"
        /// and "strip4" list one each. The lists share the same GeminiSurface instances, so a
        /// change made through one strip's list is visible through the other.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GeminiSurface>> GeminiSurfacesPerStrip = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GeminiSurface>>();
        #endregion
        #region Shortcut Variables
        /// <summary>
        /// Obtained during field initialization, before the constructor body runs. Every handler
        /// attachment and state preset in the constructor goes through this instance.
        /// </summary>
        private Components.UI.Shortcuts.Shortcuts m_shortKuts = Components.UI.Shortcuts.Shortcuts.GetShortcuts();
        #endregion
        #region Shortcut Filter
        /// <summary>
        /// The ShortcutsFilter will handle all the translation of shortcuts for us before they are processed by the module.
        /// </summary>
        private ShortcutTranslator _shortcutFilter = new ShortcutTranslator();
        #endregion
        #region Gemini Strings
        /// <summary>
        /// The concurrent dictionary only makes adding and looking up entries thread-safe. The
        /// HashSet values are ordinary sets, so changing a set's contents from several threads
        /// needs separate coordination.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<string, System.Collections.Generic.HashSet<string>> m_GeminiMacroNamesPerGeminiTypePIPEdStripe = new System.Collections.Concurrent.ConcurrentDictionary<string, System.Collections.Generic.HashSet<string>>();
        /// <summary>
        /// Four row names followed by four DSK selection names. C# field initializers cannot read
        /// instance members, so _a_row and the others used here and in the tables below must be
        /// static or const members.
        /// </summary>
        private string[] _source_middle = new string[] { _a_row, _b_row, _c_row, _d_row, _dsk1_select, _dsk2_select, _dsk3_select, _dsk4_select };
        /// <summary>
        /// Both selected-input strings start as empty, not null.
        /// </summary>
        private string _selected_input_1 = string.Empty, _selected_input_2 = string.Empty;
        /// <summary>
        /// Fragments joined with other names to form shortcut keys. For example, the constructor
        /// appends _delegate to a strip prefix to get names like strip + "_delegate".
        /// </summary>
        private string _named_input_suffix = "_named_input";
        private string _main = "main";
        private string _delegate = "_delegate";
        private string _row = "_row";
        /// <summary>
        /// Leading and trailing underscores let this fragment sit between two other name parts
        /// without extra separators.
        /// </summary>
        private string _gemini_bank_prefix = "_bank_";
        private string _dskrow_select_suffix = "_dskrow_select";
        /// <summary>
        /// The text carries a leading and a trailing space, so it can be placed directly between
        /// other text without adding separators.
        /// </summary>
        private string _cS_PROG_row = " CS PROG row: ";
        #endregion
        #region Gemini State Variables
        /// <summary>
        /// Stays null until the constructor assigns it near its end. Code that runs earlier, or
        /// outside a constructed instance, cannot use it.
        /// </summary>
        public Framework.UI.DeferredAction DeferSendUIMacroNamesToGeminiLCDs = null;
        #endregion
        #region DDR Variables
        /// <summary>
        /// Row to layer number: the a and b rows map to 1, the c and d rows map to 2.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, long> rowLayerIndex = new System.Collections.Generic.Dictionary<string, long>()
        {
            {_a_row,1},
            {_b_row,1},
            {_c_row,2},
            {_d_row,2}
        };
        /// <summary>
        /// Row to layer-select suffix: the a and c rows share the ac suffix, and the b and d rows
        /// share the bd suffix. This pairing differs from rowLayerIndex above, which pairs a with b
        /// and c with d.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> rowLayerflag = new System.Collections.Generic.Dictionary<string, string>()
        {
            {_a_row,_ac_layer_select_suffix},
            {_b_row,_bd_layer_select_suffix},
            {_c_row,_ac_layer_select_suffix},
            {_d_row,_bd_layer_select_suffix}
        };
        /// <summary>
        /// The values 1, 2, 4 and 8 are distinct powers of two, so several DSK selections can be
        /// combined into one number and separated again. For example, DSK1 plus DSK3 gives 1 | 4 =
        /// 5.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, long> dskSelectedflag = new System.Collections.Generic.Dictionary<string, long>() { { _dsk1_select, 1 }, { _dsk2_select, 2 }, { _dsk3_select, 4 }, { _dsk4_select, 8 } };
        /// <summary>
        /// Uses the same a/c and b/d pairing as rowLayerflag. The values begin with an underscore,
        /// so appending one to a strip prefix gives a name such as "strip1_rowtoggle_ac_row", which
        /// matches the "rowtoggle_ac_row" entry listed for strips in _supportedShortcuts.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> rowToggle = new System.Collections.Generic.Dictionary<string, string>()
        {
            {_a_row,"_rowtoggle_ac_row"},
            {_b_row,"_rowtoggle_bd_row"},
            {_c_row,"_rowtoggle_ac_row"},
            {_d_row,"_rowtoggle_bd_row"}
        };
        #endregion
        #region Layout Driven Variables
        /// <summary>
        /// These builders are instance fields that are reused rather than created per call. Each
        /// use has to clear a builder before building, and two uses must not overlap, or their text
        /// would mix.
        /// </summary>
        private System.Text.StringBuilder _sbDelegateShortCut = new System.Text.StringBuilder();
        private System.Text.StringBuilder _sbDelegateState = new System.Text.StringBuilder();
        private System.Text.StringBuilder _sbStripDelegateState = new System.Text.StringBuilder();
        private System.Text.StringBuilder _sbShortCut = new System.Text.StringBuilder();
        private System.Text.StringBuilder _sbState = new System.Text.StringBuilder();
        private System.Text.StringBuilder _sbLayerFlagShortCut = new System.Text.StringBuilder();
        private System.Text.StringBuilder _sbDskDelegateSelectShortCUt = new System.Text.StringBuilder();
        private System.Text.StringBuilder _sbGeminiBankShortcut = new System.Text.StringBuilder();

        /// <summary>
        /// The mix-out name builders are reused in the same way as the builders above.
        /// </summary>
        private System.Text.StringBuilder sbMixOutShortcut = new System.Text.StringBuilder();
        private System.Text.StringBuilder sbMixOutName = new System.Text.StringBuilder();
        /// <summary>
        /// Filled once in the constructor, with one shortcut name per entry of TheMixOutNames. Each
        /// name is also registered with HandleMixOutStateChanges.
        /// </summary>
        private System.Collections.Generic.List<string> MixOutShortCuts = new System.Collections.Generic.List<string>();
        #endregion
        #region Delayed Actions

        /// <summary>
        /// The order of steps matters: the cache is seeded first, handlers are attached before
        /// their states are preset, surfaces and tables are built before display and LCD refreshes
        /// can run, and the session banks are restored last, overriding the earlier per-stripe
        /// settings.
        /// </summary>
        public ProductSurfaceDelegate()
        {
            // The cache is created here rather than at declaration. TryAdd seeds an empty state
            // map for each of the two surface types so later lookups find them. TryAdd returns
            // false for a key that already exists, but the dictionary was just created, so both
            // adds succeed.
            _surfaceStateCache = new System.Collections.Concurrent.ConcurrentDictionary<string, System.Collections.Generic.Dictionary<string, int>>();
            _surfaceStateCache.TryAdd(_gemini, new System.Collections.Generic.Dictionary<string, int>());
            _surfaceStateCache.TryAdd(_geminiJR, new System.Collections.Generic.Dictionary<string, int>());

            #region Basic Surface Setup

            // The OLED request event is wired first, before any shortcut handler.
            m_shortKuts.SurfaceOledRequest += new System.EventHandler(SurfaceOledRequest);

            // The translator is registered before any handler below is attached.
            m_shortKuts.AddFilter(_shortcutFilter);

            // Connection and disconnection are handled as shortcuts. A surface that is already
            // connected when this runs will not raise this shortcut, so it is handled separately
            // further down.
            m_shortKuts.AttachToShortcut("surface_connected", OnSurfaceConnected);

            m_shortKuts.AttachToShortcut("surface_disconnected", OnSurfaceDisconnected);

            // The global bank shortcut and the four per-strip bank shortcuts all go to one
            // handler, which must tell them apart by name.
            m_shortKuts.AttachToShortcut("switcher_surface_bank", OnSurfaceBankChanged);
            m_shortKuts.AttachToShortcut("strip1_switcher_surface_bank", OnSurfaceBankChanged);
            m_shortKuts.AttachToShortcut("strip2_switcher_surface_bank", OnSurfaceBankChanged);
            m_shortKuts.AttachToShortcut("strip3_switcher_surface_bank", OnSurfaceBankChanged);
            m_shortKuts.AttachToShortcut("strip4_switcher_surface_bank", OnSurfaceBankChanged);

            // Macro changes and macro deletions have separate handlers. The state of
            // "surface_macro" is also watched further down.
            m_shortKuts.AttachToShortcut("surface_macro", OnSurfaceMacroChanged);
            m_shortKuts.AttachToShortcut("surface_delete_macro", OnSurfaceDeleteMacroChanged);

            // Eight input-select shortcuts share one handler. Their states are set to 255 near the
            // end of the constructor.
            m_shortKuts.AttachToShortcut("gemini_bank_strip2_dskrow_select_input", this.OnSelectInputChanged);
            m_shortKuts.AttachToShortcut("gemini_bank_strip4_dskrow_select_input", this.OnSelectInputChanged);
            m_shortKuts.AttachToShortcut("tc1l_select_input", this.OnSelectInputChanged);
            m_shortKuts.AttachToShortcut("cs8000_select_input", this.OnSelectInputChanged);
            m_shortKuts.AttachToShortcut("cs850_select_input", this.OnSelectInputChanged);
            m_shortKuts.AttachToShortcut("cs450_select_input", this.OnSelectInputChanged);
            m_shortKuts.AttachToShortcut("tcs_a_select_input", this.OnSelectInputChanged);
            m_shortKuts.AttachToShortcut("tcs_b_select_input", this.OnSelectInputChanged);

            // This watches state changes, while the attachment above handles the shortcut itself.
            m_shortKuts.AttachToStateChange("surface_macro", OnSurfaceMacroStateChanged);

            // For each stripe prefix: one state handler on strip + "_delegate"; one shortcut
            // handler shared by the "_delegate_flags_dummy" and "_delegate_flags" shortcuts; and a
            // separate state handler on "_delegate_flags".
            Components.UI.Controls.ControlsHelper.ForEach(_stripes_prefix, strip =>
            {
                m_shortKuts.AttachToStateChange(strip + _delegate, GeminiDelegateStateChanged2);

                m_shortKuts.AttachToShortcut(strip + "_delegate_flags_dummy", GeminiDelegateShortcutChanged);
                m_shortKuts.AttachToShortcut(strip + "_delegate_flags", GeminiDelegateShortcutChanged);
                m_shortKuts.AttachToStateChange(strip + "_delegate_flags", GeminiDelegateStateChanged);
            });

            // Handles a surface that was already current when this delegate was built, because its
            // connection event came before the handlers existed. This runs after the delegate
            // handlers are attached but before the record/replay handlers, the GeminiSurface
            // objects and the session banks are set up.
            if (!string.IsNullOrEmpty(m_shortKuts.CurrentSurfaceName))
                HandleSurfaceConnected(m_shortKuts.CurrentSurfaceName, false);

            // Record/replay add-play names, 12 in all, each with an "_x2dur" variant below. All 24
            // go to one handler, so the handler must read the name to know the bank and the
            // duration variant.
            m_shortKuts.AttachToShortcut("gemini_bank_strip1_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("gemini_bank_strip3_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("geminijr_bank_strip1_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("tc1l_bank1_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("tc1l_bank2_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs8000_bank1_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs8000_bank2_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs850_bank1_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs850_bank2_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs450_bank1_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs450_bank2_record_replay_add_play", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("tcs_record_replay_add_play", OnRecordReplayAddPlayChanged);

            m_shortKuts.AttachToShortcut("gemini_bank_strip1_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("gemini_bank_strip3_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("geminijr_bank_strip1_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("tc1l_bank1_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("tc1l_bank2_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs8000_bank1_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs8000_bank2_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs850_bank1_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs850_bank2_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs450_bank1_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("cs450_bank2_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);
            m_shortKuts.AttachToShortcut("tcs_record_replay_add_play_x2dur", OnRecordReplayAddPlayChanged);

            // The 24 add-select names, plain and "_x2dur", share the select handler in the same
            // way.
            m_shortKuts.AttachToShortcut("gemini_bank_strip1_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("gemini_bank_strip3_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("geminijr_bank_strip1_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("tc1l_bank1_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("tc1l_bank2_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs8000_bank1_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs8000_bank2_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs850_bank1_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs850_bank2_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs450_bank1_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs450_bank2_record_replay_add_select", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("tcs_record_replay_add_select", OnRecordReplayAddSelectChanged);

            m_shortKuts.AttachToShortcut("gemini_bank_strip1_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("gemini_bank_strip3_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("geminijr_bank_strip1_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("tc1l_bank1_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("tc1l_bank2_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs8000_bank1_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs8000_bank2_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs850_bank1_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs850_bank2_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs450_bank1_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("cs450_bank2_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);
            m_shortKuts.AttachToShortcut("tcs_record_replay_add_select_x2dur", OnRecordReplayAddSelectChanged);

            // Presets all 48 record/replay states to -1, after their handlers are attached. The
            // list here must stay in step with the attachments above when names are added or
            // removed.
            m_shortKuts.SetState("gemini_bank_strip1_record_replay_add_play", -1);
            m_shortKuts.SetState("gemini_bank_strip3_record_replay_add_play", -1);
            m_shortKuts.SetState("geminijr_bank_strip1_record_replay_add_play", -1);
            m_shortKuts.SetState("tc1l_bank1_record_replay_add_play", -1);
            m_shortKuts.SetState("tc1l_bank2_record_replay_add_play", -1);
            m_shortKuts.SetState("cs8000_bank1_record_replay_add_play", -1);
            m_shortKuts.SetState("cs8000_bank2_record_replay_add_play", -1);
            m_shortKuts.SetState("cs850_bank1_record_replay_add_play", -1);
            m_shortKuts.SetState("cs850_bank2_record_replay_add_play", -1);
            m_shortKuts.SetState("cs450_bank1_record_replay_add_play", -1);
            m_shortKuts.SetState("cs450_bank2_record_replay_add_play", -1);
            m_shortKuts.SetState("tcs_record_replay_add_play", -1);
            m_shortKuts.SetState("gemini_bank_strip1_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("gemini_bank_strip3_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("geminijr_bank_strip1_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("tc1l_bank1_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("tc1l_bank2_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("cs8000_bank1_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("cs8000_bank2_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("cs850_bank1_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("cs850_bank2_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("cs450_bank1_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("cs450_bank2_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("tcs_record_replay_add_play_x2dur", -1);
            m_shortKuts.SetState("gemini_bank_strip1_record_replay_add_select", -1);
            m_shortKuts.SetState("gemini_bank_strip3_record_replay_add_select", -1);
            m_shortKuts.SetState("geminijr_bank_strip1_record_replay_add_select", -1);
            m_shortKuts.SetState("tc1l_bank1_record_replay_add_select", -1);
            m_shortKuts.SetState("tc1l_bank2_record_replay_add_select", -1);
            m_shortKuts.SetState("cs8000_bank1_record_replay_add_select", -1);
            m_shortKuts.SetState("cs8000_bank2_record_replay_add_select", -1);
            m_shortKuts.SetState("cs850_bank1_record_replay_add_select", -1);
            m_shortKuts.SetState("cs850_bank2_record_replay_add_select", -1);
            m_shortKuts.SetState("cs450_bank1_record_replay_add_select", -1);
            m_shortKuts.SetState("cs450_bank2_record_replay_add_select", -1);
            m_shortKuts.SetState("tcs_record_replay_add_select", -1);
            m_shortKuts.SetState("gemini_bank_strip1_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("gemini_bank_strip3_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("geminijr_bank_strip1_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("tc1l_bank1_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("tc1l_bank2_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("cs8000_bank1_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("cs8000_bank2_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("cs850_bank1_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("cs850_bank2_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("cs450_bank1_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("cs450_bank2_record_replay_add_select_x2dur", -1);
            m_shortKuts.SetState("tcs_record_replay_add_select_x2dur", -1);
            #endregion
            // Starts watching procamp and live-matte changes before the Gemini surfaces are built.
            WatchProcampAndLiveMatteChanges();

            // Four surface objects. gemini23 is bound to strip3 and strip4, and the other three to
            // strip1 and strip2, matching the per-strip lists below.
            gemini26 = new GeminiSurface("CS-gemini_26", "strip1", "strip2");
            gemini23 = new GeminiSurface("CS-gemini_23", "strip3", "strip4");
            gemini = new GeminiSurface("CS-gemini", "strip1", "strip2");
            geminijr = new GeminiSurface("CS-gemini_Jr", "strip1", "strip2");

            // Add throws ArgumentException on a duplicate key. The map is empty at this point and
            // the four strip keys are distinct, so all four adds succeed.
            GeminiSurfacesPerStrip.Add("strip1", new System.Collections.Generic.List<GeminiSurface>() { gemini26, gemini, geminijr });
            GeminiSurfacesPerStrip.Add("strip2", new System.Collections.Generic.List<GeminiSurface>() { gemini26, gemini, geminijr });
            GeminiSurfacesPerStrip.Add("strip3", new System.Collections.Generic.List<GeminiSurface>() { gemini23 });
            GeminiSurfacesPerStrip.Add("strip4", new System.Collections.Generic.List<GeminiSurface>() { gemini23 });

            // Eight product codes. The set compares with OrdinalIgnoreCase, so a lowercase code
            // such as "tc1" matches as well, and adding the same code twice just returns false.
            _productsWithNoGeminiBank3Surface.Add("TC1");
            _productsWithNoGeminiBank3Surface.Add("TCS");
            _productsWithNoGeminiBank3Surface.Add("XD410");
            _productsWithNoGeminiBank3Surface.Add("XD460");
            _productsWithNoGeminiBank3Surface.Add("XDMINI");
            _productsWithNoGeminiBank3Surface.Add("XDMINISDI");
            _productsWithNoGeminiBank3Surface.Add("XD860");
            _productsWithNoGeminiBank3Surface.Add("XD8000");

            #region MixOuts_Controls_Connection

            // Each mix-out key has its whitespace removed and is lowercased. A name that starts
            // with _mix gets suffix [0] and any other gets suffix [1]. The new name is stored, and
            // Last() then returns that same just-added entry to attach the state handler. ToList
            // runs the projection once before ForEach.
            TheMixOutNames.Select(KV => Components.UI.Controls.ControlsHelper.RemoveWhitespace(KV.Key).ToLower()).ToList().ForEach(mixout =>
            {
                string suffix = mixout.StartsWith(_mix) ? _stripe_output_crosspoint_suffix[0] : _stripe_output_crosspoint_suffix[1];
                MixOutShortCuts.Add(mixout + suffix);
                m_shortKuts.AttachToStateChange(MixOutShortCuts.Last(), HandleMixOutStateChanges);
            });

            #endregion

            // Every column's short-name change refreshes the surface display. Only the first mode
            // flag that is true is used, checked in the order Mem, Comp, DlgtStripe, Macro,
            // MacroJr. If none is set, the sources are sent. So if Mem and Macro were both true,
            // only the Mem presets would be shown.
            Components.UI.Controls.ControlsHelper.ForEach(Components.UI.Switcher.ColumnList.GetColumnList(), col => col.ShortNameChanged += (sender, args) =>
            {
                if (_cS.Mem)
                {
                    ShowMemPresets();
                }
                else if (_cS.Comp)
                {
                    ShowMaMEComps();
                }
                // Delegates for Stripes Connection to Surfaces
                else if (_cS.DlgtStripe)
                {
                    SendMAMEnames();
                }
                else if (_cS.Macro)
                {
                    // The standard and Jr macro branches differ only in the first argument. The
                    // second argument is false here, while the deferred action below passes true.
                    SendUIMacroNamesToGeminiLCDs(false, false);
                }
                else if (_cS.MacroJr)
                {
                    SendUIMacroNamesToGeminiLCDs(true, false);
                }
                else
                {
                    SendSourcesToLcds();
                }
            });
            // Modifier key changes come from the cached control-surface settings object, not from
            // the shortcut service.
            _cS.ModifierKeyChanged += new System.EventHandler<Components.UI.Services.Interfaces.Services.ModifierKeyChangedEventArgs>(OnModifierKeyChanged);

            // Sets the global bank state to 1 before GeminiDisplay runs. The per-stripe bank
            // states are set later, from the session.
            m_shortKuts.SetState("switcher_surface_bank", 1);

            GeminiDisplay();

            // Every stripe prefix gets a grab-still shortcut, and all of them share one handler.
            Components.UI.Controls.ControlsHelper.ForEach(_stripes_prefix, strip => m_shortKuts.AttachToShortcut(strip + "_grab_still", HandleStripeGrabStillsShortcut));

            // When the deferred action runs, it checks the current mode. In Macro mode it uses the
            // _gemini panel set, and in MacroJr mode the _geminiJR set. It blanks every LCD in
            // that set and only then sends the macro names. In any other mode, or when no panel
            // set is stored for that type, it does nothing.
            DeferSendUIMacroNamesToGeminiLCDs = Framework.UI.DeferredAction.Create(() =>
            {
                if (_cS.Macro)
                {
                    Components.UI.Services.Services.ControlSurfaceLCDPanels cSLCDPanels;
                    // A missing _gemini entry skips both the blanking and the send.
                    if (_cSLCDPanelsPerGeminiType.TryGetValue(_gemini, out cSLCDPanels))
                    {
                        cSLCDPanels.BlankAllLCDs();
                        SendUIMacroNamesToGeminiLCDs(false, true);
                    }
                }
                else if (_cS.MacroJr)
                {
                    Components.UI.Services.Services.ControlSurfaceLCDPanels cSLCDPanels;
                    // A missing _geminiJR entry skips both the blanking and the send.
                    if (_cSLCDPanelsPerGeminiType.TryGetValue(_geminiJR, out cSLCDPanels))
                    {
                        cSLCDPanels.BlankAllLCDs();
                        SendUIMacroNamesToGeminiLCDs(true, true);
                    }
                }
            });
            // With no current Application or no MainWindow yet, no closing handler is attached.
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
                System.Windows.Application.Current.MainWindow.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);

            // Needed to be reset on startup so stripes bank dependent shortcuts will not be filtered out on startup without sending an invalid to them ...
            m_shortKuts.SetState("gemini_bank_strip2_dskrow_select_input", 255);
            m_shortKuts.SetState("gemini_bank_strip4_dskrow_select_input", 255);
            m_shortKuts.SetState("tc1l_select_input", 255);
            m_shortKuts.SetState("cs8000_select_input", 255);
            m_shortKuts.SetState("cs850_select_input", 255);
            m_shortKuts.SetState("cs450_select_input", 255);
            m_shortKuts.SetState("tcs_a_select_input", 255);
            m_shortKuts.SetState("tcs_b_select_input", 255);

            //Retrieve last used Gemini Stripe Banks
            foreach (string Stripe in _stripes_prefix)
            {
                // Only stripes that have an entry in dictGeminiBankPerStripe are restored. Others
                // keep whatever bank state they already have.
                GeminiSurfaceBankPerStripe tmp = null;
                if (dictGeminiBankPerStripe.TryGetValue(Stripe, out tmp))
                {
                    // An empty or missing session attribute leaves StripeBank unchanged. Otherwise
                    // the text is converted with ToInteger.
                    string bank = Components.UI.Config.SessionHandler.GetSessionHandler().GetAttribute(Stripe + "_bank");
                    if (!string.IsNullOrEmpty(bank))
                        tmp.StripeBank = Components.UI.Controls.ControlsHelper.ToInteger(bank);

                    // Without individual strip support, the value is true.ToString(), which is
                    // "True", so every stripe ends up global.
                    string global = Components.UI.Switcher.Entities.Versioning.GeminiIndividualStripSupport ? Components.UI.Config.SessionHandler.GetSessionHandler().GetAttribute(Stripe + "_is_global_bank") : true.ToString();
                    //If someone changes the session file we do not want to support this fail.
                    if (!Components.UI.Switcher.Entities.Versioning.GeminiIndividualStripSupport) global = "True";
                    // bool.TryParse ignores case. If parsing fails, it sets its out value to
                    // false, so malformed text makes the stripe non-global. An empty value skips
                    // parsing and keeps the current flag. Passing IsGlobalBank by out also
                    // requires it to be a field, not a property.
                    if (!string.IsNullOrEmpty(global))
                        bool.TryParse(global, out tmp.IsGlobalBank);
                    // A non-global stripe gets its stored bank as its per-strip bank state. A
                    // global stripe is set to -1 instead.
                    if (tmp.IsGlobalBank == false)
                    {
                        m_shortKuts.SetState(Stripe + "_switcher_surface_bank", tmp.StripeBank);
                    }
                    else
                    {
                        m_shortKuts.SetState(Stripe + "_switcher_surface_bank", -1);
                    }
                }
            }
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Starts false and is not changed anywhere in this constructor.
        /// </summary>
        private bool _exiting = false;
        #endregion
        #endregion
    }
}
