/*
 * Sets up the shared data for mapping switcher mixes, outputs and virtual inputs onto Gemini
 * control-surface strips. A static constructor runs once, before the class is first used. It fills
 * TheMixOutNames with "MIX n" entries based on the product's standard-output count, then relabels
 * them from the network output configuration. It then appends "OUT n" entries for crosspoint
 * outputs and renames them whenever a crosspoint model is set. Finally it picks a first mix slot
 * from the number of virtual-input columns and passes that, with the output counts, to
 * SetupVirtualInputDelegates4GeminiCS.
 */
using Components.UI.Controls;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Framework.UI.Video.Network.Output;
using FrameWork.Versions.CLR;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Components.UI.DDR.Interfaces;
using Components.UI.Shortcuts;
using System.Windows;
using System.Linq;
using Components.UI.Switcher.Interfaces;
using Components.UI.AudioMixer;
using Framework.UI.Video;
using FrameWork.Win32Utilities;

namespace Modules.UI
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "<Pending>")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "SA1516:Elements should be separated by blank line", Justification = "<Pending>")]
    public partial class ProductSurfaceDelegate
    {
        #region const

        /// <summary>
        /// Strip count; it matches the four prefixes in _stripes_prefix and the four keys of
        /// dictGeminiBankPerStripe.
        /// </summary>
        protected const int MaxNumStrips = 4;
        protected const int NumSourcesPerLed = 8;
        protected const int NumLedsPerRow = 3;
        /// <summary>
        /// Width of one LED text field in characters; _blank_ddr_lcd is built as this many spaces,
        /// so changing this value changes that blank text too.
        /// </summary>
        protected const int MaxTextPerLed = 80;

        protected Dictionary<SurfaceBank, List<string>> _lookupDictionary;
        protected Dictionary<SurfaceBank, List<string>> _defLookupDictionary;

        protected string _currentProduct;
        //<product_dsk_uint=<product_id>:<dsk_index>, <surface_state_value>>
        protected ConcurrentDictionary<string, Dictionary<string, int>> _surfaceStateCache;
        #endregion

        /// <summary>
        /// Set when a surface selects its bank.
        /// </summary>
        private SurfaceBank _surfBank;

        /// <summary>
        /// The Gemini surfaces, built when the surface mappings are loaded.
        /// </summary>
        private GeminiSurface gemini26;
        private GeminiSurface gemini23;
        private GeminiSurface gemini;
        private GeminiSurface geminijr;
        public static bool GeminiConnected = false;
        /// <summary>
        /// Prefixes for the four strips; they are the same strings used as keys in
        /// dictGeminiBankPerStripe, so a prefix can look up its strip's bank.
        /// </summary>
        private static string[] _stripes_prefix = { "strip1", "strip2", "strip3", "strip4" };
        private static string _ac_layer_select_suffix = "_select_rowtoggle_ac_delegate_flags";
        private static string _bd_layer_select_suffix = "_select_rowtoggle_bd_delegate_flags";
        private static string dskDelegateSelect = "_select_dskrow_delegate_flags";
        private static string _rowtoggle_ac_row_named_input = "_rowtoggle_ac_row_named_input";
        private static string _rowtoggle_bd_row_named_input = "_rowtoggle_bd_row_named_input";
        private static string _dskrow_select_named_input = "_dskrow_select_named_input";
        private static string _a_row = "_a_row";
        private static string _b_row = "_b_row";
        private static string _c_row = "_c_row";
        private static string _d_row = "_d_row";
        private static string _dsk1_select = "_dsk1_select";
        private static string _dsk2_select = "_dsk2_select";
        private static string _dsk3_select = "_dsk3_select";
        private static string _dsk4_select = "_dsk4_select";
        private const string _emptyField = "     ";
        private const string _pipe = "|";
        private const string _gemini = "gemini";
        private const string _geminiJR = "geminijr";
        private static readonly string _blank_ddr_lcd = new string(' ', MaxTextPerLed);
        public static Configuration cpNetworkOutputConfiguration = new Configuration("Network.Output.configuration");

        /// <summary>
        /// Mix and output names in descending order, mix4 to mix1 and then out8 to out1; any index
        /// into this array must follow that order.
        /// </summary>
        private static readonly string[] _stripe_mix_out_middle = { "mix4", "mix3", "mix2", "mix1", "out8", "out7", "out6", "out5", "out4", "out3", "out2", "out1" };
        private static readonly string[] _stripe_output_crosspoint_suffix = { "_output_source", "_crosspoint_source" };
        private static readonly string _underline = "_";
        private static readonly string _mix = "mix";
        /// <summary>
        /// Maps UI source names to surface names with the default case-sensitive string comparer;
        /// all four color entries give the same "fx" value, so "fx" cannot be mapped back to one
        /// color.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> dictUI2SurfaceMappings = new System.Collections.Generic.Dictionary<string, string>()
        {
            {"Program", "prog"},
            {"program_clean", "progc"},
            {"Preview", "prev"},
            {"color:0", "fx"},
            {"color:1", "fx"},
            {"color:2", "fx"},
            {"color:3", "fx"},
            {"MIX 1", "mix1"},
            {"MIX 2", "mix2"},
            {"MIX 3", "mix3"},
            {"MIX 4", "mix4"},
        };
        /// <summary>
        /// One bank object per strip, keyed by the _stripes_prefix strings; it is static, so every
        /// instance shares these banks.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, GeminiSurfaceBankPerStripe> dictGeminiBankPerStripe = new System.Collections.Generic.Dictionary<string, GeminiSurfaceBankPerStripe>()
        {
            {"strip1", new GeminiSurfaceBankPerStripe()},
            {"strip2", new GeminiSurfaceBankPerStripe()},
            {"strip3", new GeminiSurfaceBankPerStripe()},
            {"strip4", new GeminiSurfaceBankPerStripe()},
        };
        /// <summary>
        /// Maps a mix or output key to its display name; the static constructor adds the "MIX n"
        /// keys first and the "OUT n" keys after them.
        /// </summary>
        public static Dictionary<string, string> TheMixOutNames = new Dictionary<string, string>();
        private static readonly string _MixFXBinIndex = "_mix_effect_bin_index";

        /// <summary>
        /// The static constructor replaces this null with an empty dictionary, so these four fields
        /// are non-null once the class is in use.
        /// </summary>
        public static Dictionary<int, int> VirtualInputsDelegatesCSLocation4Gemini = null;
        public static Dictionary<int, int> VIsDelegatesCSLocation4GeminiMAMEsPreviz = null;
        public static Dictionary<int, int> VIsDelegatesCSLocation4GeminiMIX = null;
        public static Dictionary<int, int> VIsDelegatesCSLocation4GeminiOUT = null;
        const string _get_selected_input_1 = "geminijoysticklayer1_select_input";
        const string _get_selected_input_2 = "geminijoysticklayer2_select_input";

        #region OntheFlyGeminiVirtualInputDelegates
        /// <summary>
        /// Fixed list of ten option names: v1 to v8, then previz and main.
        /// </summary>
        static readonly string[] VirtualInputsOptions = new string[]
        {
            // Fixed section
            "v1",
            "v2",
            "v3",
            "v4",
            "v5",
            "v6",
            "v7",
            "v8",
            "previz",
            "main"
        };

        // Make it a constructor function that will be intialized only once
        static ProductSurfaceDelegate()
        {
            // Field initializers have already run when this body starts, so these assignments
            // replace their null values.
            VirtualInputsDelegatesCSLocation4Gemini = new Dictionary<int, int>();
            VIsDelegatesCSLocation4GeminiMAMEsPreviz = new Dictionary<int, int>();
            VIsDelegatesCSLocation4GeminiMIX = new Dictionary<int, int>();
            VIsDelegatesCSLocation4GeminiOUT = new Dictionary<int, int>();

            // The setting comes back as text; if it is missing or not a number, TryParse leaves
            // the count at 0 and no MIX entries are added.
            var numStandardOutputs = FrameWork.Versions.CLR.Access.Setting(@"/product/num_standard_outputs");

            int num_of_standard_outputs = 0;
            int.TryParse(numStandardOutputs, out num_of_standard_outputs);

            ControlsHelper.ForEach(Enumerable.Range(0, num_of_standard_outputs), (int outIndex) =>
            {
                // Turns the 0-based range into 1-based names; a count of 2 adds "MIX 1" and "MIX
                // 2", each mapped to itself.
                ControlsHelper.AddOrUpdate(TheMixOutNames, $"MIX {outIndex + 1}", $"MIX {outIndex + 1}");
            });
            
            // Selects the network outputs whose Id matches a MIX name already present, comparing
            // with ControlsHelper.FastEquals.
            foreach (var output in cpNetworkOutputConfiguration.Outputs.Where(output => TheMixOutNames.Values.Any(mix => ControlsHelper.FastEquals(mix, output.Id))))
            {
                // IsNullOrWhiteSpace already covers the empty case, so a label of only spaces is
                // skipped and the default name stays.
                if (!string.IsNullOrEmpty(output.Label) && !string.IsNullOrWhiteSpace(output.Label))
                {
                    // The output Id is used as the key, so when it is the same string as an
                    // existing "MIX n" key, its display name is overwritten with the label.
                    ControlsHelper.AddOrUpdate(TheMixOutNames, output.Id, output.Label);
                }
            }

            // The entry count before any OUT key is added; with 4 standard outputs whose Ids match
            // existing keys it is 4. It is passed on as the offset where the OUT entries start.
            var crossPointOff = TheMixOutNames.Count;

            var numberCrosspointOutputs = FrameWork.Versions.CLR.Access.Setting(@"/product/num_crosspoint_outputs");

            int num_of_crosspoint_outputs = 0;
            // Same parsing rule as above: a missing or non-numeric setting gives 0 crosspoint
            // outputs.
            int.TryParse(numberCrosspointOutputs, out num_of_crosspoint_outputs);

            ControlsHelper.ForEach(Enumerable.Range(0, num_of_crosspoint_outputs), (int outIndex) =>
            {
                // Default OUT names, which the handler below can replace once a crosspoint model
                // is set.
                ControlsHelper.AddOrUpdate(TheMixOutNames, $"OUT {outIndex + 1}", $"OUT {outIndex + 1}");
            });

            // Runs on each CrossPointModelSet event and renames OUT entries from the model's rows.
            Switcher.CrossPointModelSet += (s, e) => {
                Switcher.CrosspointModel.Rows.ForEach(cpMod => {
                    // Row Index is 0-based, so row 0 renames "OUT 1"; a row index past the
                    // crosspoint count adds a new OUT key instead of replacing one.
                    ControlsHelper.AddOrUpdate(TheMixOutNames, $"OUT {cpMod.Index + 1}", cpMod.DisplayName);
                });
            };

            //for NumSources
            var res = ColumnList.GetColumnList().GetColumnByType(ColumnType.VirtualInput).Count;
            // With 8 M/E columns each mix layer gets 3 slots, so the first slot after the mix
            // area is 24. With any other count it is 2 per layer, giving 16.
            if (res == 8)
            {
                //3 per layer for mix-1 and mix-2
                //3 per layer for mix-3 and mix-4
                // previz and main AUX: v1..v8 for freestyle +2 + 1 blank
                int mix_0 = 24;
                // Passes the OUT offset, the crosspoint count, a column count of 8 and a first mix
                // slot of 24.
                SetupVirtualInputDelegates4GeminiCS(crossPointOff, num_of_crosspoint_outputs, res, mix_0);
            }
            else
            {
                //2 per layer for mix-1 and mix-2
                //2 per layer for mix-3 and mix-4
                //previz and main AUX: v1..v8 for freestyle +2 + 1 blank
                int mix_0 = 16;
                // Makes the same call for any other column count, including 0, with a first mix
                // slot of 16.
                SetupVirtualInputDelegates4GeminiCS(crossPointOff, num_of_crosspoint_outputs, res, mix_0);
            }
        }
        #endregion
    }
}
