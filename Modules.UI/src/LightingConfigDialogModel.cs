/*
 * Backs a lighting configuration dialog: it holds the available modes and four label variants of
 * one color list, and turns a mode selection into the option values shown for it. Assigning
 * SelectedMode clears the option-visibility flags and fills the string or color selections that
 * the mode's option type needs. It takes them from the mode's saved options when present and from
 * its default color indices otherwise, then raises LEDModeChanged. Each selection setter raises
 * PropertyChanged for binding and LEDOptionChanged with the option name, its text value and
 * whether it changed. The constructor selects the first mode, so a new model already carries that
 * mode's selections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static Modules.UI.LEDControl;
using Framework.UI.Localization;
using Framework.UI;

namespace Modules.UI
{
    /// <summary>
    /// Every setter below raises PropertyChanged by hand; the visibility setters raise it only on a
    /// real change, while the selection setters raise it on every assignment.
    /// </summary>
    public class LightingConfigDialogModel : DialogModel, INotifyPropertyChanged
    {
                /// <summary>
                /// Backing fields for the notifying properties; SelectedMode leaves at most one of
                /// the four visibility flags true, since it clears them all before setting one.
                /// </summary>
                bool _stringOptVis;
                bool _oneColVis;
                bool _twoColVis;
                bool _fourColVis;
                bool _haveOPt;
                string _description;
                ModeItem _selectedMode;
                string _selectedString;
                ColorItem _selectedColor1;
                ColorItem _selectedColor2A;
                ColorItem _selectedColor2B;
                ColorItem _selectedColor4A;
                ColorItem _selectedColor4B;
                ColorItem _selectedColor4C;
                ColorItem _selectedColor4D;

                /// <summary>
                /// The constructor reads position 0, so an empty list throws
                /// ArgumentOutOfRangeException during construction.
                /// </summary>
                public List<ModeItem> LightingModes { get; set; }

        /// <summary>
        /// Replaced wholesale with the selected mode's option names whenever a string-option mode
        /// is chosen.
        /// </summary>
        public List<string> StringOptions { get; set; }

        /// <summary>
        /// The four sets hold the same colors in the same order, so one default index picks the
        /// same color in each; only ColorSet1 keeps each color's own name, and the others label
        /// every entry with a localized Color2, Color3 or Color4 text.
        /// </summary>
        public List<ColorItem> ColorSet1 { get; set; }
        public List<ColorItem> ColorSet2 { get; set; }
        public List<ColorItem> ColorSet3 { get; set; }
        public List<ColorItem> ColorSet4 { get; set; }

        /// <summary>
        /// Each visibility setter notifies only when the value flips; switching between two string
        /// modes still notifies twice, false then true, because SelectedMode clears the flag first.
        /// </summary>
        public bool StringOptVis
        {
            get { return _stringOptVis; }
            set
            {
                if (_stringOptVis != value)
                {
                    _stringOptVis = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StringOptVis"));
                }
            }
        }

        public bool OneColVis
        {
            get { return _oneColVis; }
            set
            {
                if (_oneColVis != value)
                {
                    _oneColVis = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OneColVis"));
                }
            }
        }

        public bool TwoColVis
        {
            get { return _twoColVis; }
            set
            {
                if (_twoColVis != value)
                {
                    _twoColVis = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TwoColVis"));
                }
            }
        }

        public bool FourColVis
        {
            get { return _fourColVis; }
            set
            {
                if (_fourColVis != value)
                {
                    _fourColVis = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FourColVis"));
                }
            }
        }

        public bool HaveOpt
        {
            get { return _haveOPt; }
            set
            {
                if (_haveOPt != value)
                {
                    _haveOPt = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HaveOpt"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Description"));
                }
            }
        }

        /// <summary>
        /// The value must not be null, since its Description and optionType are read straight away;
        /// assigning the current mode again does nothing and raises no events.
        /// </summary>
        public ModeItem SelectedMode
        {
            get { return _selectedMode; }
            set
            {
                if (_selectedMode != value)
                {
                    _selectedMode = value;
                    // Goes through the Description setter so the bound text updates.
                    Description = _selectedMode.Description;

                    // All four flags are cleared first so that only the section set inside the
                    // switch ends up visible, and an OT_None mode shows none.
                    StringOptVis = false;
                    OneColVis = false;
                    TwoColVis = false;
                    FourColVis = false;
                    
                    HaveOpt = _selectedMode.optionType != OptionType.OT_None;

                    switch (_selectedMode.optionType)
                    {
                        case OptionType.OT_None: break;


                        case OptionType.OT_String:
                            // The list is the mode's own optionNames instance, not a copy, so
                            // later changes to one show in the other.
                            StringOptions = _selectedMode.optionNames;
                            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StringOptions")); // Notify the UI that the options have been populated.
                            if (_selectedMode.options != null)
                            {

                                // With saved options but no SelectedString attribute,
                                // SelectedString keeps the value left by the previously chosen
                                // mode and its setter is not called.
                                if (_selectedMode.options.HasAttribute("SelectedString"))
                                    SelectedString = _selectedMode.options.Attribute("SelectedString").Value.ToString();

                            }
                            else
                            {
                                
                                // With no saved options the first name is used; an empty
                                // optionNames list throws here.
                                SelectedString = StringOptions[0];
                            }
                            StringOptVis = true;
                            break;

                        case OptionType.OT_OneColor:

                            if (_selectedMode.options != null)
                            {
                                if (_selectedMode.options.HasAttribute("SelectedColor1"))
                                {
                                    // Saved colors are matched by comparing Color.ToString() text
                                    // with the attribute value; if no entry matches,
                                    // SelectedColor1 keeps its earlier value and no
                                    // LEDOptionChanged is raised for it.
                                    foreach (ColorItem item in this.ColorSet1)
                                    {
                                        if (item.Color.ToString() == _selectedMode.options.Attribute("SelectedColor1").Value.ToString())
                                        {
                                            SelectedColor1 = item;
                                            break;
                                        }
                                    }

                                }
                                else
                                {
                                    // Default indices select colors by position: defaultColors {3}
                                    // selects the fourth color of ColorSet1.
                                    SelectedColor1 = ColorSet1[_selectedMode.defaultColors[0]];
                                }
                            }
                            else
                            {
                                
                                SelectedColor1 = ColorSet1[_selectedMode.defaultColors[0]];
                            }
                            OneColVis = true;
                            break;



                        // Color A is looked up in ColorSet1 and color B in ColorSet2, so
                        // defaultColors needs at least two entries; each attribute is checked
                        // separately, so a saved A can pair with a default B.
                        case OptionType.OT_TwoColor:
                            
                            if (_selectedMode.options != null)
                            {
                                if (_selectedMode.options.HasAttribute("SelectedColor2A"))
                                {
                                    foreach (ColorItem item in ColorSet1)
                                    {
                                        if (item.Color.ToString() == _selectedMode.options.Attribute("SelectedColor2A").Value.ToString())
                                        {
                                            SelectedColor2A = item;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    SelectedColor2A = ColorSet1[_selectedMode.defaultColors[0]];
                                }

                                if (_selectedMode.options.HasAttribute("SelectedColor2B"))
                                {
                                    foreach (ColorItem item in ColorSet2)
                                    {
                                        if (item.Color.ToString() == _selectedMode.options.Attribute("SelectedColor2B").Value.ToString())
                                        {
                                            SelectedColor2B = item;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    SelectedColor2B = ColorSet2[_selectedMode.defaultColors[1]];
                                }
                            }
                            else
                            {
                                // Example: defaultColors {2, 0} makes 2A ColorSet1[2] under its
                                // own name and 2B ColorSet2[0], labelled with the Color2 text.
                                SelectedColor2A = ColorSet1[_selectedMode.defaultColors[0]];
                                SelectedColor2B = ColorSet2[_selectedMode.defaultColors[1]];
                            }
                            TwoColVis = true;
                            break;

                        // Same scheme with four slots: A to D read ColorSet1 to ColorSet4 and
                        // defaultColors entries 0 to 3, so a four-color mode needs at least four
                        // default indices.
                        case OptionType.OT_FourColor:
                            
                            if (_selectedMode.options != null)
                            {
                                if (_selectedMode.options.HasAttribute("SelectedColor4A"))
                                {
                                    foreach (ColorItem item in ColorSet1)
                                    {
                                        if (item.Color.ToString() == _selectedMode.options.Attribute("SelectedColor4A").Value.ToString())
                                        {
                                            SelectedColor4A = item;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    SelectedColor4A = ColorSet1[_selectedMode.defaultColors[0]];
                                }

                                if (_selectedMode.options.HasAttribute("SelectedColor4B"))
                                {
                                    foreach (ColorItem item in ColorSet2)
                                    {
                                        if (item.Color.ToString() == _selectedMode.options.Attribute("SelectedColor4B").Value.ToString())
                                        {
                                            SelectedColor4B = item;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    SelectedColor4B = ColorSet2[_selectedMode.defaultColors[1]];
                                }

                                if (_selectedMode.options.HasAttribute("SelectedColor4C"))
                                {
                                    foreach (ColorItem item in ColorSet3)
                                    {
                                        if (item.Color.ToString() == _selectedMode.options.Attribute("SelectedColor4C").Value.ToString())
                                        {
                                            SelectedColor4C = item;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    SelectedColor4C = ColorSet3[_selectedMode.defaultColors[2]];
                                }

                                if (_selectedMode.options.HasAttribute("SelectedColor4D"))
                                {
                                    foreach (ColorItem item in ColorSet4)
                                    {
                                        if (item.Color.ToString() == _selectedMode.options.Attribute("SelectedColor4D").Value.ToString())
                                        {
                                            SelectedColor4D = item;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    SelectedColor4D = ColorSet4[_selectedMode.defaultColors[3]];
                                }
                            }
                            else
                            {
                                SelectedColor4A = ColorSet1[_selectedMode.defaultColors[0]];
                                SelectedColor4B = ColorSet2[_selectedMode.defaultColors[1]];
                                SelectedColor4C = ColorSet3[_selectedMode.defaultColors[2]];
                                SelectedColor4D = ColorSet4[_selectedMode.defaultColors[3]];
                            }
                            FourColVis = true;
                            break;

                    }
                    // Raised last, after every option setter above has raised its own
                    // LEDOptionChanged, so a mode-change handler sees the new selections already
                    // in place.
                    LEDModeChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Unlike the color setters, this one accepts null and skips LEDOptionChanged for null or
        /// empty text, though PropertyChanged is still raised.
        /// </summary>
        public string SelectedString
        {
            get { return _selectedString; }
            set
            {
                // Update records whether the text differed; setting "Fast" twice raises
                // LEDOptionChanged both times, the second time with Update false.
                bool update = (_selectedString != value);
                
                _selectedString = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedString"));
                if (!string.IsNullOrEmpty(_selectedString))
                    LEDOptionChanged?.Invoke(this, new OptionChangedEventArgs("SelectedString", value, update));
            }
        }

        /// <summary>
        /// Every color setter stores the item and raises PropertyChanged and LEDOptionChanged on
        /// each assignment. It sends the color as Color.ToString() text, the same form SelectedMode
        /// compares saved attributes against. A null item throws when Color is read.
        /// </summary>
        public ColorItem SelectedColor1
        {
            get { return _selectedColor1; }
            set
            {
                // False when SelectedMode reassigns the same item, for instance when a mode's
                // default color equals the current one.
                bool update = (_selectedColor1 != value);
                _selectedColor1 = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedColor1"));
                string col = value.Color.ToString();
                LEDOptionChanged?.Invoke(this, new OptionChangedEventArgs("SelectedColor1", col, update));
            }
        }


        /// <summary>
        /// First color of a two-color mode, drawn from ColorSet1.
        /// </summary>
        public ColorItem SelectedColor2A
        {
            get { return _selectedColor2A; }
            set
            {
                bool update = (_selectedColor2A != value);
                _selectedColor2A = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedColor2A"));
                string col = value.Color.ToString();
                LEDOptionChanged?.Invoke(this, new OptionChangedEventArgs("SelectedColor2A", col, update));
            }
        }


        /// <summary>
        /// Second color of a two-color mode, drawn from ColorSet2, so its item carries the Color2
        /// label.
        /// </summary>
        public ColorItem SelectedColor2B
        {
            get { return _selectedColor2B; }
            set
            {
                bool update = (_selectedColor2B != value);
                _selectedColor2B = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedColor2B"));
                string col = value.Color.ToString();
                LEDOptionChanged?.Invoke(this, new OptionChangedEventArgs("SelectedColor2B", col, update));
            }
        }

        /// <summary>
        /// Four-color slots A to D come from ColorSet1 to ColorSet4 in order.
        /// </summary>
        public ColorItem SelectedColor4A
        {
            get { return _selectedColor4A; }
            set
            {
                bool update = (_selectedColor4A != value);
                _selectedColor4A = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedColor4A"));
                string col = value.Color.ToString();
                LEDOptionChanged?.Invoke(this, new OptionChangedEventArgs("SelectedColor4A", col, update));
            }
        }


        public ColorItem SelectedColor4B
        {
            get { return _selectedColor4B; }
            set
            {
                bool update = (_selectedColor4B != value);
                _selectedColor4B = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedColor4B"));
                string col = value.Color.ToString();
                LEDOptionChanged?.Invoke(this, new OptionChangedEventArgs("SelectedColor4B", col, update));
            }
        }



        public ColorItem SelectedColor4C
        {
            get { return _selectedColor4C; }
            set
            {
                bool update = (_selectedColor4C != value);
                _selectedColor4C = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedColor4C"));
                string col = value.Color.ToString();
                LEDOptionChanged?.Invoke(this, new OptionChangedEventArgs("SelectedColor4C", col, update));
            }
        }



        public ColorItem SelectedColor4D
        {
            get { return _selectedColor4D; }
            set
            {
                bool update = (_selectedColor4D != value);
                _selectedColor4D = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedColor4D"));
                string col = value.Color.ToString();
                LEDOptionChanged?.Invoke(this, new OptionChangedEventArgs("SelectedColor4D", col, update));
            }
        }

        /// <summary>
        /// Builds the four color sets as new ColorItem objects rather than reusing the caller's
        /// items, then selects the first mode to fill the initial options.
        /// </summary>
        public LightingConfigDialogModel(List<ModeItem> _modes, List<ColorItem> _colors)
        {
            LightingModes = _modes;

            // Looked up once and shared by every entry in the matching set.
            string l2 = LocalizedString.GetStringResource("Color2");
            string l3 = LocalizedString.GetStringResource("Color3");
            string l4 = LocalizedString.GetStringResource("Color4");

            StringOptions = new List<string>();

            ColorSet1 = _colors.Select(xItem => new ColorItem(xItem.Color, xItem.Name)).ToList();
            ColorSet2 = _colors.Select(xItem => new ColorItem(xItem.Color, l2)).ToList();
            ColorSet3 = _colors.Select(xItem => new ColorItem(xItem.Color, l3)).ToList();
            ColorSet4 = _colors.Select(xItem => new ColorItem(xItem.Color, l4)).ToList();

            // Handlers attached after construction miss the LEDModeChanged and LEDOptionChanged
            // events raised by this initial selection.
            SelectedMode = LightingModes[0];
        }//end of constructor LightingConfigDialogModel()

        #region CallbackEvents
        /// <summary>
        /// Carries EventArgs.Empty, so the new mode and its selections have to be read from the
        /// model itself.
        /// </summary>
        public event System.EventHandler LEDModeChanged;
        /// <summary>
        /// Raised for each option assignment, including those SelectedMode makes while switching
        /// modes.
        /// </summary>
        public event System.EventHandler<OptionChangedEventArgs> LEDOptionChanged;
        #endregion

        /// <summary>
        /// ColorSet1 works as a color source because its items keep their original names. The copy
        /// shares the LightingModes list and starts again at its first mode, with selections
        /// recomputed from that mode rather than copied from this instance.
        /// </summary>
        public override object Clone()
        {
            LightingConfigDialogModel config = new LightingConfigDialogModel(LightingModes, this.ColorSet1);
            return config;
        }
    }//end of class LightingConfigDialogModel

    /// <summary>
    /// Describes one option assignment: Name is the property name, such as SelectedColor2B, Value
    /// is its text, and Update tells whether the value differed from the previous one.
    /// </summary>
    public class OptionChangedEventArgs : System.EventArgs
    {
        public string Value { get; set; }
        public string Name { get; set; }

        public bool Update { get; set; }

        /// <summary>
        /// Update defaults to true when a caller leaves it out; every call in the model passes it
        /// explicitly.
        /// </summary>
        public OptionChangedEventArgs(string name, string newValue, bool update = true)
        {
            Value = newValue;
            Name = name;
            Update = update;
        }
    }
}
