/*
 * Drives a serial-attached LED display from timer-driven animation modes chosen in a lighting
 * configuration dialog. A background thread scans COM ports for a device that answers "I" with a
 * known ID and then reads its version. It then leaves a handshake reader running that sets
 * _display_ready whenever the device replies ">"; every write waits up to 50 ms for that flag and
 * clears it. Mode and option events from LightingConfigDialogModel replace or pause a one-shot
 * System.Threading.Timer, whose callback renders packed colours into side1/side2, calls
 * WriteToDisplay and reschedules itself through reset_timer unless _suspend_timer is set. The
 * public switcher, tally, mouse and gesture entry points, and the DDRs and AudioMixer properties,
 * only update shared state that the callbacks read on their next tick; the selected mode and
 * per-mode options persist as XML through the session handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.IO.Ports;
using System.Windows.Media;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

using Components.UI.Switcher;
using Components.UI.AudioMixer;
using Components.UI.Macros;
using Components.UI.DDR;
using Components.UI.RemoteStreaming;
using Components.UI.PTZ;
using Components.UI.VideoControls;

using Components.UI.Switcher.Interfaces;

using FrameWork.Win32Utilities;

using Components.UI.Config;

using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Localization;


using Switcher_Interface = Components.UI.Switcher.Interfaces;

using SystemServices = Components.UI.Services;
using EntityInterfaces = Components.UI.Services.Interfaces.Entities;

namespace Modules.UI
{
    /// <summary>
    /// All rendering paths write packed 0xRRGGBB ints into side1 and side2 and rely on
    /// WriteToDisplay to stream them. The constructor builds the mode table, palette, tally map and
    /// discovery thread only when the SerialPort object could be created; otherwise those lists
    /// stay null.
    /// </summary>
    public class LEDControl
    {
        /// <summary>
        /// Lighting mode type.
        /// </summary>
        public enum LightingMode
        {
            /// <summary>
            /// Lighting is off.
            /// </summary>
            LM_Off,

            /// <summary>
            /// Colors cycle.
            /// </summary>
            LM_ColorCycle1,

            /// <summary>
            /// Cycle of two colors.
            /// </summary>
            LM_ColorCycle2,

            /// <summary>
            /// DDR progress.
            /// </summary>
            LM_DDRProgress,

            /// <summary>
            /// VU meter.
            /// </summary>
            LM_VUMeter,

            /// <summary>
            /// Tally control.
            /// </summary>
            LM_Tally,

            /// <summary>
            /// Switcher operations.
            /// </summary>
            LM_Switcher,

            /// <summary>
            /// User Clicks
            /// </summary>
            LM_UserClicks,

            /// <summary>
            /// User Mouse
            /// </summary>
            LM_UserMouse
        }

        /// <summary>
        /// Option type.
        /// </summary>
        public enum OptionType
        {
            /// <summary>
            /// The mode takes no further value from the dialog.
            /// </summary>
            OT_None,
            /// <summary>
            /// The option is a string picked from ModeItem.optionNames, such as a DDR, VU style or
            /// input name; OnOptionChanged maps the chosen text back to an index or key.
            /// </summary>
            OT_String,
            /// <summary>
            /// The mode built with this type (UserClicks) reacts to an option named SelectedColor1
            /// in OnOptionChanged.
            /// </summary>
            OT_OneColor,
            /// <summary>
            /// The modes built with this type (ColorCycle2, UserMouse) react to options named
            /// SelectedColor2A and SelectedColor2B.
            /// </summary>
            OT_TwoColor,
            /// <summary>
            /// The mode built with this type (ColorCycle1) reacts to options SelectedColor4A to
            /// SelectedColor4D, which fill color1 to color4.
            /// </summary>
            OT_FourColor
        }

        /// <summary>
        /// Mode item data class.
        /// </summary>
        public class ModeItem
        {
            /// <summary>
            /// Name.
            /// </summary>
            public string Name { get; set; }
            
            /// <summary>
            /// Description.
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Mode.
            /// </summary>
            public LightingMode mode { get; set; }

            /// <summary>
            /// Option type.
            /// </summary>
            public OptionType optionType { get; set; }

            /// <summary>
            /// List of strings as options names.
            /// </summary>
            public List<string> optionNames { get; set; }

            /// <summary>
            /// Callbacks.
            /// </summary>
            public List<TimerCallback> modeCallback { get; set; }

            /// <summary>
            /// Mode time.
            /// </summary>
            public int modeTime { get; set; }

            /// <summary>
            /// Mode options.
            /// </summary>
            public XElement options { get; set; }
            /// <summary>
            /// Indexes into ColorSet, which the constructor fills as 7 rows of modSet (8) entries;
            /// e.g. (modSet*5)+6 = 46 is row 5, column 6, counting from zero. The count given in
            /// the mode table matches the option type: four for OT_FourColor, two for OT_TwoColor,
            /// one for OT_OneColor.
            /// </summary>
            public List<int> defaultColors { get; set; }

            /// <summary>
            /// Constructor.
            /// </summary>
            public ModeItem() { }
        }

        /// <summary>
        /// Palette entry handed to the config dialog; each entry the constructor builds carries the
        /// same localized name, so entries differ only by brush.
        /// </summary>
        public class ColorItem
        {
            public SolidColorBrush Color { get; set; }
            public string Name { get; set; }
            public ColorItem(SolidColorBrush color, string name)
            {
                this.Color = color;
                this.Name = name;
            }
            public ColorItem() { }
        }

        /// <summary>
        /// Tally record for one switcher input, stored in inputDict under its column index.
        /// </summary>
        public class TallyItem
        {
            public string InputName { get; set; }

            /// <summary>
            /// Holds only the low two bits (TallyUpdate masks with 3): tc_tally1 shows
            /// tally_prog_color for 1, tally_prev_color for 2, an alternating pattern of both for 3
            /// and dark LEDs for 0.
            /// </summary>
            public int TallyState { get; set; }
            public TallyItem() { }
        }
        /// <summary>
        /// Lighting mode list.
        /// </summary>
        public List<ModeItem> LightingModes { get; set; }

        /// <summary>
        /// 56 swatches offered by the dialog; their order matters because defaultColors are
        /// positions in this list.
        /// </summary>
        public List<ColorItem> ColorSet { get; set; }
        
        /// <summary>
        /// Current lightning mode.
        /// </summary>
        public LightingMode CurrentMode { get; set; }

        /// <summary>
        /// Timer callback index.
        /// </summary>
        public int CallbackIdx { get; set; }

        /// <summary>
        /// Assigned from outside; tc_ddr1 reads it each frame and treats null or an empty array as
        /// no playback, which leaves the progress bar at zero.
        /// </summary>
        public Components.UI.DDR.DDR[] DDRs { get; set; }

        public int TallyState { get; set; }
        /// <summary>
        /// Whether the system has finished loading.
        /// </summary>
        public bool SystemLoaded
        {
            get { return _loaded; }
            set
            {
                // Setting true blanks both strips, pauses 250 ms, then lights both logo segments.
                // The discovery thread spins on this flag for up to 5 s before scanning ports, and
                // every timer callback skips rendering while it is false.
                if(value)
                {
                    ClearDisplay();
                    Thread.Sleep(250);
                    LightLogos();
                }
                _loaded = value;
            }
        }
        
        private bool _loaded = false;

        // Global vars
        private SerialPort _serialPort = null;
        /// <summary>
        /// Times each timer callback so reset_timer can subtract render time from the next delay.
        /// </summary>
        private Stopwatch sw;

        // Timer callbacks data
        private LightingConfigDialogModel ltConfDialog = null;
        /// <summary>
        /// Column index to tally record for Source and ExtraCamera columns; while it is null
        /// TallyUpdate returns at once and tc_tally1 draws nothing.
        /// </summary>
        private Dictionary<int, TallyItem> inputDict = null;
        /// <summary>
        /// One-shot timer: it is created without a period, and each callback reschedules it through
        /// reset_timer.
        /// </summary>
        private Timer tick_timer = null;
        /// <summary>
        /// Runs ReadID during the port scan, then ReadVers during the version query.
        /// </summary>
        private Thread readThread = null;
        /// <summary>
        /// Runs ReadHandshake for the rest of the session once a display has been identified.
        /// </summary>
        private Thread readHandshakeThread = null;
        private Thread discoveryThread = null;
        private const int PORTREAD_TIMEOUT = 1000;
        /// <summary>
        /// Ints rather than bools so they can be set with Interlocked.Exchange across threads; 1
        /// asks ReadID/ReadVers to stop.
        /// </summary>
        private int _exit_readthread = 0;
        /// <summary>
        /// Set to 1 by Shutdown to end the ReadHandshake loop.
        /// </summary>
        private int _exit_handshake = 0;
        /// <summary>
        /// 1 only while a display is usable; timer callbacks render nothing otherwise, and
        /// discovery holds it at 0 while it queries the version.
        /// </summary>
        private int _display_found = 0;
        /// <summary>
        /// Starts at 1 so the first write does not wait; each write sets it to 0 and ReadHandshake
        /// restores it when the device sends "&gt;".
        /// </summary>
        private int _display_ready = 1;
        /// <summary>
        /// Filled by ReadVers with the first non-empty reply line; DiscoverLEDDisplay then strips
        /// every "~" from it.
        /// </summary>
        private string _display_Vers = String.Empty;
        /// <summary>
        /// Set by ReadID to the DeviceIDs entry that matched; DiscoverLEDDisplay switches on it to
        /// pick strip offsets.
        /// </summary>
        private string _display_ID = String.Empty;
        /// <summary>
        /// While true, reset_timer does not reschedule, so the running callback is the last one
        /// until Change is called or a new timer is created.
        /// </summary>
        private bool _suspend_timer = false;

        /// <summary>
        /// Key into inputDict for the input shown in Tally mode; 0 until a Tally option selects
        /// another.
        /// </summary>
        private int tally_input = 0;

        /// <summary>
        /// Shared source of random start positions, speeds and strengths for Wave objects.
        /// </summary>
        private Random RND = new Random();


        // Member vars
        private string[] DeviceIDs = { "~080" }; // Add additional display types by appending to this array
        /// <summary>
        /// Delay between frames in ms; replaced by the selected ModeItem.modeTime (100 or 66)
        /// whenever a timer is started.
        /// </summary>
        private int tick_time = 33;
        /// <summary>
        /// Highest strip index: each side has POS_MAX + 1 = 36 LEDs, so side1/side2 and the frame
        /// loops run from 0 to POS_MAX inclusive.
        /// </summary>
        private const int POS_MAX = 35;
        /// <summary>
        /// Together with the strip lines, these give the address layout every write uses: strip 1
        /// at 0 (36 LEDs), logo 1 at 36 (18), strip 2 at POS_MAX + LOGO_SIZE1 + 1 = 54 (36), logo 2
        /// at 90 (18).
        /// </summary>
        private const int LOGO_SIZE1 = 18;
        private const int LOGO_SIZE2 = 18;
        /// <summary>
        /// Also used as the length of one side (36) in Array.Clear calls and as the end of the
        /// four-colour gradient.
        /// </summary>
        private const int LOGO_POS1 = 36;
        private const int LOGO_POS2 = 90;
        /// <summary>
        /// Rotation added to position when WriteToDisplay reads side1/side2; DiscoverLEDDisplay
        /// sets these per device ID.
        /// </summary>
        private int start_offset1 = 17;
        private int start_offset2 = 17;
        /// <summary>
        /// When true, side2 is built as the mirror of side1 and scrolled the opposite way, so the
        /// two strips animate symmetrically.
        /// </summary>
        private bool reverse_side2 = true;
        /// <summary>
        /// Scroll offset for WriteToDisplay; tc_color_cycle4 advances it through 0..POS_MAX and
        /// OnModeChanged resets it.
        /// </summary>
        private int position = 0;

        /// <summary>
        /// Switcher flash brightness from 0 to 1: SwitcherChange sets 1 and each frame subtracts
        /// sw_fade_rate, giving 1, 0.75, 0.5, 0.25, 0.
        /// </summary>
        private double sw_flash_fade = 0;
        private const double sw_fade_rate = 0.25;
        /// <summary>
        /// While 1, tc_switcher_ops writes no frames; a fresh flash (fade == 1) sets it back to 0.
        /// </summary>
        private int sw_flash_idle = 0;
        /// <summary>
        /// Chosen by SwitcherChange; selects which fixed tally colour tc_switcher_ops scales by the
        /// fade.
        /// </summary>
        private SwFlashColor sw_flash_color;
        private enum SwFlashColor { Main = 0, Prev, ME_rowA, ME_rowB }

        /// <summary>
        /// Click flash brightness, fading by 0.25 per frame; tc_clicks sets clk_flash_idle to 1
        /// after writing a frame at 0, so the strips stop updating until the next click.
        /// </summary>
        private double clk_flash_fade = 0;
        private const double clk_fade_rate = 0.25;
        private int clk_flash_idle = 0;

        /// <summary>
        /// Mouse flash brightness, fading by 0.2 per frame, with its own idle flag used the same
        /// way as the click flash.
        /// </summary>
        private double ms_flash_fade = 0;
        private const double ms_fade_rate = 0.2;
        private int ms_flash_idle = 0;
        /// <summary>
        /// Previous mouse point; (-1, -1) means none yet, so the first event only records a
        /// position.
        /// </summary>
        private Point last_mmove;
        /// <summary>
        /// 0..1 blend factor from color1 toward color2, derived from the last mouse step.
        /// </summary>
        private double ms_speed = 0;

        /// <summary>
        /// Fraction of the clip between ClipIn and SafeClipOut that has played, recomputed by
        /// tc_ddr1 each frame.
        /// </summary>
        private double level = 0;

        /// <summary>
        /// Up to 8 moving swells for ColorCycle2; the first half of the list is drawn on side1, the
        /// rest on side2.
        /// </summary>
        private List<Wave> waves = new List<Wave>();
        /// <summary>
        /// 0 or 1 index DDRs directly; 2, the last option, means the playing clip nearest its end.
        /// </summary>
        private int ddr_mode = 0;

        /// <summary>
        /// Colour per LED as packed 0xRRGGBB, POS_MAX + 1 = 36 entries per side.
        /// </summary>
        private int[] side1 = new int[POS_MAX + 1];
        private int[] side2 = new int[POS_MAX + 1];

        /// <summary>
        /// 19 packed colours indexed by LED number in tc_vu1; the level bar itself uses indexes up
        /// to 13.
        /// </summary>
        private int[] vu_side_gradient = new int[]
        {
            0x00298a,  //0
            0x0e3993,  //1
            0x1c499d,  //2
            0x2b59a7,  //3
            0x3969b0,  //4
            0x4879ba,  //5
            0x5689c4,  //6
            0x6499cd,  //7
            0x73a9d7,  //8
            0x81b9e1,  //9
            0xf0fd50,  //10
            0xe0e748,  //11
            0xd0d03f,  //12
            0xbfb936,  //13
            0xafa22d,  //14
            0x9f8b24,  //15
            0x8e741b,  //16
            0x7e5d12,  //17
            0x6e4609,  //18
        };
        /// <summary>
        /// 36 packed colours, one per LED, for the stacked VU styles; tc_vu3 picks one entry by
        /// level and tc_vu4 scales entry 0.
        /// </summary>
        private int[] vu_full_gradient = new int[]
        {
            0x00298a,
            0x052f8d,
            0x0b3591,
            0x103b95,
            0x164198,
            0x1b479c,
            0x214da0,
            0x2654a4,
            0x2c5aa7,
            0x3160ab,
            0x3766af,
            0x3c6cb3,
            0x4272b6,
            0x4879ba,
            0x4d7fbe,
            0x5385c1,
            0x588bc5,
            0x5e91c9,
            0x6397cd,
            0x699dd0,
            0x6ea4d4,
            0x74aad8,
            0x79b0dc,
            0x7fb6df,
            0x84bce3,
            0x8ac2e7,
            0xf0fd50,
            0xe2e948,
            0xd3d440,
            0xc4c038,
            0xb6ab30,
            0xa79628,
            0x988220,
            0x8a6d18,
            0x7b5910,
            0x6c4408,
        };
        /// <summary>
        /// Working colours as {r, g, b} in 0..255. The values set here are replaced when colour
        /// options arrive, after scaling by white_bias. ColorCycle1 reads all four; ColorCycle2 and
        /// UserMouse read color1 and color2; UserClicks reads color1.
        /// </summary>
        private int[] color1 = new int[] { 0, 0, 64 };
        private int[] color2 = new int[] { 0, 0, 255 };
        private int[] color3 = new int[] { 0, 0, 64 };
        private int[] color4 = new int[] { 0, 0, 132 };

        /// <summary>
        /// Per-channel full scale read from led_cfg.xml; white_bias is each value divided by 255
        /// and scales every user-chosen colour and the logo colour.
        /// </summary>
        private int[] white_balance = new int[] { 255, 255, 255 };
        private double[] white_bias = new double[] { 1.0, 1.0, 1.0 };

        /// <summary>
        /// Fixed colours, not white-balanced, used by Tally and Switcher modes: prog for the
        /// program/main bus, prev for preview, meA/meB for the two mixer rows.
        /// </summary>
        private int[] tally_prev_color = new int[] { 25, 135, 0 };
        private int[] tally_prog_color = new int[] { 135, 25, 0 };
        private int[] tally_meA_color = new int[] { 0, 128, 128 };
        private int[] tally_meB_color = new int[] { 96, 96, 0 };
        private int[] ddr_color1 = new int[] { 0x2f, 0x60, 0x89 }; // more than 10 remaining
        private int[] ddr_color2 = new int[] { 0x81, 0x59, 0x07 }; // more than 5 remaining
        private int[] ddr_color3 = new int[] { 100,10,10 }; // almost over, flashing
        private int[] logo_color = new int[] { 0xff, 0xff, 0xff };

        /// <summary>
        /// Countdown for the DDR warning blink: flash_state toggles each time flash_count passes 0,
        /// that is every 8 frames (about 528 ms at 66 ms per frame).
        /// </summary>
        private int flash_count = 7;
        private bool flash_state = true;

        public LEDControl()
        {
            sw = Stopwatch.StartNew();

            // Assigning false skips the display writes in the setter, so this is harmless before
            // the port object exists.
            SystemLoaded = false;

            try
            {
                // The port is not opened here; DiscoverLEDDisplay sets PortName to each of
                // COM1..COM99 in turn before opening it.
                _serialPort = new SerialPort("COM1", 115200, Parity.None, 8, StopBits.One);
            }
            catch { }

            if (_serialPort != null)
            {
                // ReadLine in the reader threads blocks until a newline or this 5 s timeout; DTR
                // is asserted once the port opens.
                _serialPort.ReadTimeout = 5000;
                _serialPort.DtrEnable = true;

                // Must run before any colour option is parsed, since each parse multiplies by
                // white_bias.
                ReadWhiteBalanceConfig();

                // Discovery can take seconds per port (1.5 s pause plus about 1 s of polling), so
                // it runs on its own thread.
                discoveryThread = new Thread(DiscoverLEDDisplay);
                if (discoveryThread != null) discoveryThread.Start();

                CallbackIdx = 0;

                // Only Source and ExtraCamera columns can be tally targets; ToDictionary throws if
                // two of them share a ColumnIndex.
                List<Components.UI.Switcher.Column> items = ColumnList.GetColumnList().Where(item => item.Type == Switcher_Interface.Constants.ColumnType.Source || item.Type == Switcher_Interface.Constants.ColumnType.ExtraCamera).ToList();
                inputDict = items.Select(item => new { ColumnIndex = item.ColumnIndex, CustomLongName = item.CustomLongName }).ToDictionary(kv => kv.ColumnIndex, kv => new TallyItem{ InputName = kv.CustomLongName, TallyState = 0});

                // Palette row width: ColorSet holds 7 rows of 8, so cs = 24 is the first entry of
                // row 3.
                int modSet = 8;
                int cs = modSet * 3;

                // populate modes
                LightingModes = new List<ModeItem>()
                {
                    new ModeItem { Name = LocalizedString.GetStringResource("Off"), Description=LocalizedString.GetStringResource("NoLighting"), mode = LightingMode.LM_Off, optionType = OptionType.OT_None, modeCallback = null, modeTime = -1 },
                    new ModeItem { Name = LocalizedString.GetStringResource("ColorCycle1"), Description=LocalizedString.GetStringResource("BlendsBetweenSelectedColors"), mode = LightingMode.LM_ColorCycle1, optionType = OptionType.OT_FourColor,
                       modeCallback = new List<TimerCallback> { tc_color_cycle4 },
                       modeTime = 100,
                                   defaultColors = new List<int> { (modSet*5)+6, (modSet*3)+6, (modSet*5)+6, (modSet*4)+6 }
                    },
                    new ModeItem { Name = LocalizedString.GetStringResource("ColorCycle2"), Description=LocalizedString.GetStringResource("TwoColorWave"), mode = LightingMode.LM_ColorCycle2, optionType = OptionType.OT_TwoColor,
                       modeCallback = new List<TimerCallback> { tc_color_cycle_wave },
                       modeTime = 100,
                                   defaultColors = new List<int> { (cs)+1, (cs)+3 }
                    },
                    new ModeItem { Name = LocalizedString.GetStringResource("DDR"), Description=LocalizedString.GetStringResource("ShowsSelectedDDRClipProgress"), mode = LightingMode.LM_DDRProgress, optionType = OptionType.OT_String, optionNames = new List<string> { LocalizedString.GetStringResource("Ddr1"), LocalizedString.GetStringResource("Ddr2"),  LocalizedString.GetStringResource("NearestComplete") },
                        modeCallback = new List<TimerCallback> { tc_ddr1 },
                        modeTime = 66 },
                    new ModeItem { Name = LocalizedString.GetStringResource("VuAllCaps"), Description=LocalizedString.GetStringResource("DisplaysAudioLevels"), mode = LightingMode.LM_VUMeter, optionType = OptionType.OT_String, optionNames = new List<string> { LocalizedString.GetStringResource("Vertical"), LocalizedString.GetStringResource("Rotational"), LocalizedString.GetStringResource("Solid"), LocalizedString.GetStringResource("ZennoniaBlue") },
                       modeCallback = new List<TimerCallback> { tc_vu1, tc_vu2, tc_vu3, tc_vu4 },
                       modeTime = 66 },
                    new ModeItem { Name = LocalizedString.GetStringResource("Tally"), Description=LocalizedString.GetStringResource("DisplaysTheStateOfTheSelectedTally"), mode = LightingMode.LM_Tally, optionType = OptionType.OT_String, optionNames = inputDict.Values.Select(item => item.InputName).ToList(),
                        modeCallback = new List<TimerCallback> { tc_tally1 },
                        modeTime = 66 },
                    new ModeItem { Name = LocalizedString.GetStringResource("SwitcherOperations"), Description=LocalizedString.GetStringResource("FlashesSwitcherColorWhenOperationsArePerformed"), mode = LightingMode.LM_Switcher, optionType = OptionType.OT_None,
                        modeCallback = new List<TimerCallback> { tc_switcher_ops },
                        modeTime = 66 },
                    new ModeItem { Name = LocalizedString.GetStringResource("UserInputParenthesesClicksParentheses"), Description=LocalizedString.GetStringResource("FlashesSelectedColorWhenUserInputOperationsArePerformed"), mode = LightingMode.LM_UserClicks, optionType = OptionType.OT_OneColor,
                        modeCallback = new List<TimerCallback> { tc_clicks },
                        modeTime = 66,
                                    defaultColors = new List<int> { (cs)+6 }
                    },
                    new ModeItem { Name = LocalizedString.GetStringResource("UserInputParenthesesMouseParentheses"), Description=LocalizedString.GetStringResource("BlendsBetweenChosenColorsDependingOnTheMouseSpeed"), mode = LightingMode.LM_UserMouse, optionType = OptionType.OT_TwoColor,
                        modeCallback = new List<TimerCallback> { tc_mouse },
                        modeTime = 66,
                                    defaultColors = new List<int> { (cs)+4, (cs)+1 }
                    }
                };

                // Populate ColorSet
                ColorSet = new List<ColorItem>();
                string colorName = LocalizedString.GetStringResource("Color1");
                string[] newColors = new string[]
                {
                    "#ffffd9ff","#ffffd9d9","#ffffecd9","#ffffffd9","#ffd9ffd9","#ffd9ffff","#ffd9d9ff","#ffffffff",
                    "#ffffAEff","#ffffAEAE","#ffffD7AE","#ffffffAE","#ffAEffAE","#ffAEffff","#ff8EAEff","#ffD7D7D7",
                    "#ffff61ff","#ffff6161","#ffffb061","#ffffff61","#ff61ff61","#ff61ffff","#ff4161ff","#ffb0b0b0",
                    "#ffff00ff","#ffff0000","#ffff8000","#ffffff00","#ff00ff00","#ff00ffff","#ff0000ff","#ff808080",
                    "#ff840084","#ff840000","#ff844200","#ff848400","#ff008400","#ff008484","#ff000084","#ff424242",
                    "#ff400040","#ff400000","#ff402000","#ff404000","#ff004000","#ff004040","#ff000040","#ff202020",
                    "#ff160016","#ff160000","#ff160B00","#ff161600","#ff001600","#ff001616","#ff000016","#ff000000"
                };
                // Each string is #AARRGGBB; the same format is later sliced in OnOptionChanged, so
                // the dialog is expected to pass colours back in it.
                foreach (string aColor in newColors)
                    ColorSet.Add(new ColorItem(new BrushConverter().ConvertFrom(aColor) as SolidColorBrush, colorName));

                // Used when no saved config exists; Deserialize overwrites it with the stored
                // mode.
                CurrentMode = LightingMode.LM_ColorCycle1;
                Deserialize();

                // If mode is different from LightingMode.LM_Off then open config dialog
                if (CurrentMode != LightingMode.LM_Off)
                {
                    // Handlers are attached only while SelectedMode is assigned, so a mode or
                    // option event raised during that assignment reaches
                    // OnModeChanged/OnOptionChanged. OnModeChanged is the only code that starts a
                    // timer, so at start-up rendering begins only through that path.
                    ltConfDialog = new LightingConfigDialogModel(LightingModes, ColorSet);
                    ltConfDialog.LEDModeChanged += OnModeChanged;
                    ltConfDialog.LEDOptionChanged += OnOptionChanged;
                    foreach (var item in LightingModes)
                    {
                        if (item.mode == this.CurrentMode)
                        {
                            ltConfDialog.SelectedMode = item;
                            break;
                        }
                    }
                    // Detached again so later dialog changes act only while OpenLEDConfigWindow
                    // has its own handlers attached.
                    ltConfDialog.LEDModeChanged -= OnModeChanged;
                    ltConfDialog.LEDOptionChanged -= OnOptionChanged;
                }

                // Marks that no mouse position has been seen yet; MouseMove treats (-1, -1) as the
                // no-point case.
                last_mmove = new Point(-1, -1);

                // Macro gestures count as clicks; they only set the click fade, which has an
                // effect only while tc_clicks is the running callback.
                Components.UI.Macros.Macros.InputHandler.TriggerGestureFired += OnGestureTriggered;
            }
        }

        /// <summary>
        /// Open LEDConfig window.
        /// </summary>
        public void OpenLEDConfigWindow(IntPtr previewsWindow)
        {
            // Same wiring as the constructor, but the handlers stay attached across the OpenDialog
            // call, so any mode or option event raised before it returns is applied. They are then
            // removed and the resulting state is saved.
            ltConfDialog = new LightingConfigDialogModel(LightingModes, ColorSet);
            ltConfDialog.LEDModeChanged += OnModeChanged;
            ltConfDialog.LEDOptionChanged += OnOptionChanged;
            foreach (var item in LightingModes)
            {
                if (item.mode == this.CurrentMode)
                {
                    ltConfDialog.SelectedMode = item;
                    break;
                }
            }
            
            DialogModel.OpenDialog(ltConfDialog, Application.Current.MainWindow, ClickAwayMode.AcceptAndClose, startPosition: null, isUpperScreenVideoControlActive: false, previewsWindow: previewsWindow, isConfigPreviewsWindow: true);

            ltConfDialog.LEDModeChanged -= OnModeChanged;
            ltConfDialog.LEDOptionChanged -= OnOptionChanged;
            Serialize();
        }

        public void Shutdown()
        {
            // Order matters: rendering stops first so no callback writes after the clear, then
            // reader threads stop, then the port closes. The 500 ms pause gives an in-flight
            // callback time to finish before the timer is disposed.
            if (tick_timer != null)
            {
                _suspend_timer = true;
                Thread.Sleep(500);
                tick_timer.Dispose();
            }
            // Called without clearLogo, so only the strips go dark.
            ClearDisplay();

            // Each Join waits until that thread's loop sees its flag; ReadID and ReadVers also end
            // when the port is closed or after their one reply.
            Interlocked.Exchange(ref _exit_readthread, 1);
            if (readThread != null) readThread.Join();
            Interlocked.Exchange(ref _exit_handshake, 1);
            if (readHandshakeThread != null) readHandshakeThread.Join();

            try
            {
                if (_serialPort.IsOpen) _serialPort.Close();
            }
            catch { }
        }

        public void SwitcherChange( Dictionary<eAllSwitcherSources, int> SourcesCurrentlyChanged)
        {
            // Batches of exactly one change or more than ten are ignored; an empty dictionary
            // passes and falls through with a default key. Only the first entry's key chooses the
            // flash colour.
            if (SourcesCurrentlyChanged.Count > 10 || SourcesCurrentlyChanged.Count == 1) return;

            KeyValuePair<eAllSwitcherSources, int> firstChange = SourcesCurrentlyChanged.FirstOrDefault();
            // Outside LM_Switcher the event changes nothing; OnModeChanged also zeroes the fade on
            // entering the mode, so no stale flash shows.
            if (CurrentMode == LightingMode.LM_Switcher)
            {
                // Program and preview changes flash the matching tally colour; background sources
                // of all eight mixer rows share ME_rowA, foreground sources share ME_rowB.
                switch (firstChange.Key)
                {
                    // main bus change
                    case eAllSwitcherSources.FgmdProgram:
                        sw_flash_color = SwFlashColor.Main;
                        Interlocked.Exchange(ref sw_flash_fade, 1);
                        break;
                    // preview bus change
                    case eAllSwitcherSources.FgmdPreview:
                        sw_flash_color = SwFlashColor.Prev;
                        Interlocked.Exchange(ref sw_flash_fade, 1);
                        break;
                    // me row A manual change
                    case eAllSwitcherSources.AllMixerManualBkgdSource:
    case eAllSwitcherSources.AllMixerManual2BkgdSource:
	case eAllSwitcherSources.AllMixerManual3BkgdSource:
	case eAllSwitcherSources.AllMixerManual4BkgdSource:
                    case eAllSwitcherSources.AllMixerManual5BkgdSource:
                    case eAllSwitcherSources.AllMixerManual6BkgdSource:
                    case eAllSwitcherSources.AllMixerManual7BkgdSource:
                    case eAllSwitcherSources.AllMixerManual8BkgdSource:
                        sw_flash_color = SwFlashColor.ME_rowA;
                        Interlocked.Exchange(ref sw_flash_fade, 1);
                        break;
                    // me row B manual change
                       case eAllSwitcherSources.AllMixerManualFgdSource:
	    case eAllSwitcherSources.AllMixerManual2FgdSource:
	    case eAllSwitcherSources.AllMixerManual3FgdSource:
	    case eAllSwitcherSources.AllMixerManual4FgdSource:
                    case eAllSwitcherSources.AllMixerManual5FgdSource:
                    case eAllSwitcherSources.AllMixerManual6FgdSource:
                    case eAllSwitcherSources.AllMixerManual7FgdSource:
                    case eAllSwitcherSources.AllMixerManual8FgdSource:
                        sw_flash_color = SwFlashColor.ME_rowB;
                        Interlocked.Exchange(ref sw_flash_fade, 1);
                        break;
                }
            }
        }

        public void UserClick()
        {
            // Restarts the click flash at full brightness; tc_clicks sees fade == 1 and clears its
            // idle flag.
            Interlocked.Exchange(ref clk_flash_fade, 1);
        }

        public void MouseMove(Point mp)
        {
            // Identical points are ignored so repeated reports of a still mouse do not restart the
            // flash.
            if (mp.Equals(last_mmove)) return;

            if (last_mmove.Equals(new Point(-1, -1)))
            {
                last_mmove = mp;
            }
            else
            {
                double xd = Math.Abs(mp.X - last_mmove.X);
                double yd = Math.Abs(mp.Y - last_mmove.Y);

                last_mmove = mp;
                // The larger axis step is divided by 100 and capped at 1, so a step of 100 px or
                // more gives full color2; e.g. a step of (30, 80) gives 0.8.
                ms_speed = Math.Min(1, (Math.Max(xd, yd) / 100));
                Interlocked.Exchange(ref ms_flash_fade, 1);
            }
        }

        public void PreviewWinMouseEvent(int x, int y, int click)
        {
            // Only click == 1 counts in UserClicks mode; in UserMouse mode every event, clicks
            // included, feeds MouseMove.
            if (CurrentMode == LightingMode.LM_UserClicks && click == 1) UserClick();
            else if (CurrentMode == LightingMode.LM_UserMouse) MouseMove(new Point(x, y));
        }

        public void TallyUpdate(KeyValuePair<int, Components.UI.Switcher.SourceActive> ColumnSource)
        {
            // inputDict stays null when no SerialPort could be created; keys outside the
            // dictionary are ignored.
            if (inputDict == null) return;
            if (inputDict.ContainsKey(ColumnSource.Key))
            {
                // SourceActive is cast to int and only its low two bits are kept, the values
                // tc_tally1 distinguishes.
                int newState = (int)ColumnSource.Value & 3;
                inputDict[ColumnSource.Key].TallyState = newState;
            }
        }

        /// <summary>
        /// On Gesture triggered.
        /// </summary>
        void OnGestureTriggered(object sender, EventArgs e)
        {
            UserClick();
        }

        /// <summary>
        /// On mode changed.
        /// </summary>
        void OnModeChanged(object sender, EventArgs args)
        {
            // The old timer is retired first: suspending blocks rescheduling, the wait of two
            // frame intervals lets a running callback finish, then it is disposed and nulled so
            // later code sees no timer.
            if (tick_timer != null)
            {
                _suspend_timer = true;
                Thread.Sleep(tick_time*2);
                tick_timer.Dispose();
                tick_timer = null;
            }

            // position resets so each mode starts unscrolled. CallbackIdx resets to 0 in every
            // case except VU, which keeps the style index chosen earlier through OnOptionChanged.
            CurrentMode = ltConfDialog.SelectedMode.mode;
            position = 0;
            switch (ltConfDialog.SelectedMode.mode)
            {
                case LightingMode.LM_Off:
                    CallbackIdx = 0;
                    break;
                case LightingMode.LM_ColorCycle1:
                    position = 0;
                    // The four-colour loop is precomputed here and on colour edits;
                    // tc_color_cycle4 only scrolls it.
                    MakeFourColorGradient();
                    CallbackIdx = 0;
                    break;
                case LightingMode.LM_ColorCycle2:
                    CallbackIdx = 0;
                    break;
                case LightingMode.LM_DDRProgress:
                    CallbackIdx = 0;
                    // The warning blink restarts in its on phase with a full countdown.
                    flash_count = 7;
                    flash_state = true;
                    break;
                case LightingMode.LM_VUMeter:
                    break;
                case LightingMode.LM_Tally:
                    CallbackIdx = 0;
                    break;
                case LightingMode.LM_Switcher:
                    CallbackIdx = 0;
                    // Zeroing fade and idle means an event received before entering the mode
                    // produces no flash.
                    Interlocked.Exchange(ref sw_flash_fade, 0);
                    Interlocked.Exchange(ref sw_flash_idle, 0);
                    break;
                case LightingMode.LM_UserClicks:
                    CallbackIdx = 0;
                    Interlocked.Exchange(ref clk_flash_fade, 0);
                    Interlocked.Exchange(ref clk_flash_idle, 0);
                    break;
                case LightingMode.LM_UserMouse:
                    CallbackIdx = 0;
                    Interlocked.Exchange(ref ms_flash_fade, 0);
                    Interlocked.Exchange(ref ms_flash_idle, 0);
                    break;

                default:
                    break;
            }

            // Start a new timer based on the selected mode
            if (ltConfDialog.SelectedMode.mode != LightingMode.LM_Off)
            {
                _suspend_timer = false;
                tick_time = ltConfDialog.SelectedMode.modeTime;
                // dueTime tick_time with period Infinite fires once; continued frames depend on
                // each callback calling reset_timer. modeCallback[CallbackIdx] must be in range,
                // and only the VU mode has more than one callback.
                tick_timer = new Timer(ltConfDialog.SelectedMode.modeCallback[CallbackIdx], null, tick_time, System.Threading.Timeout.Infinite);
            }
            else
            {
                // LM_Off has no callback list, so no timer is created and the strips are blanked
                // instead.
                ClearDisplay();
            }
        }

        /// <summary>
        /// On option changed.
        /// </summary>
        void OnOptionChanged(object sender, OptionChangedEventArgs args)
        {
            // Dispatches on the dialog's selected mode, not CurrentMode. Colour edits pause the
            // timer for one frame interval, change the shared arrays, then resume it with Change;
            // VU style edits replace the timer.
            switch (ltConfDialog.SelectedMode.mode)
            {
                case LightingMode.LM_Off:
                    break;
                case LightingMode.LM_ColorCycle1:
                    if (tick_timer != null)
                    {
                        _suspend_timer = true;
                        Thread.Sleep(tick_time);
                    }
                    switch (args.Name)
                    {
                        case "SelectedColor4A":
                            try
                            {
                                // Characters 3-4, 5-6 and 7-8 of #AARRGGBB are red, green and blue
                                // in hex; the alpha pair is skipped. Each channel is then scaled
                                // by white_bias, e.g. 0xff with bias 0.75 becomes 191. A parse
                                // failure leaves channels already assigned changed and the rest as
                                // before.
                                color1[0] = Convert.ToInt32(args.Value.Substring(3, 2), 16);
                                color1[1] = Convert.ToInt32(args.Value.Substring(5, 2), 16);
                                color1[2] = Convert.ToInt32(args.Value.Substring(7, 2), 16);
                                color1[0] = (int)(color1[0] * white_bias[0]);
                                color1[1] = (int)(color1[1] * white_bias[1]);
                                color1[2] = (int)(color1[2] * white_bias[2]);
                            }
                            catch { }
                            break;
                        case "SelectedColor4B":
                            try
                            {
                                color2[0] = Convert.ToInt32(args.Value.Substring(3, 2), 16);
                                color2[1] = Convert.ToInt32(args.Value.Substring(5, 2), 16);
                                color2[2] = Convert.ToInt32(args.Value.Substring(7, 2), 16);
                                color2[0] = (int)(color2[0] * white_bias[0]);
                                color2[1] = (int)(color2[1] * white_bias[1]);
                                color2[2] = (int)(color2[2] * white_bias[2]);
                            }
                            catch { }
                            break;
                        case "SelectedColor4C":
                            try
                            {
                                color3[0] = Convert.ToInt32(args.Value.Substring(3, 2), 16);
                                color3[1] = Convert.ToInt32(args.Value.Substring(5, 2), 16);
                                color3[2] = Convert.ToInt32(args.Value.Substring(7, 2), 16);
                                color3[0] = (int)(color3[0] * white_bias[0]);
                                color3[1] = (int)(color3[1] * white_bias[1]);
                                color3[2] = (int)(color3[2] * white_bias[2]);
                            }
                            catch { }
                            break;
                        case "SelectedColor4D":
                            try
                            {
                                color4[0] = Convert.ToInt32(args.Value.Substring(3, 2), 16);
                                color4[1] = Convert.ToInt32(args.Value.Substring(5, 2), 16);
                                color4[2] = Convert.ToInt32(args.Value.Substring(7, 2), 16);
                                color4[0] = (int)(color4[0] * white_bias[0]);
                                color4[1] = (int)(color4[1] * white_bias[1]);
                                color4[2] = (int)(color4[2] * white_bias[2]);
                            }
                            catch { }
                            break;
                    }
                    // The gradient is rebuilt after any ColorCycle1 option, colour or not, before
                    // the timer resumes.
                    MakeFourColorGradient();
                    try
                    {
                        _suspend_timer = false;
                        // Change throws ObjectDisposedException if the timer has been disposed;
                        // that is absorbed and the mode simply stays paused.
                        if (tick_timer != null) tick_timer.Change(tick_time, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException) { }
                    break;
                case LightingMode.LM_ColorCycle2:
                // These modes read color1/color2 directly every frame, so nothing needs rebuilding
                // after the edit.
                case LightingMode.LM_UserMouse:
                    if (tick_timer != null)
                    {
                        _suspend_timer = true;
                        Thread.Sleep(tick_time);
                    }
                    switch (args.Name)
                    {
                        case "SelectedColor2A":
                            try
                            {
                                color1[0] = Convert.ToInt32(args.Value.Substring(3, 2), 16);
                                color1[1] = Convert.ToInt32(args.Value.Substring(5, 2), 16);
                                color1[2] = Convert.ToInt32(args.Value.Substring(7, 2), 16);
                                color1[0] = (int)(color1[0] * white_bias[0]);
                                color1[1] = (int)(color1[1] * white_bias[1]);
                                color1[2] = (int)(color1[2] * white_bias[2]);
                            }
                            catch { }
                            break;
                        case "SelectedColor2B":
                            try
                            {
                                color2[0] = Convert.ToInt32(args.Value.Substring(3, 2), 16);
                                color2[1] = Convert.ToInt32(args.Value.Substring(5, 2), 16);
                                color2[2] = Convert.ToInt32(args.Value.Substring(7, 2), 16);
                                color2[0] = (int)(color2[0] * white_bias[0]);
                                color2[1] = (int)(color2[1] * white_bias[1]);
                                color2[2] = (int)(color2[2] * white_bias[2]);
                            }
                            catch { }
                            break;
                    }
                    try
                    {
                        _suspend_timer = false;
                        if (tick_timer != null) tick_timer.Change(tick_time, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException) { }
                    break;
                case LightingMode.LM_DDRProgress:
                    // Compared with the current localized names; a value that matches none keeps
                    // the previous ddr_mode.
                    if (args.Value == LocalizedString.GetStringResource("Ddr1")) ddr_mode = 0;
                    else if (args.Value == LocalizedString.GetStringResource("Ddr2")) ddr_mode = 1;
                    else if (args.Value == LocalizedString.GetStringResource("NearestComplete")) ddr_mode = 2;
                    break;
                case LightingMode.LM_VUMeter:
                    // LightingModes[4] is the VU entry by its place in the list, so the matched
                    // option's position selects the tc_vu callback of the same index. The timer is
                    // replaced, not resumed, because a Timer's callback cannot be changed.
                    for (int i = 0; i < LightingModes[4].optionNames.Count; i++)
                    {
                        if (LightingModes[4].optionNames[i] == args.Value)
                        {
                            CallbackIdx = i;
                            if (tick_timer != null)
                            {
                                _suspend_timer = true;
                                Thread.Sleep(tick_time*2);
                                tick_timer.Dispose();
                                tick_timer = null;
                            }
                            _suspend_timer = false;
                            tick_time = ltConfDialog.SelectedMode.modeTime;
                            // A period of 0 also makes this a one-shot timer, kept going by
                            // reset_timer like the others.
                            tick_timer = new Timer(ltConfDialog.SelectedMode.modeCallback[CallbackIdx], null, tick_time, 0);
                            break;
                        }
                    }
                    break;
                case LightingMode.LM_Tally:
                    if (tick_timer != null)
                    {
                        _suspend_timer = true;
                        Thread.Sleep(tick_time);
                    }

                    // FirstOrDefault yields key 0 when no input has that name.
                    tally_input = inputDict.Where(ty => ty.Value.InputName == args.Value).Select(item => item.Key).FirstOrDefault();

                    try
                    {
                        _suspend_timer = false;
                        if (tick_timer != null) tick_timer.Change(tick_time, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException) { }
                    break;
                case LightingMode.LM_Switcher:
                    break;
                case LightingMode.LM_UserClicks:
                    if (tick_timer != null)
                    {
                        _suspend_timer = true;
                        Thread.Sleep(tick_time);
                    }
                    if (args.Name == "SelectedColor1")
                    {
                        try
                        {
                            color1[0] = Convert.ToInt32(args.Value.Substring(3, 2), 16);
                            color1[1] = Convert.ToInt32(args.Value.Substring(5, 2), 16);
                            color1[2] = Convert.ToInt32(args.Value.Substring(7, 2), 16);
                            color1[0] = (int)(color1[0] * white_bias[0]);
                            color1[1] = (int)(color1[1] * white_bias[1]);
                            color1[2] = (int)(color1[2] * white_bias[2]);
                        }
                        catch { }
                    }
                    try
                    {
                        _suspend_timer = false;
                        if (tick_timer != null) tick_timer.Change(tick_time, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException) { }
                    break;
            }
            // With Update set, the value is stored as an attribute named after the option on the
            // mode's mode_options element, which is created with the mode's Name on first use;
            // Serialize writes these elements out later.
            if (args.Update == true)
            {
                if (ltConfDialog.SelectedMode.options == null)
                    ltConfDialog.SelectedMode.options = new XElement("mode_options",
                        new XAttribute("name", ltConfDialog.SelectedMode.Name),
                        new XAttribute(args.Name, args.Value));
                else if (ltConfDialog.SelectedMode.options.Attribute(args.Name) == null)
                    ltConfDialog.SelectedMode.options.Add(new XAttribute(args.Name, args.Value));
                else
                    ltConfDialog.SelectedMode.options.Attribute(args.Name).Value = args.Value;
            }
        }

        /// <summary>
        /// Serializes config.
        /// </summary>
        private void Serialize()
        {
            // selected mode value is stored in XML file
            XElement config = new XElement("mini_led_config", new XElement("selected_mode", ltConfDialog.SelectedMode.mode));
            // Each mode with options go to xml node
            foreach (ModeItem item in LightingModes)
                if (item.options != null)
                    config.Add(new XElement(item.options));
            // The root holds selected_mode (the enum name) plus a copy of each recorded
            // mode_options element; copying keeps the live element attached to its ModeItem.
            SessionHandler.GetSessionHandler().SetXmlElement(config, false);
        }

        /// <summary>
        /// Deserialize config.
        /// </summary>
        private void Deserialize()
        {
            XElement xml = SessionHandler.GetSessionHandler().GetXmlElement("mini_led_config");
            // No saved config leaves the constructor defaults in place.
            if (xml == null) return;
            // current mode value
            LightingMode mode = LightingMode.LM_ColorCycle1;
            // Enum.TryParse writes default(LightingMode), which is LM_Off, when the text does not
            // parse, so an unreadable value turns the lighting off; a missing element keeps
            // LM_ColorCycle1.
            if (xml.HasElement("selected_mode"))
                Enum.TryParse<LightingMode>(xml.Element("selected_mode").Value, out mode);
            CurrentMode = mode;

            // Each mode options has its own switch
            IEnumerable<XElement> nodes = xml.Elements("mode_options");
            foreach (XElement node in nodes )
            {
                // Options are matched to modes by the localized Name stored with them, so they
                // reattach only when that Name equals the current one.
                if(!node.HasAttribute("name")) continue;
                string singleName = node.Attribute("name").Value;
                foreach (ModeItem item in LightingModes)
                    if(item.Name==singleName) item.options = node;
            }
        }

        /// <summary>
        /// Reads white balance config from file, stores them in member variables.
        /// </summary>
        private void ReadWhiteBalanceConfig()
        {
            // Each user config directory is checked in order, and a later led_cfg.xml overrides
            // channels set by an earlier one. Each of r, g, b may be hex with a 0x prefix or
            // decimal; e.g. r="0xC0" gives 192 and a bias of about 0.753. Channels that are
            // missing or fail to parse keep 255 and a bias of 1.0.
            IEnumerable<string> directories = DirectoryProperties.GetDirectories(DirectoryProperties.ShortcutType.PATH_USER_CONFIG);
            foreach (string directory in directories)
            {
                string filePath = Path.GetFullPath(directory + "./led_cfg.xml");
                if (File.Exists(filePath))
                {
                    // FileShare.ReadWrite lets the file be read while another handle has it open
                    // for writing.
                    using (FileStream configXmlStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        XElement whiteBalance = XElement.Load(configXmlStream);
                        if (whiteBalance.HasElement(@"white_bal"))
                        {
                            XElement wb = whiteBalance.Element(@"white_bal");
                            if (wb.HasAttribute("r"))
                            {
                                string balanceR = wb.Attribute("r").Value;
                                if (!String.IsNullOrEmpty(balanceR))
                                {
                                    try
                                    {
                                        if (balanceR.StartsWith("0x")) white_balance[0] = Convert.ToInt32(balanceR, 16);
                                        else white_balance[0] = Convert.ToInt32(balanceR, 10);

                                        white_bias[0] = white_balance[0] / 255.0;
                                    }
                                    catch { }
                                }
                            }
                            if (wb.HasAttribute("g"))
                            {
                                string balanceG = wb.Attribute("g").Value;
                                if (!String.IsNullOrEmpty(balanceG))
                                {
                                    try
                                    {
                                        if (balanceG.StartsWith("0x")) white_balance[1] = Convert.ToInt32(balanceG, 16);
                                        else white_balance[1] = Convert.ToInt32(balanceG, 10);

                                        white_bias[1] = white_balance[1] / 255.0;
                                    }
                                    catch { }
                                }
                            }
                            if (wb.HasAttribute("b"))
                            {
                                string balanceB = wb.Attribute("b").Value;
                                if (!String.IsNullOrEmpty(balanceB))
                                {
                                    try
                                    {
                                        if (balanceB.StartsWith("0x")) white_balance[2] = Convert.ToInt32(balanceB, 16);
                                        else white_balance[2] = Convert.ToInt32(balanceB, 10);

                                        white_bias[2] = white_balance[2] / 255.0;
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Identify an attached LED display
        /// </summary>
        private void DiscoverLEDDisplay()
        {
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Discovery - wait", "LED");
            // Waits at most 5 s for SystemLoaded, then scans anyway.
            SpinWait.SpinUntil(()=>SystemLoaded, 5000);

            int writes = 4;
            int retrys = 20;

            // Tries COM1..COM99; a port that does not exist or cannot be opened throws, and the
            // catch moves on to the next number.
            for (int i = 1; i < 100; i++)
            {
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("trying com port " + i, "LED");

                try
                {
                    _serialPort.PortName = String.Format("COM{0}", i);
                    _serialPort.Open();

                    Interlocked.Exchange(ref _exit_readthread, 0);
                    Interlocked.Exchange(ref _display_found, 0);
                    readThread = new Thread(ReadID);

                    // The reader is created now but only started 1.5 s after the port opens.
                    Thread.Sleep(1500);
                    if (readThread != null) readThread.Start();

                    writes = 4;
                    retrys = 20;
                    // Up to 20 polls 50 ms apart (about 1 s); "I" is sent on the first 4, and the
                    // loop ends early once ReadID sets _display_found.
                    while (_display_found != 1 && retrys-- > 0)
                    {
                        if (_serialPort.IsOpen && writes>0)
                        {
                            writes--;
                            _serialPort.WriteLine("I");
                        }
                        Thread.Sleep(50);
                    }

                    // No matching reply: stop and join the reader, close the port, then try the
                    // next number.
                    if (_display_found != 1)
                    {
                        Interlocked.Exchange(ref _exit_readthread, 1);
                        if (readThread != null) readThread.Join();
                        if (_serialPort.IsOpen) _serialPort.Close();
                    }

                    if (_display_found == 1)
                    {
                        break;
                    }
                }
                catch { }
            }

            // After all 99 ports fail the port stays closed and _display_found stays 0, so every
            // timer callback keeps skipping its drawing.
            if (_display_found != 1)
            {
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("no display found.", "LED");
                Interlocked.Exchange(ref _exit_readthread, 1);
                return;
            }

            // Held at 0 while the version is queried so timer callbacks do not write frames while
            // reply lines are being read.
            Interlocked.Exchange(ref _display_found, 0);
            Thread.Sleep(50);

            Interlocked.Exchange(ref _exit_readthread, 0);
            readThread = new Thread(ReadVers);
            if (readThread != null) readThread.Start();

            writes = 4;
            retrys = 20;
            // Same polling scheme with "V"; if nothing arrives within about 1 s, _display_Vers
            // stays empty.
            while (String.IsNullOrEmpty(_display_Vers) && retrys-- > 0)
            {
                if (_serialPort.IsOpen && writes > 0)
                {
                    writes--;
                    _serialPort.WriteLine("V");
                }
                Thread.Sleep(50);
            }
            _display_Vers = _display_Vers.Replace("~", String.Empty);

            // Per-device strip offsets; unlisted IDs keep the field values already set.
            switch (_display_ID)
            {
                case "~080":
                    start_offset1 = 17;
                    start_offset2 = 17;

                    break;

                default:
                    break;
            }

            Interlocked.Exchange(ref _display_found, 1);

            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(String.Format("found on port {0} ID: {1} firmware version: {2}", _serialPort.PortName, _display_ID, _display_Vers), "LED");

            // From here the handshake reader handles all incoming lines; setting _exit_readthread
            // ends ReadVers if it is still waiting.
            readHandshakeThread = new Thread(ReadHandshake);
            readHandshakeThread.Start();

            Interlocked.Exchange(ref _exit_readthread, 1);
        }

        /// <summary>
        /// Read thread - Checks serial port buffer for bytes. If found their are read and checked against the known display IDs.
        /// </summary>
        private void ReadID()
        {
            String temp = String.Empty;

            while (_exit_readthread != 1)
            {
                try
                {
                    if (_serialPort.IsOpen)
                    {
                        if (_serialPort.BytesToRead > 0)
                        {
                            // ReadLine waits for a full line or the 5 s timeout; a timeout or port
                            // error is swallowed by the catch and the loop tries again.
                            temp = _serialPort.ReadLine().Replace("\r", "");

                            if (!String.IsNullOrEmpty(temp))
                            {
                                if (temp.StartsWith("~"))
                                {
                                    foreach (String id in DeviceIDs)
                                    {
                                        // Only an exact match with a DeviceIDs entry counts; other
                                        // "~" lines are ignored.
                                        if (temp == id)
                                        {
                                            Interlocked.Exchange(ref _display_found, 1);
                                            _display_ID = temp;
                                            break;
                                        }
                                    }
                                }
                                if (_display_found == 1)
                                {
                                    break;
                                }
                            }
                        }
                        Thread.Sleep(1);
                    }
                    else return;
                }
                catch { }
            }

            try
            {
                // Drains the remaining lines so the next reader starts with an empty buffer.
                if (_serialPort.IsOpen) while (_serialPort.BytesToRead > 0) temp = _serialPort.ReadLine();
            }
            catch { }

        }

        private void ReadVers()
        {
            String temp = String.Empty;

            while (_exit_readthread != 1)
            {
                try
                {
                    if (_serialPort.IsOpen)
                    {
                        if (_serialPort.BytesToRead > 0)
                        {
                            temp = _serialPort.ReadLine().Replace("\r", "");

                            if (!String.IsNullOrEmpty(temp))
                            {
                                // The first non-empty line is taken as the version whatever its
                                // content; the rest of the buffer is discarded and the thread
                                // ends.
                                _display_Vers = temp;
                                while (_serialPort.BytesToRead > 0) temp = _serialPort.ReadLine();
                                return;
                            }
                        }
                        Thread.Sleep(1);
                    }
                    else return;
                }
                catch { }
            }
        }

        private void ReadHandshake()
        {
            while (_exit_handshake != 1)
            {
                try
                {
                    String temp = String.Empty;

                    if (_serialPort.IsOpen)
                    {
                        int toread = _serialPort.BytesToRead;
                        if (_serialPort.BytesToRead > 0)
                        {
                            temp = _serialPort.ReadLine().Replace("\r", "");

                            if (!String.IsNullOrEmpty(temp))
                            {
                                // ">" is the ready reply that lets the next write go without
                                // waiting; any other line is only logged.
                                if (temp == ">")
                                {
                                    Interlocked.Exchange(ref _display_ready, 1);
                                }
                                else FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Msg: " + temp, "LED");
                            }
                        }
                        Thread.Sleep(1);
                    }
                    else return;
                }
                catch { }
            }
        }

        /// <summary>
        /// Fills Dest[start..end) with a linear blend from Color1 toward Color2, packed as
        /// 0xRRGGBB. adj is always i - start here, so fade runs 0, 1/n, ..., (n-1)/n and the last
        /// entry stops one step short of Color2; e.g. start 0, end 9 ends at 8/9. end must be
        /// greater than start.
        /// </summary>
        private void LerpRange(int[] Color1, int[] Color2, int[] Dest, int start, int end)
        {
            double range = 1.0 / (end - start);

            for (int i = start; i < end; i++)
            {
                int adj = (i - start) % (end - start);
                double fade = adj * range;
                Dest[i] = (Color1[0] + (int)((Color2[0] - Color1[0]) * fade)) << 16;
                Dest[i] += (Color1[1] + (int)((Color2[1] - Color1[1]) * fade)) << 8;
                Dest[i] += Color1[2] + (int)((Color2[2] - Color1[2]) * fade);

            }
        }

        /// <summary>
        /// Blends Color1 into the colours already in Dest: at start fade 0 gives pure Color1,
        /// rising toward the existing colour at the end. Indexes wrap modulo POS_MAX.
        /// </summary>
        private void LerpRange(int[] Color1, int[] Dest, int start, int end)
        {
            double range = 1.0 / (end - start);

            for (int i = start; i < end; i++)
            {
                int ofs = i % POS_MAX;
                int[] tempDest = new int[] { (Dest[ofs] & 0xff0000) >> 16, (Dest[ofs] & 0x00ff00) >> 8, (Dest[ofs] & 0x0000ff) };

                int adj = (i - start) % (end - start);
                double fade = adj * range;

                Dest[ofs] = (Color1[0] + (int)((tempDest[0] - Color1[0]) * fade)) << 16;
                Dest[ofs] += (Color1[1] + (int)((tempDest[1] - Color1[1]) * fade)) << 8;
                Dest[ofs] += Color1[2] + (int)((tempDest[2] - Color1[2]) * fade);
            }
        }

        /// <summary>
        /// Draws a symmetric swell of Color1 over Dest, centred on start, len LEDs to each side,
        /// wrapping around the strip. fade = adj * max / len + (1 - max), and fade 1 keeps the
        /// existing colour. E.g. max 0.8, len 8: the centre gets fade 0.2 (80% Color1) and fade
        /// climbs by 0.1 per LED outward. max must stay within 0..1 for fade to stay in range.
        /// </summary>
        private void Swell(int[] Color1, int[] Dest, double max, int start, int len)
        {
            double range = max / len;

            for (int i = start; i < start + len; i++)
            {
                // Mirror of i about start, 2 * start - i; a negative result wraps by adding
                // POS_MAX, e.g. start 2, i 5 gives -1 and then 34.
                int io = start + (start - i);

                if (io < 0) io = POS_MAX + io;

                int ofs = io % POS_MAX;
                int pos = i % POS_MAX;

                int[] tempDestA = new int[] { (Dest[pos] & 0xff0000) >> 16, (Dest[pos] & 0x00ff00) >> 8, (Dest[pos] & 0x0000ff) };
                int[] tempDestB = new int[] { (Dest[ofs] & 0xff0000) >> 16, (Dest[ofs] & 0x00ff00) >> 8, (Dest[ofs] & 0x0000ff) };

                int adj = (i - start) % len;
                double fade = (adj * range) + (1.0f - max);

                Dest[pos] = ((Color1[0] + (int)((tempDestA[0] - Color1[0]) * fade)) << 16);
                Dest[pos] += (Color1[1] + (int)((tempDestA[1] - Color1[1]) * fade)) << 8;
                Dest[pos] += (Color1[2] + (int)((tempDestA[2] - Color1[2]) * fade));

                // The centre LED is its own mirror, so it is blended only once.
                if (i != start)
                {
                    Dest[ofs] = ((Color1[0] + (int)((tempDestB[0] - Color1[0]) * fade)) << 16);
                    Dest[ofs] += (Color1[1] + (int)((tempDestB[1] - Color1[1]) * fade)) << 8;
                    Dest[ofs] += (Color1[2] + (int)((tempDestB[2] - Color1[2]) * fade));
                }
            }
        }

        /// <summary>
        /// Builds one 36-step loop: color1 to color2 over 0..8, color2 to color3 over 9..17, color3
        /// to color4 over 18..26 and color4 back to color1 over 27..35, so the end flows into the
        /// start when scrolled.
        /// </summary>
        private void MakeFourColorGradient()
        {
            LerpRange(color1, color2, side1, 0, LOGO_SIZE1 / 2);
            LerpRange(color2, color3, side1, LOGO_SIZE1 / 2, LOGO_SIZE1);

            LerpRange(color3, color4, side1, LOGO_SIZE1, LOGO_SIZE1 + (LOGO_SIZE2 / 2));
            LerpRange(color4, color1, side1, LOGO_SIZE1 + (LOGO_SIZE2 / 2), LOGO_POS1);

            // Cloned so that reversing side2 does not reorder side1.
            side2 = (int[])side1.Clone();

            if (reverse_side2) Array.Reverse(side2);
        }

        /// <summary>
        /// Read by the VU getters each frame; while null they report the silence floor.
        /// </summary>
        public EntityInterfaces.IConfiguresAudioOutputs AudioMixer { get => _audioMixer; set { _audioMixer = value; } }
	private EntityInterfaces.IConfiguresAudioOutputs _audioMixer;
        /// <summary>
        /// Returns the larger of the two values stored under "master", or -59.8 when there is no
        /// mixer, no such key, or the lookup throws. The VU callbacks treat -59.8 as silence and
        /// map -60..+20 onto 0..1.
        /// </summary>
        private double GetVULevel()
        {
            double vu_level = -59.8;
            try
            {
                if (AudioMixer != null)
                    if (AudioMixer.VuLookup.ContainsKey(@"master"))
                        vu_level = Math.Max(AudioMixer.VuLookup[@"master"].Item1, AudioMixer.VuLookup[@"master"].Item2);
            }
            catch { }
            return vu_level;
        }
        /// <summary>
        /// Same lookup as GetVULevel but only Item1.
        /// </summary>
        private double GetRVULevel()
        {
            double vu_level = -59.8;
            try
            {
                if (AudioMixer != null)
                    if (AudioMixer.VuLookup.ContainsKey(@"master")) vu_level = AudioMixer.VuLookup[@"master"].Item1;
            }
            catch { }
            return vu_level;
        }
        /// <summary>
        /// Same lookup as GetVULevel but only Item2.
        /// </summary>
        private double GetLVULevel()
        {
            double vu_level = -59.8;
            try
            {
                if (AudioMixer != null)
                    if (AudioMixer.VuLookup.ContainsKey(@"master")) vu_level = AudioMixer.VuLookup[@"master"].Item2;
            }
            catch { }
            return vu_level;
        }

        /// <summary>
        /// Fills both logo segments with logo_color scaled by white_bias, e.g. a bias of 0.75 gives
        /// 191 (0xBF) per channel. Each line is "90", start and length as two hex digits each, then
        /// six hex digits per LED, so logo 1 begins "902412" and logo 2 "905A12".
        /// </summary>
        private void LightLogos()
        {
            int res = 0;

            res = (int)(logo_color[0] * white_bias[0]) << 16;
            res += (int)(logo_color[1] * white_bias[1]) << 8;
            res += (int)(logo_color[2] * white_bias[2]);

            String dataLine = String.Format("90{0,2:X02}{1,2:X02}", LOGO_POS1, LOGO_SIZE1);

            for(int i=0;i<LOGO_SIZE1;i++)
                dataLine += String.Format("{0,6:X06}", res);

            try
            {
                // Waits at most 50 ms for the device's ">" after the previous line, then clears
                // the flag and sends whether it arrived or not.
                SpinWait.SpinUntil(() => _display_ready == 1, 50);
                Interlocked.Exchange(ref _display_ready, 0);
                if (_serialPort.IsOpen) _serialPort.WriteLine(dataLine);
            }
            catch { }

            dataLine = String.Format("90{0,2:X02}{1,2:X02}", LOGO_POS2, LOGO_SIZE2);

            for (int i = 0; i < LOGO_SIZE2; i++)
                dataLine += String.Format("{0,6:X06}", res);

            try
            {
                SpinWait.SpinUntil(() => _display_ready == 1, 50);
                Interlocked.Exchange(ref _display_ready, 0);
                if (_serialPort.IsOpen) _serialPort.WriteLine(dataLine);
            }
            catch { }

        }
        /// <summary>
        /// Sends both strip lines: "900024" (start 0, 36 LEDs) and "903624" (start 54, 36 LEDs),
        /// each followed by 36 packed colours in hex.
        /// </summary>
        private void WriteToDisplay()
        {
            long start = sw.ElapsedMilliseconds;

            String dataLine = String.Format("9000{0,2:X02}", LOGO_POS1);
            for (int i = 0; i <= POS_MAX; i++)
            {
                // Reads side1 rotated by start_offset1 + position modulo POS_MAX; with offset 17
                // and position 0 the first LED shows side1[17] and i = 18 wraps to side1[0].
                int pos = (start_offset1 + position + i) % POS_MAX;
                dataLine += String.Format("{0,6:X06}", side1[pos]);
            }

            try
            {
                SpinWait.SpinUntil(() => _display_ready == 1, 50);
                Interlocked.Exchange(ref _display_ready, 0);
                if (_serialPort.IsOpen) _serialPort.WriteLine(dataLine);
            }
            catch { }

            dataLine = String.Format("90{0,2:X02}{1,2:X02}", POS_MAX + LOGO_SIZE1 + 1, LOGO_POS1);
            for (int i = 0; i <= POS_MAX; i++)
            {
                int pos = (start_offset2 + position + i) % POS_MAX;
                // (POS_MAX + start_offset2 - position + i) % POS_MAX moves the read window
                // backward as position grows, so side2 scrolls the other way; adding POS_MAX keeps
                // the sum non-negative for position up to POS_MAX.
                if(reverse_side2) pos = (POS_MAX + start_offset2 - position + i) % POS_MAX;
                dataLine += String.Format("{0,6:X06}", side2[pos]);
            }

            try
            {
                SpinWait.SpinUntil(() => _display_ready == 1, 50);
                Interlocked.Exchange(ref _display_ready, 0);
                if (_serialPort.IsOpen) _serialPort.WriteLine(dataLine);
            }
            catch { }


            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;
        }

        /// <summary>
        /// Blanks both strip segments; the logo segments are cleared only when clearLogo is true,
        /// and the calls in this class use the default, so logos stay lit.
        /// </summary>
        private void ClearDisplay(bool clearLogo = false)
        {
            String dataLine = String.Format("9000{0,2:X02}", LOGO_POS1);
            for (int i = 0; i <= POS_MAX; i++)
                dataLine += "000000";

            try
            {
                SpinWait.SpinUntil(() => _display_ready == 1, 50);
                Interlocked.Exchange(ref _display_ready, 0);
                if (_serialPort.IsOpen) _serialPort.WriteLine(dataLine);
            }
            catch { }

            if (clearLogo)
            {
                dataLine = String.Format("90{0,2:X02}{1,2:X02}", LOGO_POS1, LOGO_SIZE1);
                for (int i = 0; i < LOGO_SIZE1; i++) dataLine += "000000";
                try
                {
                    SpinWait.SpinUntil(() => _display_ready == 1, 50);
                    Interlocked.Exchange(ref _display_ready, 0);
                    if (_serialPort.IsOpen) _serialPort.WriteLine(dataLine);
                }
                catch { }
            }
            dataLine = String.Format("90{0,2:X02}{1,2:X02}", POS_MAX + LOGO_SIZE1 + 1, LOGO_POS1);
            for (int i = 0; i <= POS_MAX; i++)
                dataLine += "000000";

            try
            {
                SpinWait.SpinUntil(() => _display_ready == 1, 50);
                Interlocked.Exchange(ref _display_ready, 0);
                if (_serialPort.IsOpen) _serialPort.WriteLine(dataLine);
            }
            catch { }

            if (clearLogo)
            {
                dataLine = String.Format("90{0,2:X02}{1,2:X02}", LOGO_POS2, LOGO_SIZE2);

                for (int i = 0; i < LOGO_SIZE2; i++) dataLine += "000000";

                try
                {
                    SpinWait.SpinUntil(() => _display_ready == 1, 50);
                    Interlocked.Exchange(ref _display_ready, 0);
                    if (_serialPort.IsOpen) _serialPort.WriteLine(dataLine);
                }
                catch { }
            }

        }
        private void reset_timer(long elapsed)
        {
            try
            {
                // Schedules the next tick at tick_time - 10 ms minus render time, with a 10 ms
                // floor: at 66 ms a 6 ms frame waits 50 ms and a 60 ms frame waits 10 ms. Nothing
                // is scheduled while _suspend_timer is set, and a timer disposed in between is
                // ignored.
                if (tick_timer != null && !_suspend_timer) tick_timer.Change((elapsed > tick_time - 10) ? 10 : tick_time - 10 - elapsed, Timeout.Infinite);
            }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Scrolls the precomputed gradient one step per frame; position runs 0..35 then wraps, so
        /// a full turn takes 36 frames (3.6 s at 100 ms).
        /// </summary>
        private void tc_color_cycle4(object o) // cycle between 4 different colors
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                WriteToDisplay();

                position++;
                if (position > POS_MAX) position = 0;
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            // Rescheduling happens even when nothing was drawn, so callbacks keep polling until
            // discovery finishes and SystemLoaded is true.
            reset_timer(elapsed);
        }

        private void tc_color_cycle_wave(object o) // randomly fade 'waves' of color2 over color1
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                // Redrawn from a flat color1 base each frame, so earlier swells do not accumulate.
                for (int i = 0; i <= POS_MAX; i++)
                {
                    side1[i] = color1[0] << 16;
                    side1[i] += color1[1] << 8;
                    side1[i] += color1[2];
                }
                side2 = (int[])side1.Clone();

                // One wave is added per frame until there are 8.
                if (waves.Count < 8) waves.Add(new Wave(RND));

                // waves.Count / 2 splits the list: with 5 waves, indexes 0-1 go to side1 and 2-4
                // to side2.
                for (int i = 0; i < (waves.Count / 2); i++)
                {
                    waves[i].Update();
                    int[] col2 = (int[])color2.Clone();
                    // The wave's current intensity is the swell strength and 11 * intensity_max
                    // its reach, 2 to 10 LEDs since intensity_max is between 0.25 and 1.
                    Swell(col2, side1, waves[i].intensity, waves[i].pos, (int)(11 * waves[i].intensity_max));
                    // A wave that has faded back to 0 is replaced by a new random one.
                    if (waves[i].intensity == 0)
                        waves[i] = new Wave(RND);
                }
                for (int i = (waves.Count / 2); i < waves.Count; i++)
                {
                    waves[i].Update();
                    int[] col2 = (int[])color2.Clone();
                    Swell(col2, side2, waves[i].intensity, waves[i].pos, (int)(11 * waves[i].intensity_max));
                    if (waves[i].intensity == 0)
                        waves[i] = new Wave(RND);
                }

                WriteToDisplay();
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        /// <summary>
        /// Two bars from the ends toward the middle: side1[0..17] show Item1 (GetRVULevel) and
        /// side1[18..35] Item2 (GetLVULevel), with a red segment at the middle on clipping.
        /// </summary>
        private void tc_vu1(object o) // pair of indicators for vu level control
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                double rvu_level = GetRVULevel();
                double lvu_level = GetLVULevel();

                // Maps -60..+20 onto 0..1; e.g. -20 gives 0.5.
                double rvu_percent = (rvu_level + 60.0f) / 80.0f;
                double lvu_percent = (lvu_level + 60.0f) / 80.0f;

                Array.Clear(side1, 0, LOGO_POS1);
                for (int i = 0; i < LOGO_SIZE1; i++)
                {
                    // LEDs 0-2 light on any signal above -59.8, LEDs 14-17 go red only at 19.8 or
                    // more, and the rest light while i - 2 <= (int)(11 * percent); e.g. at -20,
                    // vu_pos 5 lights LEDs 3 to 7.
                    if (i < 3) { if (rvu_level > -59.8) side1[i] = vu_side_gradient[i]; }
                    else if (i >= LOGO_SIZE1 - 4) { if (rvu_level >= 19.8) side1[i] = 0xff0000; }
                    else
                    {
                        int vu_pos = (int)(11 * rvu_percent);
                        if (i - 2 <= vu_pos) side1[i] = vu_side_gradient[i];
                    }
                }
                for (int i = LOGO_SIZE1; i <= POS_MAX; i++)
                {
                    // Equals 35 - i, mirroring the second half so i = 35 uses index 0 and i = 18
                    // uses index 17.
                    int io = (LOGO_SIZE1 - 1) - (i - (LOGO_SIZE1 - 1)) + 1;

                    if (io < 3) { if (lvu_level > -59.8) side1[i] = vu_side_gradient[io]; }
                    else if (io >= LOGO_SIZE1 - 4) { if (lvu_level >= 19.8) side1[i] = 0xff0000; }
                    else
                    {
                        int vu_pos = (int)(11 * lvu_percent);
                        if (io - 2 <= vu_pos) side1[i] = vu_side_gradient[io];
                    }
                }
                side2 = (int[])side1.Clone();
                if (reverse_side2) Array.Reverse(side2);
                WriteToDisplay();
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        private void tc_vu2(object o) // full star led stack 
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                double vu_level = GetVULevel();
                double vu_percent = (vu_level + 60.0f) / 80.0f;
                // Scales the level to 0..36 lit LEDs; e.g. -20 gives 18, lit from index 0 with the
                // matching gradient entry.
                int vu_pos = (int)(vu_percent * LOGO_POS1);
                if (vu_pos > LOGO_POS1) vu_pos = LOGO_POS1;
                Array.Clear(side1, 0, LOGO_POS1);
                for (int i = 0; i < vu_pos; i++)
                    side1[i] = vu_full_gradient[i];
                // At 19.8 or more the last LED of the side turns red.
                if (vu_level >= 19.8) side1[POS_MAX] = 0xff0000;
                side2 = (int[])side1.Clone();
                if (reverse_side2) Array.Reverse(side2);
                WriteToDisplay();
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        private void tc_vu3(object o) // solid color depending on volume
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                double vu_level = GetVULevel();
                double vu_percent = (vu_level + 60.0f) / 80.0f;

                // Picks one gradient entry for the whole strip; e.g. -20 gives 0.5 * 35 = 17.
                int vu_pos = (int)(vu_percent * POS_MAX);

                if (vu_pos > POS_MAX) vu_pos = POS_MAX;

                if (vu_level > -59.8)
                {
                    for (int i = 0; i <= POS_MAX; i++)
                    {
                        side1[i] = vu_full_gradient[vu_pos];
                        if (vu_level >= 19.8) side1[i] = 0xff0000;
                    }
                }
                else Array.Clear(side1, 0, side1.Length);

                side2 = (int[])side1.Clone();
                WriteToDisplay();
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        private void tc_vu4(object o) // blue global output indicator
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                double vu_level = GetVULevel();
                double vu_percent = (vu_level + 60.0f) / 80.0f;

                if (vu_level > -59.8)
                {
                    // Splits the first gradient entry into channels so each can be dimmed by the
                    // level fraction; at -20 every LED shows it at half brightness, and clipping
                    // turns all LEDs red.
                    int[] temp = new int[3] { (vu_full_gradient[0] & (0xff0000)) >> 16, (vu_full_gradient[0] & (0x00ff00)) >> 8, (vu_full_gradient[0] & (0x0000ff)) };

                    for (int i = 0; i <= POS_MAX; i++)
                    {
                        side1[i] = ((int)(temp[0] * vu_percent)) << 16;
                        side1[i] += ((int)(temp[1] * vu_percent)) << 8;
                        side1[i] += ((int)(temp[2] * vu_percent));
                        if (vu_level >= 19.8) side1[i] = 0xff0000;

                    }

                }
                else Array.Clear(side1, 0, side1.Length);

                side2 = (int[])side1.Clone();
                WriteToDisplay();
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        private void tc_tally1(object o) // show the tally state of the selected input
        {
            long start = sw.ElapsedMilliseconds;
            // inputDict must exist for the tally lookup below.
            if (_display_found == 1 && inputDict != null && SystemLoaded)
            {
                bool state = true;

                int res_prev = 0;
                int res_prog = 0;

                res_prev += (tally_prev_color[0]) << 16;
                res_prev += (tally_prev_color[1]) << 8;
                res_prev += tally_prev_color[2];

                res_prog += (tally_prog_color[0]) << 16;
                res_prog += (tally_prog_color[1]) << 8;
                res_prog += tally_prog_color[2];

                for (int i = 0; i <= POS_MAX; i++)
                {
                    if ((inputDict[tally_input].TallyState & 3) == 2) side1[i] = res_prev;
                    else if ((inputDict[tally_input].TallyState & 3) == 1) side1[i] = res_prog;
                    else if ((inputDict[tally_input].TallyState & 3) == 3)
                    {
                        // State flips at each even index, so state 3 alternates pairs of LEDs: 0-1
                        // program colour, 2-3 preview colour, and so on.
                        if (i % 2 == 0) state = !state;
                        if (state) side1[i] = res_prev;
                        else side1[i] = res_prog;
                    }
                    else
                        side1[i] = 0;
                }

                side2 = (int[])side1.Clone();
                if (reverse_side2) Array.Reverse(side2);
                WriteToDisplay();
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        private void tc_ddr1(object o) // DDR clip progress
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                double Pos = 0;
                double InPos = 0;
                double OutPos = 0;

                double RemainTime = 0;

                if (DDRs != null && DDRs.Length != 0)
                {
                    int ddr_id = ddr_mode;

                    // The last option (index 2 of 3) picks, among DDRs whose clip is playing and
                    // not paused, the one with the least SafeClipOut - CurrentTime; ddr_id stays
                    // -1 if there is none.
                    if (ddr_mode == LightingModes[3].optionNames.Count - 1) // nearest complete mode
                    {
                        ddr_id = -1;
                        double most_remaining = Double.MaxValue;
                        for (int i = 0; i < DDRs.Length; i++)
                        {
                            if (DDRs[i].Model.PlayingPreset != null && DDRs[i].Model.PlayingPreset.PlayingClip != null && !DDRs[i].Model.PlayingPreset.PlayingClip.IsPaused)
                            {
                                RemainTime = DDRs[i].Model.PlayingPreset.PlayingClip.SafeClipOut - DDRs[i].Model.PlayingPreset.CurrentTime;
                                if (RemainTime < most_remaining)
                                {
                                    most_remaining = RemainTime;
                                    ddr_id = i;
                                }
                            }
                        }
                    }

                    // For ddr_mode 0 or 1 the mode number itself is the DDRs index.
                    if (ddr_id >= 0 && DDRs[ddr_id].Model.PlayingPreset != null && DDRs[ddr_id].Model.PlayingPreset.PlayingClip != null)
                    {
                        Pos = DDRs[ddr_id].Model.PlayingPreset.CurrentTime;
                        InPos = DDRs[ddr_id].Model.PlayingPreset.PlayingClip.ClipIn;
                        OutPos = DDRs[ddr_id].Model.PlayingPreset.PlayingClip.SafeClipOut;
                        RemainTime = OutPos - Pos;
                    }
                }

                // Progress is (Pos - InPos) / (OutPos - InPos); with no clip all values are 0 and
                // the bar is empty.
                if (Pos <= InPos) level = 0;
                else level = (Pos - InPos) / (OutPos - InPos);

                // Whole LEDs lit from each end; e.g. level 0.52 gives (int)(18 * 0.52) = 9.
                int LEDs = (int)((LOGO_SIZE1) * level);

                double gap = (1.0 / LOGO_SIZE1) * LEDs;
                // Fraction of the next LED, used to dim it: at level 0.52 it is 0.36, so LED 9
                // shows the colour at 36%.
                double gapPercent = (level - gap) / (1.0 / LOGO_SIZE1);

                Array.Clear(side1, 0, LOGO_POS1);

                int fade_color = 0;
                int c1;

                // Colour follows the remaining time, in the units of CurrentTime: over 10 uses
                // ddr_color1, over 5 ddr_color2, otherwise ddr_color3 blinking.
                if (RemainTime > 10)
                {
                    c1 = ddr_color1[0] << 16;
                    c1 += ddr_color1[1] << 8;
                    c1 += ddr_color1[2];

                    fade_color = ((int)(ddr_color1[0] * gapPercent)) << 16;
                    fade_color += ((int)(ddr_color1[1] * gapPercent)) << 8;
                    fade_color += ((int)(ddr_color1[2] * gapPercent));
                 }
                 else if (RemainTime > 5)
                 {
                    c1 = ddr_color2[0] << 16;
                    c1 += ddr_color2[1] << 8;
                    c1 += ddr_color2[2];

                    fade_color = ((int)(ddr_color2[0] * gapPercent)) << 16;
                    fade_color += ((int)(ddr_color2[1] * gapPercent)) << 8;
                    fade_color += ((int)(ddr_color2[2] * gapPercent));
                }
                else // flash warning
                {
                    // In the off phase c1 is 0 and fade_color stays 0, so the whole bar goes dark.
                    if (flash_count-- == 0)
                    {
                        flash_state = !flash_state;
                        flash_count = 7;
                    }

                    if (flash_state)
                    {
                        c1 = ddr_color3[0] << 16;
                        c1 += ddr_color3[1] << 8;
                        c1 += ddr_color3[2];

                        fade_color = ((int)(ddr_color3[0] * gapPercent)) << 16;
                        fade_color += ((int)(ddr_color3[1] * gapPercent)) << 8;
                        fade_color += ((int)(ddr_color3[2] * gapPercent));
                    }
                    else c1 = 0;
                }

                // The bar grows inward from both ends: indexes 0..LEDs-1 and 35 down to 36 - LEDs,
                // with the dimmed LED just inside each run.
                for (int i = 0; i < LEDs; i++)
                    side1[i] = c1;

                side1[LEDs] = fade_color;

                for (int i = POS_MAX; i > POS_MAX - LEDs; i--)
                    side1[i] =  c1;
                side1[POS_MAX-LEDs] = fade_color;

                side2 = (int[])side1.Clone();
                if (reverse_side2) Array.Reverse(side2);
                WriteToDisplay();
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        private void tc_switcher_ops(object o) // flashes for switcher ops
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                int submit = 0;

                // A fresh flash (fade == 1) clears the idle flag so frames are written again.
                if (sw_flash_fade == 1) Interlocked.Exchange(ref sw_flash_idle, 0);

                if (sw_flash_idle != 1)
                {
                    switch (sw_flash_color)
                    {
                        case SwFlashColor.Main:
                            submit += ((int)(tally_prog_color[0] * sw_flash_fade)) << 16;
                            submit += ((int)(tally_prog_color[1] * sw_flash_fade)) << 8;
                            submit += ((int)(tally_prog_color[2] * sw_flash_fade));
                            break;
                        case SwFlashColor.Prev:
                            submit += ((int)(tally_prev_color[0] * sw_flash_fade)) << 16;
                            submit += ((int)(tally_prev_color[1] * sw_flash_fade)) << 8;
                            submit += ((int)(tally_prev_color[2] * sw_flash_fade));
                            break;
                        case SwFlashColor.ME_rowA:
                            submit += ((int)(tally_meA_color[0] * sw_flash_fade)) << 16;
                            submit += ((int)(tally_meA_color[1] * sw_flash_fade)) << 8;
                            submit += ((int)(tally_meA_color[2] * sw_flash_fade));
                            break;
                        case SwFlashColor.ME_rowB:
                            submit += ((int)(tally_meB_color[0] * sw_flash_fade)) << 16;
                            submit += ((int)(tally_meB_color[1] * sw_flash_fade)) << 8;
                            submit += ((int)(tally_meB_color[2] * sw_flash_fade));
                            break;
                    }

                    for (int i = 0; i <= POS_MAX; i++)
                        side1[i] = submit;

                    side2 = (int[])side1.Clone();
                    WriteToDisplay();

                    if (sw_flash_fade == 0) Interlocked.Exchange(ref sw_flash_idle, 0);
                    // Brightness steps down by 0.25 per frame and is held at 0.
                    Interlocked.Exchange(ref sw_flash_fade, sw_flash_fade -= sw_fade_rate);
                    if (sw_flash_fade < 0) Interlocked.Exchange(ref sw_flash_fade, 0);

                }
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        private void tc_clicks(object o) // flash for user input
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                int submit = 0;

                submit += ((int)(color1[0] * clk_flash_fade)) << 16;
                submit += ((int)(color1[1] * clk_flash_fade)) << 8;
                submit += ((int)(color1[2] * clk_flash_fade));

                // A fresh click clears the idle flag; the colour above is already scaled by the
                // current fade.
                if (clk_flash_fade == 1) Interlocked.Exchange(ref clk_flash_idle, 0);

                if (clk_flash_idle != 1)
                {
                    for (int i = 0; i <= POS_MAX; i++)
                        side1[i] = submit;

                    side2 = (int[])side1.Clone();
                    WriteToDisplay();

                    // After writing a frame at fade 0 the mode goes idle and stops writing until
                    // the next click.
                    if (clk_flash_fade == 0) Interlocked.Exchange(ref clk_flash_idle, 1);
                    Interlocked.Exchange(ref clk_flash_fade, clk_flash_fade -= clk_fade_rate);
                    if (clk_flash_fade < 0) Interlocked.Exchange(ref clk_flash_fade, 0);
                }
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }

        private void tc_mouse(object o) // swell color with user mouse speed
        {
            long start = sw.ElapsedMilliseconds;

            if (_display_found == 1 && SystemLoaded)
            {
                int submit = 0;
                // Blends color1 toward color2 by mouse speed, then dims by the fade; e.g. blue 64
                // to 255 at speed 0.5 gives 64 + 95 = 159 at full fade.
                submit = (int)((color1[0] + (int)((color2[0] - color1[0]) * ms_speed)) * ms_flash_fade) << 16;
                submit += (int)((color1[1] + (int)((color2[1] - color1[1]) * ms_speed)) * ms_flash_fade) << 8;
                submit += (int)((color1[2] + (int)((color2[2] - color1[2]) * ms_speed)) * ms_flash_fade);

                if (ms_flash_fade == 1) Interlocked.Exchange(ref ms_flash_idle, 0);

                if (ms_flash_idle != 1)
                {
                    for (int i = 0; i <= POS_MAX; i++)
                        side1[i] = submit;

                    side2 = (int[])side1.Clone();
                    WriteToDisplay();

                    // Marks idle once a frame at 0 has been written; the < 0 clamp below holds the
                    // fade at exactly 0 so this test can match.
                    if (ms_flash_fade == 0) Interlocked.Exchange(ref ms_flash_idle, 1);
                    Interlocked.Exchange(ref ms_flash_fade, ms_flash_fade -= ms_fade_rate);
                    if (ms_flash_fade < 0) Interlocked.Exchange(ref ms_flash_fade, 0);
                }
            }

            long stop = sw.ElapsedMilliseconds;
            long elapsed = stop - start;

            reset_timer(elapsed);
        }


        /// <summary>
        /// One moving swell for ColorSwell: a fractional position drifting by dir each frame and an
        /// intensity that rises by inc to intensity_max, then falls back to 0.
        /// </summary>
        public class Wave
        {
            public Wave(Random random)
            {
                // Start position is 0..35, since Next excludes its upper bound.
                position = random.Next(0, LOGO_POS1);
                // Drift speed is under 0.5 LED per frame, negated half of the time.
                dir = random.NextDouble() / 2;
                if (random.NextDouble() > 0.5) dir *= -1;

                intensity_max = random.NextDouble();

                // Floored at 0.25 so every wave reaches at least 2 LEDs in each direction.
                if (intensity_max < 0.25) intensity_max = 0.25;

                intensity = 0.005;
                // Rise per frame is under 0.125; the same amount is subtracted on the way down.
                inc = random.NextDouble() / 8;
            }
            public void Update()
            {
                position += dir;
                // Wraps to the other end of the strip when it moves past either end.
                if (position > POS_MAX) position = 0;
                if (position < 0f) position = POS_MAX;

                intensity += inc;
                // At the peak the intensity is clamped and inc reverses, so the wave starts
                // fading.
                if (intensity >= intensity_max)
                {
                    intensity = intensity_max;
                    inc = -inc;
                }
                // Clamped to exactly 0 so tc_color_cycle_wave's == 0 test replaces the wave.
                if (intensity <= 0f)
                {
                    intensity = 0f;
                }

            }
            /// <summary>
            /// Truncated position, used as the swell centre.
            /// </summary>
            public int pos { get { return (int)position; } }
            public double position { get; set; }
            public double dir { get; set; }
            public double intensity_max { get; set; }
            public double intensity { get; set; }
            public double inc { get; set; }
        }


    }
}
