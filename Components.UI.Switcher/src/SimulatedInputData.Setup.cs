/*
 * Builds and tracks the simulated input state behind one switcher pane, and turns that state's
 * changes into event data and XML. SetupExpandoObj creates DynSimInp for the column's kind and
 * subscribes to its AttributeChanged. Each change then goes through DynSimInpAttrChanged into the
 * DataChanged dictionary and, for the outgoing direction, into the _simInpChangedXml delta through
 * BuildXElement and UpdateSimInpChgedXml. When Switcher raises FinishedProcessingMsgs for this
 * object's direction, FinishedSourceChanges hands a snapshot of the collected changes to listeners
 * and empties the outgoing delta. GetChanges exposes either the full XML or that delta. A shared
 * static timer resets the direction of T-bars left partway through their travel.
 */
using System;
using Framework.UI;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Config;
using Components.UI.Controls;
using System.Timers;
using System.Xml.Linq;
using Components.UI.Controls.Utilities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.SimulatedInputNS;

namespace Components.UI.Switcher
{
    #region Simulated Input Data

    public partial class SimulatedInputData
    {

        #region other Constructors

        /// <summary>
        /// Creates the shared static one-shot timer and its handler. The timer starts disabled, so
        /// the handler runs only after something enables or starts it. Each call replaces the
        /// static field with a new timer.
        /// </summary>
        internal static void PostIncSetup()
        {
            TBarChangingTimer = new System.Timers.Timer();
            TBarChangingTimer.Enabled = false; // Disable it to start
            // With AutoReset false, each start of the timer raises Elapsed once, about 333 ms
            // later.
            TBarChangingTimer.AutoReset = false; // Make it fire 1 time only...AutoReset = true is more than 1 time
            TBarChangingTimer.Interval = 333.3;
            // No SynchronizingObject is set, so this handler runs on a thread pool thread rather
            // than the UI thread.
            TBarChangingTimer.Elapsed += (a, b) =>
                                             {
                                                 // Walks the Twin of every entry in the outgoing
                                                 // list. Inside the loop, simInpData is that twin,
                                                 // and simInpData.Twin refers back across the pair.
                                                 Switcher.ListOfAllOutSimulatedInputData.Select(simInpData => simInpData.Twin).ForEach(simInpData =>
                                                 {
                                                     simInpData.TBarDirections.ForEach(kv =>
                                                     {
                                                         // Acts only on keys that are mapped in
                                                         // eDskToSVModel, and does nothing for any key while
                                                         // drag mode is enabled on the pane data.
                                                         if (Switcher.eDskToSVModel.ContainsKey(kv.Key) &&
                                                             !simInpData.Twin.SwitModel.TheSwitcherPaneData.bDragModeEnabled)
                                                         {
                                                             eTBarType ETbT = ProcessSourceChanges.dictEDSK2ETBARTYPE[kv.Key];
                                                             // A T-bar whose position is strictly between 0 and 1
                                                             // and which is not running an AUTO counts as left
                                                             // mid-travel. For example, BKGD at 0.4 with
                                                             // IsBKGDAUTOing false is set to keep. Its manual
                                                             // grab is then released and the page redrawn.
                                                             if (ETbT == eTBarType.BKGD && simInpData.BKGDTBarPositionDbl != 0 &&
                                                                 simInpData.BKGDTBarPositionDbl != 1 &&
                                                                 !simInpData.IsBKGDAUTOing)
                                                             {
                                                                 // The chained assignment sets the entry on both
                                                                 // sides of the pair to keep, so the two sides stay
                                                                 // in step.
                                                                 simInpData.Twin.TBarDirections[kv.Key].Value = kv.Value.Value = TBarDirection.keep;
                                                                 simInpData.SwitModel.ManualGrabTbar(false);
                                                                 Switcher.UpdatePage();
                                                             }
                                                             else if (ETbT == eTBarType.DSK1 && simInpData.DSK1TBarPosition != 0 &&
                                                                      simInpData.DSK1TBarPosition != 1 &&
                                                                      !simInpData.GetIfDskAutoingByIndex(1))
                                                             {
                                                                 simInpData.Twin.TBarDirections[kv.Key].Value = kv.Value.Value = TBarDirection.keep;
                                                                 simInpData.SwitModel.ManualGrabTbar(false);
                                                                 Switcher.UpdatePage();
                                                             }
                                                             else if (ETbT == eTBarType.DSK2 && simInpData.DSK2TBarPosition != 0 &&
                                                                      simInpData.DSK2TBarPosition != 1 &&
                                                                      !simInpData.GetIfDskAutoingByIndex(2))
                                                             {
                                                                 simInpData.Twin.TBarDirections[kv.Key].Value = kv.Value.Value = TBarDirection.keep;
                                                                 simInpData.SwitModel.ManualGrabTbar(false);
                                                                 Switcher.UpdatePage();
                                                             }
                                                             else if (simInpData.iDSKCount > 2 && ETbT == eTBarType.DSK3 && simInpData.DSK3TBarPosition != 0 &&
                                                                 simInpData.DSK3TBarPosition != 1 &&
                                                                 !simInpData.GetIfDskAutoingByIndex(3))
                                                             {
                                                                 simInpData.Twin.TBarDirections[kv.Key].Value = kv.Value.Value = TBarDirection.keep;
                                                                 simInpData.SwitModel.ManualGrabTbar(false);
                                                                 Switcher.UpdatePage();
                                                             }
                                                             else if (simInpData.iDSKCount > 3 && ETbT == eTBarType.DSK4 && simInpData.DSK4TBarPosition != 0 &&
                                                                      simInpData.DSK4TBarPosition != 1 &&
                                                                      !simInpData.GetIfDskAutoingByIndex(4))
                                                             {
                                                                 simInpData.Twin.TBarDirections[kv.Key].Value = kv.Value.Value = TBarDirection.keep;
                                                                 simInpData.SwitModel.ManualGrabTbar(false);
                                                                 Switcher.UpdatePage();
                                                             }
                                                             else if (ETbT == eTBarType.FTB && simInpData.FTBTBarPosition != 0 &&
                                                                      simInpData.FTBTBarPosition != 1)
                                                             {
                                                                 simInpData.Twin.TBarDirections[kv.Key].Value = kv.Value.Value = TBarDirection.keep;
                                                                 Switcher.UpdatePage();
                                                             }
                                                         }
                                                     });
                                                 });
                                             };
        }


        /// <summary>
        /// Subscribes to the end-of-processing signal. Each call adds another handler, so a second
        /// call makes FinishedSourceChanges run twice per signal.
        /// </summary>
        internal void Setup()
        {
            Switcher.FinishedProcessingMsgs += FinishedSourceChanges;
        }

        #endregion

        #region Local ExpandoObj Properties that match SimulatedInput

        /// <summary>
        /// The source enum values of this pane. In this code only the PREVIEW and ME_PREVIEW
        /// branches of SetupOtherSimInps assign them.
        /// </summary>
        public eAllSwitcherSources eSourceA { get; internal set; }
        public eAllSwitcherSources eSourceB { get; internal set; }
        public eAllSwitcherSources eSourceC { get; internal set; }
        public eAllSwitcherSources eSourceD { get; internal set; }

        #endregion

        #region XML for change see ProcessDataChanged below

        /// <summary>
        /// Returns XML for one of three modes. Full gives the whole state. PartialFull gives the
        /// delta with overlays regrouped into a copy. Any other mode gives the delta, grouped under
        /// a new head when this is the main input and a head name is given. The grouped forms need
        /// both bIsMain and a non-empty HeadElementName; otherwise the raw element is returned.
        /// </summary>
        public XElement /* exp_obj */ GetChanges(XmlType xml, string HeadElementName = "")
        {
            if (xml == XmlType.Full)
            {
                if (bIsMain && _simInpFullXml != null && !string.IsNullOrEmpty(HeadElementName))
                {
                    XElement xeHead = new XElement(HeadElementName);

                    // XContainer.Add clones attributes and elements that already have a parent, so
                    // the cached full XML is left unchanged.
                    _simInpFullXml.Attributes().ForEach(xa => { xeHead.Add(xa); });

                    // switcher_overlays is added first so it comes ahead of the copied children.
                    // Any switcher_overlays already in the source is skipped below so the result
                    // does not hold two of them.
                    xeHead.Add(new XElement("switcher_overlays"));
                    _simInpFullXml.Elements().ForEach(xe =>
                    {
                        if (!xe.Name.LocalName.Equals("switcher_overlays"))
                        {
                            if (xe.Name.LocalName.Equals("overlay"))
                            {
                                xeHead.Element("switcher_overlays").Add(xe);
                            }
                            else
                            {
                                xeHead.Add(xe);
                            }
                        }
                    });
                    return xeHead;
                }

                // Only DDR and WEB_FOLLOW inputs rebuild the full XML here. The others return what
                // BuildXElement last cached, which stays null until an outgoing change has been
                // recorded.
                if (bIsDDR)
                {
                    _simInpFullXml = DynSimInp.ToXElement();
                }
                else if (SimInpDataType == eSimInpDataType.WEB_FOLLOW)
                {
                    _simInpFullXml = DynSimInp.ToXElement();
                }

                return _simInpFullXml;
            }
            else if (xml == XmlType.PartialFull)
            {
                if (bIsMain && !string.IsNullOrEmpty(HeadElementName))
                {
                    XElement xeContent = null;

                    // An empty delta, with no attributes and no children, yields null instead of
                    // an empty head element.
                    if (_simInpChangedXml.HasAttributes || _simInpChangedXml.HasElements)
                    {
                        if (_simInpChangedXml.Element("overlay") != null)
                        {
                            // Works on a copy so the stored delta keeps its overlay children for
                            // later calls.
                            xeContent = new XElement(_simInpChangedXml);

                            // SetElementValue with a null value removes the first child of that
                            // name, so the loop strips every overlay from the copy.
                            while (xeContent.Element("overlay") != null)
                            {
                                xeContent.SetElementValue("overlay", null);
                            }

                            xeContent.Add(new XElement("switcher_overlays"));

                            // Appending the reversed sequence puts the overlays in reverse
                            // document order. Overlays o1 then o2 end up as o2 then o1 under
                            // switcher_overlays.
                            _simInpChangedXml.Elements("overlay").Reverse()
                                .ForEach(xeOverlay => { xeContent.Element("switcher_overlays").Add(new XElement(xeOverlay)); });
                        }
                        else
                        {
                            xeContent = _simInpChangedXml;
                        }
                    }
                    else
                    {
                        return null;
                    }
                    // The copy constructor duplicates attributes and children; only the name
                    // changes to the head name.
                    return new XElement(xeContent) { Name = HeadElementName };
                }
                else
                {
                    // Without grouping, the live delta element itself is returned, not a copy, or
                    // null when it is empty.
                    if (_simInpChangedXml != null && (_simInpChangedXml.HasAttributes || _simInpChangedXml.HasElements))
                    {
                        return _simInpChangedXml;
                    }

                    return null;
                }
            }
            else
            {
                // Unlike the Full branch, switcher_overlays is created here only when at least one
                // overlay exists, and it sits at the point where the first overlay appeared.
                if (bIsMain && !string.IsNullOrEmpty(HeadElementName))
                {
                    XElement xeHead = new XElement(HeadElementName);

                    _simInpChangedXml.Attributes().ForEach(xa => { xeHead.Add(xa); });


                    _simInpChangedXml.Elements().ForEach(xe =>
                    {
                        if (xe.Name.LocalName.Equals("overlay"))
                        {
                            if (xeHead.Element("switcher_overlays") == null)
                            {
                                xeHead.Add(new XElement("switcher_overlays"));
                            }

                            xeHead.Element("switcher_overlays").Add(xe);
                        }
                        else
                        {
                            xeHead.Add(xe);
                        }
                    });
                    return xeHead;
                }
                else
                {
                    // A delta that still equals the default skeleton, for example one holding only
                    // simulated_input_number, counts as no change and yields null.
                    if (_simInpChangedXml != null && !IsSimInpChangedXmlDefault())
                    {
                        if (_simInpChangedXml.HasAttributes || _simInpChangedXml.HasElements)
                        {
                            return _simInpChangedXml;
                        }
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Builds a fresh default skeleton on each call and compares the two serialized strings, so
        /// attribute order and formatting also affect the result.
        /// </summary>
        bool IsSimInpChangedXmlDefault()
        {
            XElement defXml = SetDefaultSimInpChangedXml(DynSimInp);
            return _simInpChangedXml != null && defXml != null && _simInpChangedXml.ToString().FastEquals(defXml.ToString());
        }

        #endregion XML for change see ProcessDataChanged below

        #region Event Handler to expose signal of change

        /// <summary>
        /// Reacts only to the end of processing in this object's own direction. The dictionaries
        /// are copied before they are cleared, so listeners get a stable snapshot, and changes
        /// raised while they run start a new batch. The event is raised only when DataChanged holds
        /// at least one entry.
        /// </summary>
        private void FinishedSourceChanges(object sender, FinishedProcessingMsgsEventArgs e)
        {
            if (XMLDirection == e.Direction)
            {
                if (DataChanged.Count > 0)
                {
                    Dictionary<eSimInpDataChanged, IValueWrapper> tmpDataChanged = DataChanged.ToDictionary(kv => kv.Key, kv => kv.Value);
                    DataChanged.Clear();
                    Dictionary<eSimInpDataChanged, IValueWrapper> tmpPrevData = PreviousData.ToDictionary(kv => kv.Key, kv => kv.Value);
                    PreviousData.Clear();
                    OnSimulatedInputDataChanged(new SimulatedInputDataChangedEventArgs(tmpDataChanged, tmpPrevData));
                }
                // Runs even when DataChanged was empty. Only the outgoing direction actually
                // empties the delta.
                ClearSimInpChangedXml(e.Direction);
            }

            // For incoming objects, the flag is cleared on both sides of the pair after each
            // finished batch.
            if ((XMLDirection == ProcessSourceChanges.xml_direction.Incoming) && WasInRossMode == true)
            {
                WasInRossMode = false;
                Twin.WasInRossMode = false;
            }
        }

        #endregion

        #region Private helper functions for SimulatedInput setup

        /// <summary>
        /// The delta starts as a copy of _defXml. For non-main inputs it also carries
        /// simulated_input_number, so the delta names the input it belongs to. That cast needs the
        /// non-main DynSimInp to implement IMESimulatedInput.
        /// </summary>
        private XElement SetDefaultSimInpChangedXml(ISimulatedInput ISI)
        {
            XElement simInpChangedXml = new XElement(_defXml);

            if (!bIsMain)
            {
                simInpChangedXml.SetAttributeValue("simulated_input_number", ((IMESimulatedInput)ISI).simulated_input_number);
            }

            return simInpChangedXml;
        }

        /// <summary>
        /// RemoveAll drops attributes and children but keeps the element. BuildXElement then sees
        /// it as empty and reseeds it with the default skeleton on the next change.
        /// </summary>
        private void ClearSimInpChangedXml(ProcessSourceChanges.xml_direction Direction)
        {
            if ((Direction == ProcessSourceChanges.xml_direction.Outgoing) && _simInpChangedXml!=null)
            {
                if (_simInpChangedXml.HasAttributes || _simInpChangedXml.HasElements)
                {
                    _simInpChangedXml.RemoveAll();
                }
            }
        }

        /// <summary>
        /// Both directions build DynSimInp and set the same T-bar indices. Outgoing sets the
        /// indices first, incoming sets them after the build.
        /// </summary>
        private void SetupMESimInp(Column col)
        {
            if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing)
            {
                // Each ME pane gets its own block of T-bar slots after the main ones. With 6 main
                // T-bars, 4 per pane and VirtualIndex 2, the BKGD index is 6 + 8 - 4 = 10.
                iBkgdIndex = bIsMain ? 0 : (Switcher.iTotalMainTBars + ((int)VirtualIndex * Switcher.iTotalMETBarsPerSwitcherPane) - Switcher.iTotalMETBarsPerSwitcherPane);
                // FTB sits after BKGD and its DSKs. With 2 ME DSKs, it is 10 + 2 + 1 = 13.
                iFtbIndex = bIsMain ? iBkgdIndex + Switcher.iMain_num_dsks + 1 : iBkgdIndex + Switcher.iME_num_dsks + 1;
                SetupExpandoObj();
            }
            else
            {
                SetupExpandoObj();
                PrepareIncomingAUTOing();
            }
        }

        /// <summary>
        /// Chooses the simulated input class in this order: main, DDR, virtual input, WEB_FOLLOW
        /// previews, then other previews. The first match wins. A later branch is only reached when
        /// the earlier ones fail, so a preview column with Id WEB_FOLLOW never gets the plain
        /// preview defaults.
        /// </summary>
        private void SetupExpandoObj()
        {
            // The module id of the column named "black" fills any slot that is given no source.
            var filler_name = Switcher.TheColumnList.GetColumnByName("black").SwitcherModuleId;
            ProcessSourceChanges.GetDefaultSources(SaveSourceAsInputName.No, out string default_level_value1, out string default_level_value2, out string default_level_value3, out string default_level_value4, out string default_key_source1, out string default_key_source2, out string default_key_source3, out string default_key_source4);
            if (bIsMain)
            {
                // Main starts with empty first and second level values. CreateSimInpInOutXml
                // passes the defaults there instead.
                DynSimInp = new SimulatedInputMain(string.Empty, string.Empty, default_key_source1, default_key_source2, default_key_source3, default_key_source4, filler_name);
            }
            else if (bIsDDR)
            {
                DynSimInp = new SimulatedInputDDR(TheeColumn.SwitcherInputNumber.Value, TheeColumn.DdrSourceA.Value.ToString(), TheeColumn.DdrSourceB.Value.ToString(), default_level_value3, default_level_value4, default_key_source1, default_key_source2, default_key_source3, default_key_source4, filler_name);
            }
            else if (TheeColumn.Type == ColumnType.VirtualInput)
            {
                DynSimInp = new SimulatedInputME(SwitcherInputNumber.Value, string.Empty, string.Empty, string.Empty, string.Empty, default_key_source1, default_key_source2, default_key_source3, default_key_source4, filler_name);
            }
            else if (TheeColumn.Type == ColumnType.Previews && TheeColumn.Id.FastEquals("WEB_FOLLOW"))
            {
                // WEB_FOLLOW source A defaults to the first virtual input column, but a non-empty
                // session attribute overrides it. Every other slot gets the filler.
                var defaultSrcAValue = Switcher.TheColumnList.GetColumnByType(ColumnType.VirtualInput).FirstOrDefault().SwitcherModuleId;
                if (!string.IsNullOrEmpty(SessionHandler.GetSessionHandler().GetAttribute("WEB_FOLLOW")))
                {
                    defaultSrcAValue = SessionHandler.GetSessionHandler().GetAttribute("WEB_FOLLOW");
                }
                DynSimInp = new SimulatedInputME(SwitcherInputNumber.Value, defaultSrcAValue, filler_name, filler_name, filler_name, filler_name, filler_name, filler_name, filler_name, filler_name);
            }
            else if (TheeColumn.Type == ColumnType.Previews)
            {
                DynSimInp = new SimulatedInputME(SwitcherInputNumber.Value, default_level_value1, default_level_value2, default_level_value3, default_level_value4, default_key_source1, default_key_source2, default_key_source3, default_key_source4, filler_name);
            }

            // Every attribute change of the new object is routed into DataChanged and the XML
            // delta.
            DynSimInp.AttributeChanged += DynSimInp_AttributeChanged;
        }

        /// <summary>
        /// Uses the same formula as SetupMESimInp, for objects whose direction is incoming.
        /// </summary>
        private void PrepareIncomingAUTOing()
        {
            iBkgdIndex = bIsMain ? 0 : (Switcher.iTotalMainTBars + ((int)VirtualIndex * Switcher.iTotalMETBarsPerSwitcherPane) - Switcher.iTotalMETBarsPerSwitcherPane);
            iFtbIndex = bIsMain ? iBkgdIndex + Switcher.iMain_num_dsks + 1 : iBkgdIndex + Switcher.iME_num_dsks + 1;
        }

        /// <summary>
        /// Preview variants fix BKGD at slot 0, so with 2 DSKs FTB lands at 0 + 2 + 1 = 3.
        /// </summary>
        private void PreparePreviewIncomingAUTOing()
        {
            iBkgdIndex = 0;
            iFtbIndex = bIsMain ? iBkgdIndex + Switcher.iMain_num_dsks + 1 : iBkgdIndex + Switcher.iME_num_dsks + 1;
        }

        private void PrepareMEPreviewIncomingAUTOing()
        {
            iBkgdIndex = 0;
            iFtbIndex = bIsMain ? iBkgdIndex + Switcher.iMain_num_dsks + 1 : iBkgdIndex + Switcher.iME_num_dsks + 1;
        }

        private void PrepareMEFOLLOWIncomingAUTOing()
        {
            iBkgdIndex = 0;
            iFtbIndex = bIsMain ? iBkgdIndex + Switcher.iMain_num_dsks + 1 : iBkgdIndex + Switcher.iME_num_dsks + 1;
        }

        #endregion

        #region Helper method to build XElement for changes

        private void DynSimInp_AttributeChanged(object sender, AttributeChangedEventArgs e)
        {
            DynSimInpAttrChanged(sender, e);
        }

        /// <summary>
        /// Builds default XML for a column without touching any instance state. The SaveAsInputName
        /// argument is passed through to the default source lookup.
        /// </summary>
        public static XElement CreateSimInpInOutXml(Column col, SimulatedInputType sit, SaveSourceAsInputName SaveAsInputName = SaveSourceAsInputName.No)
        {
            var filler_name = Switcher.TheColumnList.GetColumnByName("black").SwitcherModuleId;
            ProcessSourceChanges.GetDefaultSources(SaveAsInputName, out string default_level_value1, out string default_level_value2, out string default_level_value3, out string default_level_value4, out string default_key_source1, out string default_key_source2, out string default_key_source3, out string default_key_source4);
            if (sit == SimulatedInputType.Main)
            {
                return new SimulatedInputMain(default_level_value1, default_level_value2, default_key_source1, default_key_source2, default_key_source3, default_key_source4, filler_name).ToXElement();
            }

            return new SimulatedInputME(col.SwitcherInputNumber.Value, default_level_value1, default_level_value2, default_level_value3, default_level_value4, default_key_source1, default_key_source2, default_key_source3, default_key_source4, filler_name).ToXElement();
        }

        /// <summary>
        /// Dispatches on column type or default name. Every recognized kind builds DynSimInp.
        /// Incoming objects also set their AUTO indices, and the two preview kinds switch the pane
        /// to Dsk mode. A name that matches no branch only triggers a debugger break, and no
        /// DynSimInp is built.
        /// </summary>
        private void SetupOtherSimInps(Column col)
        {
            if (col.Type == ColumnType.DDR)
            {
                SetupExpandoObj();
            }
            else if (col.DefaultName.FastEquals("PREVIEW"))
            {
                if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing)
                {
                    SetupExpandoObj();
                }
                else
                {
                    SetupExpandoObj();
                    PreparePreviewIncomingAUTOing();
                    SwitcherPaneMode = SwitcherConfigurationMode.Dsk;
                }

                // Maps this pane's A to D and DSK sources onto the preview entries of the shared
                // enum.
                eSourceA = eAllSwitcherSources.Prev_InputA;
                eSourceB = eAllSwitcherSources.Prev_InputB;
                eSourceC = eAllSwitcherSources.Prev_InputC;
                eSourceD = eAllSwitcherSources.Prev_InputD;
                eDSK1Source = eAllSwitcherSources.Prev_Dsk1;
                eDSK2Source = eAllSwitcherSources.Prev_Dsk2;
                eDSK3Source = eAllSwitcherSources.Prev_Dsk3;
                eDSK4Source = eAllSwitcherSources.Prev_Dsk4;
            }
            else if (col.DefaultName.FastEquals("ME_PREVIEW"))
            {
                if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing)
                {
                    SetupExpandoObj();
                }
                else
                {
                    SetupExpandoObj();
                    PrepareMEPreviewIncomingAUTOing();
                    SwitcherPaneMode = SwitcherConfigurationMode.Dsk;
                }

                eSourceA = eAllSwitcherSources.MEPrev_InputA;
                eSourceB = eAllSwitcherSources.MEPrev_InputB;
                eSourceC = eAllSwitcherSources.MEPrev_InputC;
                eSourceD = eAllSwitcherSources.MEPrev_InputD;
                eDSK1Source = eAllSwitcherSources.MEPrev_Dsk1;
                eDSK2Source = eAllSwitcherSources.MEPrev_Dsk2;
                eDSK3Source = eAllSwitcherSources.MEPrev_Dsk3;
                eDSK4Source = eAllSwitcherSources.MEPrev_Dsk4;
            }
            else if (col.DefaultName.FastEquals("ME_FOLLOW"))
            {
                if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing)
                {
                    SetupExpandoObj();
                }
                else
                {
                    SetupExpandoObj();
                    PrepareMEFOLLOWIncomingAUTOing();
                }
            }
            else
            {
                Switcher.DebuggerBreak();
            }
        }

        /// <summary>
        /// The main input builds its object in both directions, but sets AUTO indices only when
        /// incoming.
        /// </summary>
        private void SetupMainSimInp()
        {
            SetupExpandoObj();
            if (XMLDirection == ProcessSourceChanges.xml_direction.Incoming)
            {
                PrepareIncomingAUTOing();
            }
        }

        /// <summary>
        /// xmlChged is a shared buffer that is reset on each call. A change reported under the name
        /// "AttributeChanged" is ignored. A mapped path stores its value in DataChanged, unboxed to
        /// string, double, int or short where it is one of those. Unmapped paths still reach the
        /// XML delta.
        /// </summary>
        private void DynSimInpAttrChanged(object sender, AttributeChangedEventArgs e)
        {
            xmlChged.Length = 0;
            if (e.attrChgd.NotEquals("AttributeChanged"))
            {
                xmlChged.Append(e.attrChgd);
                eSimInpDataChanged ESIDC = eSimInpDataChanged.None;
                if (DataChangeToESIDC.TryGetValue(xmlChged.ToString(), out ESIDC))
                {
                    // The is checks match only those exact boxed types. A boxed long or float, for
                    // example, falls through to the untyped branch.
                    if (e.NewValue is string)
                    {
                        DataChanged.AddOrUpdate(ESIDC, (string)e.NewValue);
                    }
                    else if (e.NewValue is double)
                    {
                        DataChanged.AddOrUpdate(ESIDC, (double)e.NewValue);
                    }
                    else if (e.NewValue is int)
                    {
                        DataChanged.AddOrUpdate(ESIDC, (int)e.NewValue);
                    }
                    else if (e.NewValue is short)
                    {
                        DataChanged.AddOrUpdate(ESIDC, (short)e.NewValue);
                    }
                    else if (e.NewValue != null)
                    {
                        DataChanged.AddOrUpdate(ESIDC, e.NewValue);
                    }
                    else
                    {
                        // A null new value on a mapped path records nothing and only triggers a
                        // debugger break, but the XML step below still runs.
                        Switcher.DebuggerBreak();
                        
                    }
                }

                BuildXElement(e);
            }
        }

        /// <summary>
        /// Only outgoing objects build XML. Each change refreshes the full snapshot, and reseeds
        /// the delta from the default skeleton whenever it is empty.
        /// </summary>
        private void BuildXElement(AttributeChangedEventArgs e)
        {
            if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing)
            {
                _simInpFullXml = bIsMain ? DynSimInp.ToXElement() : (bIsDDR ? DynSimInp.ToXElement() : DynSimInp.ToXElement());
                if (_simInpChangedXml == null || (!_simInpChangedXml.HasAttributes && !_simInpChangedXml.HasElements))
                {
                    _simInpChangedXml = SetDefaultSimInpChangedXml(DynSimInp);
                }

                // Paths ending in SuffixSilent still refresh the full XML, but they are kept out
                // of the delta.
                if (!xmlChged.ToString().EndsWith(SuffixSilent))
                {
                    // The path is split on dots. For "a.b.c", segment "a" stands for the delta
                    // root itself, "b" is found or created as its child, and "c" becomes an
                    // attribute on it.
                    var xmlNodes = xmlChged.ToString().Split('.').ToList();
                    UpdateSimInpChgedXml(_simInpChangedXml, xmlNodes, e.NewValue);
                }
            }
        }

        /// <summary>
        /// Walks down one path segment per call. At each level it makes sure the next child exists,
        /// then recurses into it. A segment written as name#n stands for a child "name" whose
        /// z_order_position attribute is n, so "overlay#2" gives an overlay element with
        /// z_order_position="2".
        /// </summary>
        void UpdateSimInpChgedXml(/*exp_obj*/XElement xe, List<string> ListOfNodeNames, object value, int Level = 0)
        {
            if (xe == null)
            {
                return;
            }
            // Base case: the last segment is the attribute name on the current element. A null
            // value makes SetAttributeValue remove that attribute.
            if (Level == ListOfNodeNames.Count - 2)
            {
                xe.SetAttributeValue(ListOfNodeNames[Level + 1] /* name */, value);
            }
            else
            {
                //grab_image.image.#0.filename
                bool found = false;
                if (xe.HasElements)
                {
                    found = false;
                    if (ListOfNodeNames[Level + 1].Contains('#'))
                    {
                        // For numbered segments, an existing child counts as found only when both
                        // its name and its z_order_position match. A different position gets its
                        // own element.
                        found = xe.Elements().Any(XE => XE.Name.LocalName.FastEquals(ListOfNodeNames[Level + 1].Split('#')[0]) && XE.Attribute("z_order_position").Value.FastEquals(ListOfNodeNames[Level + 1].Split('#')[1]));
                    }
                    else
                    {
                        found = xe.Elements().Select(XE => XE.Name.LocalName).Any(xeName => xeName.FastEquals(ListOfNodeNames[Level + 1]));
                    }

                    // The missing child is created here so that the lookup below finds it.
                    if (!found)
                    {
                        if (ListOfNodeNames[Level + 1].Contains('#'))
                        {
                            xe.Add(new XElement(ListOfNodeNames[Level + 1].Split('#')[0], new XAttribute("z_order_position", ListOfNodeNames[Level + 1].Split('#')[1])));
                        }
                        else
                        {
                            xe.Add(new XElement(ListOfNodeNames[Level + 1]));
                        }
                    }
                }
                else if (ListOfNodeNames[Level + 1].Contains('#'))
                {
                    xe.Add(new XElement(ListOfNodeNames[Level + 1].Split('#')[0], new XAttribute("z_order_position", ListOfNodeNames[Level + 1].Split('#')[1])));
                }
                else
                {
                    xe.Add(new XElement(ListOfNodeNames[Level + 1]));
                }

                // Fetches the child again to descend into it. A numbered segment takes the first
                // element whose position matches; a plain one takes the first element of that
                // name.
                XElement next = null;
                if (ListOfNodeNames[Level + 1].Contains('#'))
                {
                    var nodeName = ListOfNodeNames[Level + 1].Split('#')[0];
                    var searchNum = ListOfNodeNames[Level + 1].Split('#')[1];
                    next = xe.Elements(nodeName).FirstOrDefault(elem => elem.Attribute("z_order_position") != null && elem.Attribute("z_order_position").Value.Equals(searchNum));
                }
                else
                {
                    next = xe.Element(ListOfNodeNames[Level + 1]);
                }

                // If no child is found, the next call returns at the null check and the value is
                // not written.
                UpdateSimInpChgedXml(next, ListOfNodeNames, value, Level: Level + 1);
            }
        }

        #endregion
    }

    #endregion
}
