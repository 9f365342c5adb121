/*
 * Builds, stores and resets the XML preset that holds a switcher's state in the session store.
 * OnResetToDefaultChanged writes a blank element under the switcher's name and reloads whatever
 * preset the session store then returns. SaveSession picks or builds one <preset> element and
 * writes it under that same name key. SaveNewStateToPreset assembles a fresh preset from generated
 * simulated-input XML, default background and DSK layers, default row options and extra data,
 * using GetDSKSource to turn overlay sources into DSK combobox indexes. The static Create* helpers
 * supply the default XML fragments, and GetDskPositioningData renames an overlay's position
 * attributes into the DSK positioning layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using Framework.UI.Localization;
using FrameWork.Win32Utilities;
using System.Runtime.CompilerServices;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel
    {
        /// <summary>
        /// Resets this switcher by overwriting its session element with an empty one, then reading
        /// the session back and loading a preset only if one is found there.
        /// </summary>
        private void OnResetToDefaultChanged(object sender,
          ShortcutEventArgs e)
        {   //Create a blank session for this switcher
            // The switcher name is the session key, the same key SaveSession writes under, so this
            // blank element replaces any saved preset for this switcher.
            string key = SwitcherName.ToString();
            // Passing string.Empty as content gives an element with empty text and no children, so
            // the stored preset is discarded.
            SessionHandler.GetSessionHandler().SetXmlElement(new XElement(key,
                                                                          string.Empty),
                                                             false);

            // Loading happens only when the retrieved XML has children and the first child's local
            // name is exactly "preset" (ordinal, case-sensitive); otherwise the blank state stays
            // and nothing is loaded.
            var session_xml = RetrieveSessionXml();
            // HasElements is tested first, so FirstOrDefault on the next part cannot return null
            // here.
            if(session_xml.HasElements &&
               session_xml.Elements().FirstOrDefault().Name.LocalName.Equals("preset"))
            {
                // The same first child that passed the name test is the one handed to LoadSession.
                XElement xePreset = session_xml.Elements().FirstOrDefault();
                LoadSession(xePreset,
                            false);
            }
        }


        /// <summary>
        /// Returns the &lt;preset&gt; element that was stored, or null when a caller-supplied
        /// SessionXml is neither a preset nor holds one, in which case nothing is written. Unlike
        /// SaveNewStateToPreset, the default here for saving sources as input names is Yes.
        /// </summary>
        internal XElement SaveSession(IsNewPreset isNewPreset,
                                      SimulatedInputData.SaveSourceAsInputName ssain = SimulatedInputData.SaveSourceAsInputName.Yes,
                                      XElement SessionXml = null)
        {
            // Key matches the one used in OnResetToDefaultChanged, so a save and a reset act on
            // the same session element.
            string key = SwitcherName.ToString();

            // With no XML supplied the preset is built here: a brand-new default one when
            // isNewPreset is Yes, otherwise one from the current state.
            if(SessionXml == null)
            {
                // The ssain value is forwarded to whichever builder runs, so it decides whether
                // generated sources are saved as input names.
                SessionXml = isNewPreset == IsNewPreset.Yes ?
                             SaveNewStateToPreset(ssain) :
                             SaveCurrentStateToPreset(ssain);
            }
            else if(!SessionXml.Name.LocalName.Equals("preset"))
            {   // Make sure we save just the &lt;Preset&gt;...&lt;/Preset&gt; inside the switcher
                // A supplied wrapper element (for example the switcher-level element) is accepted
                // only if it has a direct child named "preset"; that child becomes the element
                // saved.
                if(SessionXml.Elements().Any(xe => xe.Name.LocalName.Equals("preset")))
                {
                    // Element returns the first matching child, so if several presets are present
                    // only the first is kept.
                    SessionXml = SessionXml.Element("preset");
                }
                else
                {   // The SessionXml is not quite right, although it's
                    // possible due to preset load errors
                    return null;
                }
            }
            // Save the session state
            SessionHandler.GetSessionHandler().SetXmlElement(new XElement(key,
                                                                          SessionXml),
                                                             false);

            // Runs only after all switcher presets have been loaded, as flagged on Switcher.
            if(Switcher.bLoadedAllSwitcherPreset)
            {
                TheSwitcherPaneData.CompDataItems.ForEach(cdi =>
                                                          {
                                                              string sThumbFile = cdi.SavedThumbFilename;
                                                              string sPresetFile = cdi.SavedXmlFilename;
                                                          });
            }
            // The returned element is the preset itself, not the key-named wrapper that was
            // written to the session store.
            return SessionXml;
        }


        /// <summary>
        /// Builds a complete default preset for this switcher and returns it; it also pushes the
        /// new simulated input into OutSimInpData, updates button groups, and can raise
        /// OnPresetChanged, so it changes live state as well as producing XML.
        /// </summary>
        internal XElement SaveNewStateToPreset(SimulatedInputData.SaveSourceAsInputName SaveAsInputName = SimulatedInputData.SaveSourceAsInputName.No)
        {
            // Filled by one of the two branches below; every later step reads overlays from it, so
            // both branches must produce it.
            XElement SimulatedInputXml = null;

            // The main switcher builds Main simulated input with no column; an ME switcher builds
            // ME input from OutSimInpData.TheeColumn.
            if(IsMain)
            {
                SimulatedInputXml = SimulatedInputData.CreateSimInpInOutXml(null,
                                                                            SimulatedInputData.SimulatedInputType.Main,
                                                                            SaveAsInputName);
                // When sources are not saved as input names, the new simulated input is loaded at
                // once so the pane reflects it before the preset is built.
                if(SaveAsInputName == SimulatedInputData.SaveSourceAsInputName.No)
                {
                    TheSwitcherPaneData.OutSimInpData.LoadSimulatedInput(SimulatedInputXml,
                                                                         false);
                }
            }
            else
            {
                // ME switchers base their simulated input on the column already held by
                // OutSimInpData.
                SimulatedInputXml = SimulatedInputData.CreateSimInpInOutXml(TheSwitcherPaneData.OutSimInpData.TheeColumn,
                                                                            SimulatedInputData.SimulatedInputType.ME,
                                                                            SaveAsInputName);
                if(SaveAsInputName == SimulatedInputData.SaveSourceAsInputName.No)
                {
                    TheSwitcherPaneData.OutSimInpData.LoadSimulatedInput(SimulatedInputXml,
                                                                         false);
                }
                // Only ME switchers grab the T-bar, for the background, four DSK layers and ftb.
                GrabTbar(new List<string>()
                         { "background",
                           "dsk1",
                           "dsk2",
                           "dsk3",
                           "dsk4",
                           "ftb"
                         });
            }
            // Add the BKGD layer using either DSK mode or LiveSet mode
            XElement xeSwitcher = null;
            // The pane mode is assigned Dsk right before it is tested, so the bkgd layer is built
            // by CreateDefaultDSK with source -1 and an empty name.
            SwitcherPaneMode = Interfaces.Constants.SwitcherConfigurationMode.Dsk;
            if(SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk)
            {
                xeSwitcher = CreateDefaultDSK(-1,
                                              string.Empty);
            }
            else
            {
                // LiveSet default: speed 10, nine empty preset slots.
                xeSwitcher = CreateDefaultLiveSet();
            }

            // Button groups 0 and 1 are refreshed for every switcher; groups 2 and 3 only for ME
            // switchers.
            UpdateSwitBtnStateAndColorGrp(0);
            UpdateSwitBtnStateAndColorGrp(1);

            if(!IsMain)
            {
                UpdateSwitBtnStateAndColorGrp(2);
                UpdateSwitBtnStateAndColorGrp(3);
            }

            // The DSK count decides how many overlay sources are read and how many dskN elements
            // go into the preset; for example with a count of 2, dsk1 and dsk2 are built and dsk3
            // and dsk4 are passed as null, which XElement ignores.
            int numDSKs = IsMain ?
                          Switcher.iMain_num_dsks :
                          Switcher.iME_num_dsks;

            // DSK1 always reads the overlay whose z_order_position is "0", so the simulated input
            // must hold that overlay with both z_order_position and source attributes; a missing
            // one makes this chain throw.
            string sSourceDSK1 = SimulatedInputXml.Elements("overlay").FirstOrDefault(xe =>
                                                                                      {
                                                                                          return xe.Attribute("z_order_position").Value.Equals("0");
                                                                                      }).Attribute("source").Value;

            // Null means no source index was resolved; it becomes -1 when the DSK element is
            // built.
            int? iSourceDSK1 = null;
            // Overlay z_order_position N feeds DSK N+1, so DSK2 reads position "1"; it is read
            // only when there are at least two DSKs, otherwise the source is empty.
            string sSourceDSK2 = numDSKs > 1 ?
                               SimulatedInputXml.Elements("overlay").FirstOrDefault(xe =>
                                                                                    {
                                                                                        return xe.Attribute("z_order_position").Value.Equals("1");
                                                                                    }).Attribute("source").Value :
                               string.Empty;

            int? iSourceDSK2 = null;
            // DSK3 reads z_order_position "2" and only when there are at least three DSKs.
            string sSourceDSK3 = numDSKs > 2 ?
                                 SimulatedInputXml.Elements("overlay").FirstOrDefault(xe =>
                                                                                      {
                                                                                          return xe.Attribute("z_order_position").Value.Equals("2");
                                                                                      }).Attribute("source").Value :
                                 string.Empty;

            int? iSourceDSK3 = null;
            // DSK4 reads z_order_position "3" and only when there are four or more DSKs.
            string sSourceDSK4 = numDSKs > 3 ?
                                 SimulatedInputXml.Elements("overlay").FirstOrDefault(xe =>
                                                                                      {
                                                                                          return xe.Attribute("z_order_position").Value.Equals("3");
                                                                                      }).Attribute("source").Value :
                                 string.Empty;


            int? iSourceDSK4 = null;

            // Blank or whitespace sources are not looked up, leaving the index null so the DSK is
            // created with source -1.
            if(sSourceDSK1.IsNOTNullOrEmptyOrEmptySpace())
            {
                // The null passed in is only a starting value; GetDSKSource replaces it in every
                // branch.
                iSourceDSK1 = GetDSKSource(sSourceDSK1,
                                           iSourceDSK1);
            }

            if(sSourceDSK2.IsNOTNullOrEmptyOrEmptySpace())
            {
                iSourceDSK2 = GetDSKSource(sSourceDSK2,
                                           iSourceDSK2);
            }

            if(sSourceDSK3.IsNOTNullOrEmptyOrEmptySpace())
            {
                iSourceDSK3 = GetDSKSource(sSourceDSK3,
                                           iSourceDSK3);
            }

            if(sSourceDSK4.IsNOTNullOrEmptyOrEmptySpace())
            {
                iSourceDSK4 = GetDSKSource(sSourceDSK4,
                                           iSourceDSK4);
            }

            // + Add a DSK which has the Safty Source default value
            var xe = new XElement("preset",
                                  new XAttribute("name",
                                                 "1"),
                                  new XElement("configmode",
                                               TheSwitcherPaneData.SwitcherPaneMode.ToString()),
                                  new XElement("bkgd",
                                               new XAttribute("preset_index",
                                                              "0"),
                                               xeSwitcher),
                                  new XElement("dsk1",
                                               new XAttribute("preset_index",
                                                              "0"),
                                               CreateDefaultDSK((iSourceDSK1.HasValue ?
                                                                 iSourceDSK1.Value :
                                                                 -1),
                                                                Switcher.DefOvr1Source.ToLower())),
                                  numDSKs > 1 ?
                                  new XElement("dsk2",
                                               new XAttribute("preset_index",
                                                              "0"),
                                               CreateDefaultDSK((iSourceDSK2.HasValue ?
                                                                 iSourceDSK2.Value :
                                                                 -1),
                                                                Switcher.DefOvr2Source.ToLower())) :
                                  null,
                                  numDSKs > 2 ?
                                  new XElement("dsk3",
                                               new XAttribute("preset_index",
                                                              "0"),
                                               CreateDefaultDSK((iSourceDSK3.HasValue ?
                                                                 iSourceDSK3.Value :
                                                                 -1),
                                                                Switcher.DefOvr3Source.ToLower())) :
                                  null,
                                  numDSKs > 3 ?
                                  new XElement("dsk4",
                                               new XAttribute("preset_index",
                                                              "0"),
                                               CreateDefaultDSK((iSourceDSK4.HasValue ?
                                                                 iSourceDSK4.Value :
                                                                 -1),
                                                                Switcher.DefOvr4Source.ToLower())) :
                                  null,
                                  CreateDefaultRowOptions(),
                                  new XElement("siminp",
                                               SimulatedInputXml));

            // The preset built above has name "1", the pane's config mode, a bkgd layer and dsk1
            // to dskN each with preset_index 0, default DSK elements named after the lowercased
            // Switcher.DefOvrNSource values, default row options and the simulated input wrapped
            // in <siminp>.
            if(xe != null)
            {
                // If a SaveUIExtraInfo delegate is set, the component bins are cleared first and
                // the delegate's result is appended as the extra data.
                if(TheSwitcherPaneData.SaveUIExtraInfo != null)
                {
                    ClearTheCompBins();    // Get rid of the component thumbnails

                    // Add the "extradata" XML element
                    XElement xeExtra = TheSwitcherPaneData.SaveUIExtraInfo(true);
                    // Called with true; its returned element is appended as the last child of the
                    // preset.
                    xe.Add(xeExtra);
                }
                else if(TheSwitcherPaneData.SaveUIExtraInfo == null)
                {
                    // Without the delegate a minimal extra_data element is added whose
                    // TransDelegates attribute is the switcher name plus "_background", for
                    // example a name X gives "X_background".
                    XElement xeExtra = new XElement("extra_data");
                    xeExtra.Add(new XAttribute("TransDelegates",
                                               SwitcherName + "_background"));
                    xe.Add(xeExtra);
                }

                // Only when sources are not saved as input names is the preset run through UnFluff
                // and its simulated input reloaded; with Yes the XML is returned as built.
                if(SaveAsInputName == SimulatedInputData.SaveSourceAsInputName.No)
                {   // Don't remove the comments unless Save As Input is No
                    // UnFluff takes the preset by ref, so xe may point at a different element
                    // afterwards; the lookups below use that result.
                    UnFluff(ref xe,
                            false); // Replace comments
                    // Expects the simulated input to sit as a <simulated_input> element directly
                    // under <siminp>; if UnFluff leaves no such child, the second Element call is
                    // made on null.
                    var simulatedinput_xml = xe.Element("siminp")
                                               .Element("simulated_input");
                    // Reloads OutSimInpData from the processed preset so the pane matches what
                    // will be saved.
                    TheSwitcherPaneData.OutSimInpData.LoadSimulatedInput(simulatedinput_xml,
                                                                         false);
                }
            }

            // The preset-changed notification is raised only once the switcher has finished
            // loading and no ME tab change is in progress, so presets built during startup or a
            // tab switch do not raise it.
            if(Switcher.bFinishedLoading && !IsMETabIndexChanging)
            {
                OnPresetChanged();
            }
            // Returned to SaveSession, which stores it under the switcher's key.
            return xe;
        }


        /// <summary>
        /// Turns a source string into an index in DskModel.SourceComboboxMapping by finding a
        /// column in this order: by internal switcher module id, by name, by module id again, then
        /// by the string parsed as a column index. The found column's Id is lowercased and looked
        /// up in the mapping, so an Id absent from the mapping yields -1, while finding no column
        /// yields 0. Example: a column whose lowercased Id is the third mapping entry gives 2.
        /// </summary>
        private int? GetDSKSource(string SourceDSK1,
                                int? iSourceDSK1)
        {
            // Map this column to the source
            var column = _columnList.GetColumnByInternalSwitcherModuleId(SourceDSK1);
            // A column was found by module id; its position in the mapping becomes the source
            // index.
            if(column != null)
            {
                iSourceDSK1 = DskModel.SourceComboboxMapping.ToList()
                                      .IndexOf(column.Id.ToLower());
            }
            else if((column = _columnList.GetColumnByName(SourceDSK1)) != null)
            {
                // Name lookup is used only when the module-id lookup found nothing.
                iSourceDSK1 = DskModel.SourceComboboxMapping.ToList()
                                      .IndexOf(column.Id.ToLower());
            }
            else if((column = _columnList.GetColumnByInternalSwitcherModuleId(SourceDSK1)) != null)
            {
                iSourceDSK1 = DskModel.SourceComboboxMapping.ToList()
                                      .IndexOf(column.Id.ToLower());
            }
            else if((column =
                              _columnList.GetColumnByColumnIndex(SourceDSK1
                                                                 .ToInteger()))
                    != null)
            {
                // Last attempt reads the string as a column index, so a numeric string can match
                // here after the id and name lookups fail.
                iSourceDSK1 = DskModel.SourceComboboxMapping.ToList()
                                      .IndexOf(column.Id.ToLower());
            }
            else
            {
                // No column matched by any lookup, so the first mapping entry, index 0, is used.
                iSourceDSK1 = 0;
            }

            return iSourceDSK1;
        }

        /// <summary>
        /// Finds the overlay whose z_order_position equals DskIndex and passes it, or null if none
        /// matches, to SetDskPositioningDataFromDSKControl along with the preset DSK element.
        /// </summary>
        private bool SetDSKPosDataFromDskCntrl(XElement xePresetDsk,
                                               XElement xeSimInp,
                                               int DskIndex)
        {
            bool bWasDSKPositioningUpdated = false;
            SetDskPositioningDataFromDSKControl(xePresetDsk,
                                                xeSimInp.Elements("overlay").FirstOrDefault(elem =>
                                                                                            {
                                                                                                // The attribute is checked for null first, so
                                                                                                // overlays without z_order_position are skipped
                                                                                                // instead of throwing as the lookups in
                                                                                                // SaveNewStateToPreset would.
                                                                                                return elem.Attribute("z_order_position") != null &&
                                                                                                       elem.Attribute("z_order_position").Value.Equals(DskIndex.ToString());
                                                                                            }));
            return bWasDSKPositioningUpdated;
        }


        /// <summary>
        /// Appends one saved-state element per DSK of the pane to xeDSKs, in the order of
        /// TheSwitcherPaneData.DSKs; each save runs inside InvokeIfNecessary.
        /// </summary>
        internal void GetDSKsSavedState(XElement xeDSKs,
                                        GetDSKStateFrom gdsf = GetDSKStateFrom.Switcher)
        {
            TheSwitcherPaneData.DSKs.ForEach(dsk =>
                                             {
                                                 Framework.UI.NetUtilities.InvokeIfNecessary(() =>
                                                                                             {
                                                                                                 // In LiveSet mode an Effect-type DSK contributes the
                                                                                                 // state of the first LiveSet, not its own, so
                                                                                                 // several such DSKs each add a copy of the same
                                                                                                 // LiveSet state; First throws if LiveSet is empty.
                                                                                                 if(dsk.TransitionType == eTransitionTypes.Effect &&
                                                                                                    SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.LiveSet)
                                                                                                 {
                                                                                                     var xeLiveSet = TheSwitcherPaneData.LiveSet.First()
                                                                                                                                        .SaveState();
                                                                                                     // new XElement(xeLiveSet) is the copy constructor,
                                                                                                     // so the appended element is a separate copy of the
                                                                                                     // saved state.
                                                                                                     xeDSKs.Add(new XElement(xeLiveSet));
                                                                                                 }
                                                                                                 else
                                                                                                 {
                                                                                                     // Every other DSK saves through IDsk.SaveState with
                                                                                                     // false, and a copy of the result is appended.
                                                                                                     var xeDSK = ((IDsk)dsk).SaveState(false);
                                                                                                     xeDSKs.Add(new XElement(xeDSK));
                                                                                                 }
                                                                                             });
                                             });
        }


        /// <summary>
        /// Default LiveSet layer: speed and last_speed 10, last_preset 0, empty effect_path and
        /// nine empty preset slots; unlike the DSK default it has no count attribute.
        /// </summary>
        internal static XElement CreateDefaultLiveSet()
        {
            var xe = new XElement("liveset",
                                  new XAttribute("speed",
                                                 "10"),
                                  new XAttribute("last_speed",
                                                 "10"),
                                  new XAttribute("last_preset",
                                                 "0"),
                                  new XAttribute("effect_path",
                                                 string.Empty),
                                  new XElement("presets",
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset")));
            return xe;
        }

        /// <summary>
        /// Default DSK layer: transition speed 1, the given source index and name, preset 0,
        /// pingpong, reverse and checkerboard off, identity positioning (offsets, rotations and
        /// crops 0, scales 1, aspect kept, positioning, crop and tracking off) and nine empty
        /// preset slots with count 9. Callers pass -1 as iSource when no source index was resolved.
        /// </summary>
        internal static XElement CreateDefaultDSK(int iSource,
                                                  string SourceName)
        {
            var xe = new XElement("dsk",
                                  new XAttribute("transition_speed",
                                                 1),
                                  new XAttribute("selected_source_index",
                                                 iSource),
                                  new XAttribute("selected_source_name",
                                                 SourceName),
                                  new XAttribute("selected_preset_index",
                                                 0),
                                  new XAttribute("pingpong",
                                                 "false"),
                                  new XAttribute("reverse",
                                                 "false"),
                                  new XAttribute("checkerboard",
                                                 "false"),
                                  new XElement("positioning",
                                               new XAttribute("offsetX",
                                                              "0"),
                                               new XAttribute("offsetY",
                                                              "0"),
                                               new XAttribute("rotationX",
                                                              "0"),
                                               new XAttribute("rotationY",
                                                              "0"),
                                               new XAttribute("rotationZ",
                                                              "0"),
                                               new XAttribute("scaleV",
                                                              "1"),
                                               new XAttribute("scaleH",
                                                              "1"),
                                               new XAttribute("keepAspectRatio",
                                                              "true"),
                                               new XAttribute("isPositioningEnabled",
                                                              "false"),
                                               new XAttribute("cropLeft",
                                                              "0"),
                                               new XAttribute("cropTop",
                                                              "0"),
                                               new XAttribute("cropRight",
                                                              "0"),
                                               new XAttribute("cropBottom",
                                                              "0"),
                                               new XAttribute("crop_smooth_horizontal",
                                                              "0"),
                                               new XAttribute("crop_smooth_vertical",
                                                              "0"),
                                               new XAttribute("isCropEnabled",
                                                              "false"),
                                               new XAttribute("isTrackingEnabled",
                                                              "false"),
                                               new XAttribute("trackingSource",
                                                              "0")),
                                  new XElement("presets",
                                               new XAttribute("count",
                                                              9),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset"),
                                               new XElement("preset")));
            return xe;
        }
        /// <summary>
        /// Default row options: four identical rowopt elements with aspect ratio kept, positioning,
        /// crop, tracking, active and border off, SelectedRowIndex -1 and default position data.
        /// </summary>
        internal static XElement CreateDefaultRowOptions()
        {
            // The lambda builds a new element on each call, so the four rows below are distinct
            // elements rather than one element added four times.
            Func<XElement> createDefaultRowopt = () =>
                                                 {
                                                     return new XElement("rowopt",
                                                                         new XAttribute("KeepAspectRatio",
                                                                                        "true"),
                                                                         new XAttribute("PositioningEnabled",
                                                                                        "false"),
                                                                         new XAttribute("CropEnabled",
                                                                                        "false"),
                                                                         new XAttribute("TrackingEnabled",
                                                                                        "false"),
                                                                         new XAttribute("SelectedRowIndex",
                                                                                        "-1"),
                                                                         new XAttribute("IsActive",
                                                                                        "false"),
                                                                         new XAttribute("IsBorderEnabled",
                                                                                        "false"),
                                                                         CreateDefaultRowOptPositioningData());
                                                 };

            return new XElement("rowopts",
                                createDefaultRowopt(),
                                createDefaultRowopt(),
                                createDefaultRowopt(),
                                createDefaultRowopt());
        }

        /// <summary>
        /// Default overlay position: track_from -1, scales 1.0, offsets, crops, smoothing and
        /// rotations 0.0, layer priority 0; these snake_case names are the ones
        /// GetDskPositioningData reads.
        /// </summary>
        private static XElement CreateDefaultRowOptPositioningData()
        {
            return new XElement("position",
                                new XAttribute("track_from",
                                               "-1"),
                                new XAttribute("scale_x",
                                               "1.0"),
                                new XAttribute("scale_y",
                                               "1.0"),
                                new XAttribute("offset_x",
                                               "0.0"),
                                new XAttribute("offset_y",
                                               "0.0"),
                                new XAttribute("crop_left",
                                               "0.0"),
                                new XAttribute("crop_right",
                                               "0.0"),
                                new XAttribute("crop_top",
                                               "0.0"),
                                new XAttribute("crop_smooth_horizontal",
                                               "0.0"),
                                new XAttribute("crop_smooth_vertical",
                                               "0.0"),
                                new XAttribute("crop_bottom",
                                               "0.0"),
                                new XAttribute("rotation_x",
                                               "0.0"),
                                new XAttribute("rotation_y",
                                               "0.0"),
                                new XAttribute("rotation_z",
                                               "0.0"),
                                new XAttribute("layer_priority",
                                               "0"));
        }

        /// <summary>
        /// Converts an overlay's snake_case &lt;position&gt; attributes into a DSK-style
        /// &lt;positioning&gt; element with camelCase names; scale_y maps to scaleV and scale_x to
        /// scaleH. Each attribute is read through GetXAttrValueOrDefault with a fallback of 0.0, or
        /// 1.0 for the scales. Example: a position with scale_x="0.5" and no scale_y gives scaleH
        /// 0.5 and scaleV 1.0.
        /// </summary>
        private XElement GetDskPositioningData(XElement xeOverlay)
        {
            XElement xeData = null;
            // Returns null when the overlay is null, has no <position> child, or that child has no
            // attributes; only then is nothing converted.
            if(xeOverlay != null &&
               xeOverlay.Element("position") != null &&
               xeOverlay.Element("position")
                        .HasAttributes)
            {
                var xePos = xeOverlay.Element("position");
                // The result holds smooth and speed but none of the keepAspectRatio or enabled
                // flags that CreateDefaultDSK writes into its positioning element.
                xeData = new XElement("positioning",
                                      new XAttribute("offsetX",
                                                     xePos.Attribute("offset_x")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("offsetY",
                                                     xePos.Attribute("offset_y")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("rotationX",
                                                     xePos.Attribute("rotation_x")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("rotationY",
                                                     xePos.Attribute("rotation_y")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("rotationZ",
                                                     xePos.Attribute("rotation_z")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("scaleV",
                                                     xePos.Attribute("scale_y")
                                                          .GetXAttrValueOrDefault(1.0)),
                                      new XAttribute("scaleH",
                                                     xePos.Attribute("scale_x")
                                                          .GetXAttrValueOrDefault(1.0)),
                                      new XAttribute("cropLeft",
                                                     xePos.Attribute("crop_left")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("cropTop",
                                                     xePos.Attribute("crop_top")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("cropRight",
                                                     xePos.Attribute("crop_right")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("cropBottom",
                                                     xePos.Attribute("crop_bottom")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("crop_smooth_horizontal",
                                                     xePos.Attribute("crop_smooth_horizontal")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("crop_smooth_vertical",
                                                     xePos.Attribute("crop_smooth_vertical")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("smooth",
                                                     xePos.Attribute("smooth")
                                                          .GetXAttrValueOrDefault(0.0)),
                                      new XAttribute("speed",
                                                     xePos.Attribute("speed")
                                                          .GetXAttrValueOrDefault(0.0)));
            }
            return xeData;
        }
    }
}
