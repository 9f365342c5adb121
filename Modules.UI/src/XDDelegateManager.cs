/*
 * Builds the complete set of control-surface delegates once, in a lazily created singleton. The
 * private constructor reads settings to decide whether to create the product-surface delegate and
 * the surface menu, adds a fixed set of delegates, and adds four per-strip delegates when a
 * supported surface name contains "gemini". It then creates, for each transition prefix, a
 * TransitionDelegate with five full names plus DSK-row and row-toggle delegates, and wires the
 * "main" one and the others into the main-transition, Swit45 and TCS delegates. Transition
 * delegates are also kept in their own list, so AddSwitcher can later attach a switcher view model
 * by matching prefix, and the AudioMixer setter passes the mixer on to TCS delegates.
 */
using Components.UI.AudioMixer;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Entities;
using FrameWork.Versions.CLR;
using System;
using System.Collections.Generic;
using System.Linq;
using Delegate = Components.UI.Shortcuts.Delegate;

namespace Modules.UI
{
    public class XDDelegateManager
    {
        /// <summary>
        /// Provides iso sound functionality for mission control
        /// </summary>
        private IAudioMixer _audioMixer;

        private static XDDelegateManager m_XDDelegateManagerSingleton = null;
        /// <summary>
        /// The first call runs the private constructor and every later call returns the same
        /// instance, so the delegate set is built only once per process.
        /// </summary>
        public static XDDelegateManager InitXDDelegateManager()
        {
            if (m_XDDelegateManagerSingleton == null)
                m_XDDelegateManagerSingleton = new XDDelegateManager();

            return m_XDDelegateManagerSingleton; 
        }

        private SurfaceMenu m_surfaceMenu = null; 
        private ProductSurfaceDelegate m_productSurfaceDelegate = null; 
        private DdrKeyboardFocusFilter m_ddrKeyboardFocusFilter = new DdrKeyboardFocusFilter();
        private LegacySourceNameFilter m_legacySourceNameFilter = new LegacySourceNameFilter(); 
        /// <summary>
        /// Holds every delegate the constructor registers, in creation order; DelegateList exposes
        /// this same list, not a copy.
        /// </summary>
        private List<Delegate> m_delegateList = new List<Delegate>();
        /// <summary>
        /// Subset of m_delegateList holding only the transition delegates, at top level and per
        /// strip, which AddSwitcher searches.
        /// </summary>
        private List<Delegate> m_transitionDelegateList = new List<Delegate>();
        public List<Delegate> DelegateList { get { return m_delegateList; } }
        private List<GeminiKeypad> m_geminiKeypads = new List<GeminiKeypad>();
        /// <summary>
        /// Each prefix in TransitionDelegates is joined with every entry here, e.g. "v1" gives
        /// "v1_background", "v1_dsk1" … "v1_dsk4".
        /// </summary>
        public readonly string[] TransitionOptions = new string[] { "_background", "_dsk1", "_dsk2", "_dsk3", "_dsk4"};
        /// <summary>
        /// Ten prefixes; "main" is wired as the main transition, and the other nine are treated as
        /// the "on MEs" transitions.
        /// </summary>
        public readonly string[] TransitionDelegates = new string[] { "main", "v1", "v2", "v3", "v4", "v5", "v6", "v7", "v8", "previz" };
        public DdrKeyboardFocusFilter DdrKeyboardFocusFilter { get { return m_ddrKeyboardFocusFilter; } }
        public ProductSurfaceDelegate ProductSurfaceDelegate { get { return m_productSurfaceDelegate; } }
        public SurfaceMenu SurfaceMenu { get { return m_surfaceMenu; } set { this.m_surfaceMenu = value; } }
        public IAudioMixer AudioMixer
        {
            get { return _audioMixer; }
            set
            {
                // Only TcsDelegate entries already in the list receive the mixer; since the
                // constructor fills the list, all of them exist by the time the singleton is
                // handed out.
                _audioMixer = value;
                foreach (Delegate del in m_delegateList)
                {
                    if (del is TcsDelegate)
                    {
                        (del as TcsDelegate).AudioMixer = value;
                    }
                }
            }
        }

        private XDDelegateManager()
        {
            // The two settings default differently: the product-surface delegate is created unless
            // the value is "false" (any case), so a missing setting enables it, while the surface
            // menu needs exactly "true".
            if (!string.Equals(Access.Setting("/surface/uses_product_surface_delegate"), "false", StringComparison.OrdinalIgnoreCase))
                m_productSurfaceDelegate = new ProductSurfaceDelegate();

            if (String.Equals(Access.Setting("/surface/uses_surface_menu"), "true", StringComparison.OrdinalIgnoreCase))
            {
                m_surfaceMenu = new SurfaceMenu();
            }

            VirtualInputsDelegate virtualInputsDelegate = new VirtualInputsDelegate("virtualinputs", null);

            // Gemini strip buttons - declared here so it can be added as a delegate in the gemini check if statement

            StripDelegate gemini_strip1Del = null;
            // Only one of these two sets of four is filled, chosen by
            // GeminiIndividualStripSupport, and the second gemini block below reads the same set
            // under the same condition.
            StripDelegate gemini_strip2Del = null;
            StripDelegate gemini_strip3Del = null;
            StripDelegate gemini_strip4Del = null;

            VirtualInputsDelegate strip1Del = null;
            VirtualInputsDelegate strip2Del = null;
            VirtualInputsDelegate strip3Del = null;
            VirtualInputsDelegate strip4Del = null;

            MainTransitionDelegate mainTransitionDel = new MainTransitionDelegate();

            Swit45Delegate swit45del = new Swit45Delegate("swit45", "swit45_delegate");
            Swit45Delegate minicsdel = new Swit45Delegate("minics", "minics_delegate");

            TcsDelegate tcsDel = new TcsDelegate();

            // XD delegate Modules
            m_delegateList.Add(new AuxBusDelegate());

            JoystickDelegate joystickdel = new JoystickDelegate();
            m_delegateList.Add(joystickdel);
            // The mode delegate is built around the same joystick instance that is registered just
            // before it.
            m_delegateList.Add(new JoystickModeDelegate(joystickdel));
            m_delegateList.Add(new JoystickDelegateLC11());
            // Strips 1 and 2 of the gemini joysticks; their ModeDelegate objects are passed to the
            // strip PTZ delegates further down.
            GeminiJoystickDelegate geminijoystickdel1 = new GeminiJoystickDelegate(1);
            GeminiJoystickDelegate geminijoystickdel2 = new GeminiJoystickDelegate(2);
            m_delegateList.Add(geminijoystickdel1);
            m_delegateList.Add(geminijoystickdel2);

            m_delegateList.Add(new MediaDelegate("media"));
            m_delegateList.Add(new MediaDelegate("media2"));
            m_delegateList.Add(new TimewarpDelegate());

            m_delegateList.Add(virtualInputsDelegate);

            var productType = Access.ProductType();
            // True when the supported-surface list is non-null, non-empty and at least one entry
            // contains "gemini"; the list is fetched up to three times here.
            var allGemini = SurfaceConfiguration.GetSupportedSurfaces() != null && SurfaceConfiguration.GetSupportedSurfaces().Count > 0 && SurfaceConfiguration.GetSupportedSurfaces().Any(surface => surface.Contains("gemini"));
            if (allGemini)
            {
                // With individual strip support each strip gets a StripDelegate; otherwise each
                // gets a VirtualInputsDelegate with the same names and numbers 1 to 4.
                if (Versioning.GeminiIndividualStripSupport)
                {
                    gemini_strip1Del = new StripDelegate("strip1", 1);
                    gemini_strip2Del = new StripDelegate("strip2", 2);
                    gemini_strip3Del = new StripDelegate("strip3", 3);
                    gemini_strip4Del = new StripDelegate("strip4", 4);
                    m_delegateList.Add(gemini_strip1Del);
                    m_delegateList.Add(gemini_strip2Del);
                    m_delegateList.Add(gemini_strip3Del);
                    m_delegateList.Add(gemini_strip4Del);

                }
                else
                {
                    strip1Del = new VirtualInputsDelegate("strip1", 1);
                    strip2Del = new VirtualInputsDelegate("strip2", 2);
                    strip3Del = new VirtualInputsDelegate("strip3", 3);
                    strip4Del = new VirtualInputsDelegate("strip4", 4);
                    m_delegateList.Add(strip1Del);
                    m_delegateList.Add(strip2Del);
                    m_delegateList.Add(strip3Del);
                    m_delegateList.Add(strip4Del);
                }
            }           

            m_delegateList.Add(new ShatnerDelegate());
            m_delegateList.Add(swit45del);
            m_delegateList.Add(minicsdel);
            m_delegateList.Add(tcsDel);

            // PtzDelegate(string delegateName, int? stripNum, IPreset3X preset3XInterface)
            m_delegateList.Add(new PtzDelegate("ptzs", null, null));
            // The two "ptz" delegates share a name and differ only by strip number and joystick
            // mode delegate, while "ptzs" has neither.
            m_delegateList.Add(new PtzDelegate("ptz", 1, geminijoystickdel1.ModeDelegate));
            m_delegateList.Add(new PtzDelegate("ptz", 2, geminijoystickdel2.ModeDelegate));


            m_delegateList.Add(mainTransitionDel);

            // Fresh lists must be in place before the loop below appends every non-main transition
            // to them.
            mainTransitionDel.TransitionDelegatesOnMes = new List<TransitionDelegate>();
            swit45del.TransitionDelegatesOnMes = new List<TransitionDelegate>();
            minicsdel.TransitionDelegatesOnMes = new List<TransitionDelegate>();
            tcsDel.TransitionDelegatesOnMes = new List<TransitionDelegate>();

            foreach (string prefix in TransitionDelegates)
            {
                // Rebuilt for each prefix, so each TransitionDelegate gets its own array of five
                // names.
                string[] fullNames = new string[TransitionOptions.Count()];

                for (int i = 0; i < TransitionOptions.Count(); i++)
                {
                    fullNames[i] = prefix + TransitionOptions[i];
                }

                // The false flag marks a top-level transition; the per-strip copies below pass
                // true.
                TransitionDelegate del = new TransitionDelegate(prefix, fullNames, false);
                m_delegateList.Add(del);
                m_transitionDelegateList.Add(del);

                DskRowDelegate dskDel = new DskRowDelegate(prefix + "_dskrow");
                m_delegateList.Add(dskDel);

                if (prefix.Equals("main", StringComparison.OrdinalIgnoreCase))
                {
                    // The same "main" TransitionDelegate becomes the main transition for all four
                    // of these delegates.
                    mainTransitionDel.TransitionDelegateOnMain = del;
                    swit45del.TransitionDelegateOnMain = del;
                    minicsdel.TransitionDelegateOnMain = del;
                    tcsDel.TransitionDelegateOnMain = del;
                    RowToggleDelegate rowAC = new RowToggleDelegate(prefix + "_rowtoggle_ac", new string[] { "_a" }, "_rowtoggle_ac");
                    RowToggleDelegate rowBD = new RowToggleDelegate(prefix + "_rowtoggle_bd", new string[] { "_b" }, "_rowtoggle_bd");
                }
                else
                {
                    // The nine other prefixes are appended in TransitionDelegates order (v1…v8,
                    // previz) to the same four delegates.
                    mainTransitionDel.TransitionDelegatesOnMes.Add(del);
                    swit45del.TransitionDelegatesOnMes.Add(del);
                    minicsdel.TransitionDelegatesOnMes.Add(del);
                    tcsDel.TransitionDelegatesOnMes.Add(del);
                    // AC toggles rows _a and _c, BD toggles _b and _d, and the gemini toggle
                    // covers all four rows.
                    RowToggleDelegate rowAC = new RowToggleDelegate(prefix + "_rowtoggle_ac", new string[] { "_a", "_c" }, "_rowtoggle_ac");
                    RowToggleDelegate rowBD = new RowToggleDelegate(prefix + "_rowtoggle_bd", new string[] { "_b", "_d" }, "_rowtoggle_bd");
                    GeminiRowToggleDelegate rowABCD = new GeminiRowToggleDelegate(prefix + "_rowtoggle_acbd", new string[] { "_a", "_c", "_b", "_d" }, "_rowtoggle_acbd");
                    m_delegateList.Add(rowAC);
                    m_delegateList.Add(rowBD);
                    m_delegateList.Add(rowABCD);
                    // The virtual inputs delegate also tracks each non-main transition.
                    virtualInputsDelegate.TransDelegates.Add(del);
                }
            }

            if (allGemini)
            {
                if (Versioning.GeminiIndividualStripSupport)
                {
                    // For each strip, each of the ten prefixes gets a DSK row delegate named with
                    // the strip's Prefix, e.g. Prefix + "_v2_dskrow", and a TransitionDelegate
                    // under the bare prefix; with four strips this adds 40 transition delegates
                    // sharing the top-level prefixes.
                    StripDelegate[] tmpstriparray = new StripDelegate[] { gemini_strip1Del, gemini_strip2Del, gemini_strip3Del, gemini_strip4Del };
                    tmpstriparray.ForEach(stripDel =>
                       {
                           foreach (string prefix in TransitionDelegates)
                           {
                               string[] fullNames = new string[TransitionOptions.Count()];

                               for (int i = 0; i < TransitionOptions.Count(); i++)
                               {
                                   fullNames[i] = prefix + TransitionOptions[i];
                               }
                               DskRowDelegate dskDel = new DskRowDelegate(stripDel.Prefix + "_" + prefix + "_dskrow");
                               m_delegateList.Add(dskDel);

                               TransitionDelegate del = new TransitionDelegate(prefix, fullNames, true);
                               m_delegateList.Add(del);
                               m_transitionDelegateList.Add(del);

                               stripDel.TransDelegates.Add(del);

                               if (prefix.Equals("main", System.StringComparison.OrdinalIgnoreCase))
                               {
                                   RowToggleDelegate rowAC = new RowToggleDelegate(stripDel.Prefix + "_" + prefix + "_rowtoggle_ac", new string[] { "_a" }, "_rowtoggle_ac");
                                   RowToggleDelegate rowBD = new RowToggleDelegate(stripDel.Prefix + "_" + prefix + "_rowtoggle_bd", new string[] { "_b" }, "_rowtoggle_bd");
                               }
                               else
                               {
                                   // Per-strip non-main toggles use the same row sets as the top
                                   // level but carry the strip prefix in their names; no gemini
                                   // four-row toggle is created per strip.
                                   RowToggleDelegate rowAC = new RowToggleDelegate(stripDel.Prefix + "_" + prefix + "_rowtoggle_ac", new string[] { "_a", "_c" }, "_rowtoggle_ac");
                                   RowToggleDelegate rowBD = new RowToggleDelegate(stripDel.Prefix + "_" + prefix + "_rowtoggle_bd", new string[] { "_b", "_d" }, "_rowtoggle_bd");
                                   m_delegateList.Add(rowAC);
                                   m_delegateList.Add(rowBD);
                               }
                           }
                       });
                }
                else
                {
                    // Without individual strip support each strip gets only its ten transition
                    // delegates, with no DSK-row or row-toggle delegates.
                    VirtualInputsDelegate[] vitemparray = new VirtualInputsDelegate[] { strip1Del, strip2Del, strip3Del, strip4Del };
                    vitemparray.ForEach(stripDel =>
                   {
                       foreach (string prefix in TransitionDelegates)
                       {
                           string[] fullNames = new string[TransitionOptions.Count()];

                           for (int i = 0; i < TransitionOptions.Count(); i++)
                           {
                               fullNames[i] = prefix + TransitionOptions[i];
                           }
                           TransitionDelegate del = new TransitionDelegate(prefix, fullNames, true);
                           m_delegateList.Add(del);
                           m_transitionDelegateList.Add(del);

                           stripDel.TransDelegates.Add(del);
                       }
                   });
                }
            }

            // The keypads go into their own list, not into m_delegateList.
            m_geminiKeypads.Add(new GeminiKeypad("geminikeypad3", "Gemini Keypad 3", true));
            m_geminiKeypads.Add(new GeminiKeypad("geminikeypad4", "Gemini Keypad 4", true));
            m_geminiKeypads.Add(new GeminiKeypad("geminikeypad2", "Gemini Keypad 2", false));
        }

        /// <summary>
        /// Compares the switcher's name case-insensitively with each transition delegate's Prefix
        /// and assigns the view model to every match, replacing any earlier one. A switcher named
        /// "V1" therefore attaches to the top-level "v1" delegate and, on gemini surfaces, to all
        /// four per-strip "v1" delegates; a name matching no prefix changes nothing.
        /// </summary>
        public void AddSwitcher(ISwitcherViewModel spane)
        {
            string SwitcherName = spane.SwitcherName.ToString();
            foreach (TransitionDelegate del in m_transitionDelegateList)
            {
                if (del.Prefix.Equals(SwitcherName, StringComparison.OrdinalIgnoreCase))
                {
                    del.SwitcherViewModel = spane;
                }
            }
        }
    }
}
