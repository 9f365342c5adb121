/*
 * Reads and writes the per-overlay animation settings of the simulated input (tracking source,
 * position smoothness and speed), and converts its XML between the stored and saved forms. The
 * index accessors map a 1-based DSK index onto DynSimInp.overlay. Each actual change is wrapped in
 * BeginChanges(false)/FinishChanges(false), and a write happens only when the value differs.
 * GetSimulatedInput builds a trimmed deep copy of _simInpFullXml, translating source ids to column
 * ids and filling tbar positions from DynSimInp or the twin instance. LoadPositioningDataOnly goes
 * the other way: it applies sources, effects, overlays and background tbar attributes from an
 * element inside one change bracket.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Xml.Linq;

using Components.UI.Controls;
using Framework.UI;

using _global_variable = Components.UI.Switcher.Switcher;

namespace Components.UI.Switcher
{
    public partial class SimulatedInputData
    {
        #region SIM DSK
        /// <summary>
        /// Maps iIndex 1..4 to overlay[iIndex - 1] and returns true only if that overlay exists.
        /// For example, iIndex 3 with two overlays falls through to false. Zero or negative indexes
        /// call DebuggerBreak and return false, and so do indexes above 4.
        /// </summary>
        internal bool SetDskTrackingSourceByIndex(int iIndex, bool bIsTrackEnabled, int iTrackingSource)
        {
            if (iIndex <= 0)
            {
                _global_variable.DebuggerBreak();
                return false; // ----------------->
            }

            // Each branch checks Count before indexing, so a DSK missing from DynSimInp is
            // reported as false rather than read out of range.
            if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[0].position;

                UpdateDskTracking(bIsTrackEnabled, iTrackingSource, position_);
                return true; // ----------------->
            }

            if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[1].position;

                UpdateDskTracking(bIsTrackEnabled, iTrackingSource, position_);
                return true; // ----------------->
            }

            if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[2].position;

                UpdateDskTracking(bIsTrackEnabled, iTrackingSource, position_);
                return true; // ----------------->
            }

            if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[3].position;

                UpdateDskTracking(bIsTrackEnabled, iTrackingSource, position_);
                return true; // ----------------->
            }

            // Indexes 1..4 whose overlay is absent reach this point without a DebuggerBreak call;
            // only indexes above 4 make that call here.
            if (iIndex > 4)
            {
                _global_variable.DebuggerBreak();
            }

            return false; // ----------------->
        }

        /// <summary>
        /// Stores the tracking source in track_from, or -1 when tracking is disabled. Nothing is
        /// written and no change bracket is opened when track_from already equals that target.
        /// </summary>
        private void UpdateDskTracking(bool bIsTrackEnabled, int iTrackingSource, SimulatedInputNS.Position position_)
        {
            if (position_.track_from != (bIsTrackEnabled ? iTrackingSource : -1))
            {
                if (bIsTrackEnabled == true)
                {
                    // iTrackingSource is a column index here. For a DDR column that has a current
                    // physical source, that source's value is stored instead of the column index.
                    Column column_ = _global_variable.TheColumnList.GetColumnByColumnIndex(iTrackingSource);
                    
                    if (column_ != null)
                    {
                        if (column_.Type == Interfaces.Constants.ColumnType.DDR)
                        {
                            if (column_.CurrentPhysicalSource != null)
                            {
                                iTrackingSource = column_.CurrentPhysicalSource.Value;
                            }
                        }
                    }
                }

                // The Begin/Finish pair brackets the single field write; both are called with
                // false, as in every setter in this file.
                BeginChanges(false);
                position_.track_from = bIsTrackEnabled ? iTrackingSource : -1;
                FinishChanges(false);
            }
        }

        /// <summary>
        /// Reads position.smooth of the overlay for the 1-based index. If there is no such overlay,
        /// Smooth is set to 0.0 and the method returns false. Unlike the setter, an index above 4
        /// lands in the empty else without calling DebuggerBreak.
        /// </summary>
        internal bool GetDSKAnimPosSmoothnessByIndex(int iIndex, out double Smooth)
        {
            SimulatedInputNS.Position position_ = null;

            if (iIndex <= 0)
            {
                _global_variable.DebuggerBreak();
            }

            else if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                position_ = DynSimInp.overlay[0].position;

            }

            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                position_ = DynSimInp.overlay[1].position;
            }

            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                position_ = DynSimInp.overlay[2].position;
            }

            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                position_ = DynSimInp.overlay[3].position;
            }

            else
            {
            }

            // position_ stays null for every unmatched case, so this one check decides both the
            // out value and the result.
            if (position_ != null)
            {
                Smooth = position_.smooth;
                return true; // ----------------->
            }

            Smooth = 0.0;
            return false; // ----------------->
        }


        /// <summary>
        /// Same index mapping and false results as SetDskTrackingSourceByIndex, except that indexes
        /// above 4 return false without calling DebuggerBreak. The default of -1.0 is passed on
        /// unchanged.
        /// </summary>
        internal bool SetDSKAnimPosSmoothnessByIndex(int iIndex, double Smooth = -1.0d)
        {
            if (iIndex <= 0)
            {
                _global_variable.DebuggerBreak();
                return false; // ----------------->
            }

            if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[0].position;

                UpdateDskPosSmooth(Smooth, position_);
                return true; // ----------------->
            }

            if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[1].position;
                UpdateDskPosSmooth(Smooth, position_);
                return true; // ----------------->
            }

            if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[2].position;
                UpdateDskPosSmooth(Smooth, position_);
                return true; // ----------------->
            }

            if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[3].position;
                UpdateDskPosSmooth(Smooth, position_);
                return true; // ----------------->
            }

            return false; // ----------------->
        }

        /// <summary>
        /// Writes position.smooth only when it differs from Smooth, so setting the same value twice
        /// opens no change bracket.
        /// </summary>
        private void UpdateDskPosSmooth(double Smooth, SimulatedInputNS.Position position_)
        {
            if (position_.smooth != Smooth)
            {
                BeginChanges(false);
                position_.smooth = Smooth;
                FinishChanges(false);
            }
        }

        /// <summary>
        /// Public entry that caps the smoothness by the absolute speed when a finite speed is
        /// given. For example, value 0.8 and speed -0.5 give Min(0.5, 0.8) = 0.5. A null, NaN or
        /// infinite speed leaves the value as passed.
        /// </summary>
        public bool SetDskPosSmooth(int index, double value, double? speed=null)
        {
            double smooth = value;

            if (speed != null && speed.HasValue && !double.IsInfinity(speed.Value) && !double.IsNaN(speed.Value))
            {
                smooth = Math.Min(Math.Abs(speed.Value), smooth);
            }

            // The setter's result is not passed on, so this method returns true even when the
            // index has no overlay.
            SetDSKAnimPosSmoothnessByIndex(index, smooth);

            return true;
        }

        /// <summary>
        /// Despite the nullable return type, every path returns a number. Missing overlays and
        /// invalid indexes yield 0.0, which a caller cannot tell apart from a stored smoothness of
        /// 0.0.
        /// </summary>
        public double? GetAnimPosSmoothnessForDSKsByIndex(int iIndex)
        {
            // Indexes of zero or less and indexes above 4 both call DebuggerBreak. Indexes 1..4
            // with no overlay return 0.0 silently.
            if (iIndex <= 0)
            {
                _global_variable.DebuggerBreak();
                return 0.0; // ----------------->
            }

            if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                return DynSimInp.overlay[0].position.smooth;
            }

            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                return DynSimInp.overlay[1].position.smooth;
            }

            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                return DynSimInp.overlay[2].position.smooth;
            }

            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                return DynSimInp.overlay[3].position.smooth;
            }

            else if (iIndex > 4)
            {
                _global_variable.DebuggerBreak();
            }

            return 0.0;
        }

        /// <summary>
        /// Mirrors GetDSKAnimPosSmoothnessByIndex for position.speed. A missing overlay gives Speed
        /// 0.0 and false, and only indexes of zero or less call DebuggerBreak.
        /// </summary>
        internal bool GetDSKAnimPosSpeedByIndex(int iIndex, out double Speed)
        {
            SimulatedInputNS.Position position_ = null;

            if (iIndex <= 0)
            {
                _global_variable.DebuggerBreak();
            }

            else if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                position_ = DynSimInp.overlay[0].position;
            }

            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                position_ = DynSimInp.overlay[1].position;
            }

            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                position_ = DynSimInp.overlay[2].position;
            }

            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                position_ = DynSimInp.overlay[3].position;
            }

            else
            {

            }

            if (position_ != null)
            {
                Speed = position_.speed;

                return true;
            }

            Speed = 0.0;

            return false; // ----------------->
        }

        /// <summary>
        /// Sets position.speed for the overlay at the 1-based index and returns whether that
        /// overlay exists. The default speed is 1000.0.
        /// </summary>
        internal bool SetDSKAnimPosSpeedByIndex(int iIndex, double Speed = 1000.0d)
        {
            // Zero and either infinity are replaced by 1000.0 before the index is checked. NaN
            // passes neither test and is forwarded as given.
            if ( Speed == 0.0 || Double.IsInfinity(Speed) == true)
            {
                Speed = 1000.0;
            }

            if (iIndex <= 0)
            {
                _global_variable.DebuggerBreak();
                return false; // ----------------->
            }

            if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[0].position;

                UpdateDskPosSpeed(Speed, position_);
                return true; // ----------------->
            }

            if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[1].position;
                UpdateDskPosSpeed(Speed, position_);
                return true; // ----------------->
            }

            if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[2].position;
                UpdateDskPosSpeed(Speed, position_);
                return true; // ----------------->
            }

            if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                SimulatedInputNS.Position position_ = DynSimInp.overlay[3].position;
                UpdateDskPosSpeed(Speed, position_);
                return true; // ----------------->
            }

            return false; // ----------------->
        }

        /// <summary>
        /// Writes position.speed inside a change bracket only when the stored value differs from
        /// Speed.
        /// </summary>
        private void UpdateDskPosSpeed(double Speed, SimulatedInputNS.Position position_)
        {
            if (position_.speed != Speed)
            {
                BeginChanges(false);
                position_.speed = Speed;
                FinishChanges(false);
            }
        }

        /// <summary>
        /// Mirrors GetAnimPosSmoothnessForDSKsByIndex for speed: every miss returns 0.0 and never
        /// null, and DebuggerBreak is called for indexes outside 1..4.
        /// </summary>
        public double? GetAnimPosSpeedForDSKsByIndex(int iIndex)
        {
            if (iIndex <= 0)
            {
                _global_variable.DebuggerBreak();
                return 0.0; // ----------------->
            }

            if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                return DynSimInp.overlay[0].position.speed;
            }

            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                return DynSimInp.overlay[1].position.speed;
            }

            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                return DynSimInp.overlay[2].position.speed;
            }

            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                return DynSimInp.overlay[3].position.speed;
            }

            else if (iIndex > 4)
            {
                _global_variable.DebuggerBreak();
            }

            return 0.0;
        }

        #endregion

        /// <summary>
        /// Looks up the column whose internal switcher module id is ID, using Default when ID is
        /// null or empty, and returns that column's Id. If no column matches, Default itself is
        /// returned, so the result is never null unless Default is.
        /// </summary>
        private string GetInputNameFromInputInt(string ID, string Default = "DDR1")
        {
            // RETURN THE INPUT WITH THIS PHYS. INDEX

            Column column_ = _global_variable.TheColumnList.GetColumnByInternalSwitcherModuleId(string.IsNullOrEmpty(ID) ? Default : ID);

            if (column_ == null)
            {
                return Default;
            }

            return column_.Id; // ----------------->
        }

        /// <summary>
        /// Returns null when no full XML has been stored. Otherwise it returns a modified copy, so
        /// _simInpFullXml itself is never changed here. With SaveSourceAsInputName.No, source
        /// attributes are translated from module ids to column ids; with any other value they are
        /// left as stored.
        /// </summary>
        internal XElement GetSimulatedInput(SaveSourceAsInputName SaveAsInputName = SaveSourceAsInputName.No)
        {
            if (_simInpFullXml == null)
            {
                return null;
            }

            // The XElement copy constructor copies the whole tree, so every edit below touches
            // only the returned element.
            XElement xeCopyXML = new XElement(_simInpFullXml);

            if (this.bIsMain == true)
            {
                if (SaveAsInputName == SaveSourceAsInputName.No)
                {
                    // Both main_source and preview_source must be present, since their Value is
                    // read directly. Each falls back to its own default source when no column
                    // matches.
                    xeCopyXML.SetAttributeValue("main_source", GetInputNameFromInputInt(xeCopyXML.Attribute("main_source").Value, _global_variable.DefSourceASource));
                    xeCopyXML.SetAttributeValue("preview_source", GetInputNameFromInputInt(xeCopyXML.Attribute("preview_source").Value, _global_variable.DefSourceBSource));
                }

                // Guarantees that the main copy always carries an effect attribute, empty if it
                // had none or it was null.
                if (ControlsHelper.IsXAttributeExistAndNotNull(xeCopyXML, "effect") == false)
                {
                    xeCopyXML.SetAttributeValue("effect", string.Empty);
                }

                if (xeCopyXML.Element("tbar") != null)
                {
                    // Setting an attribute to null removes it, so the main tbar keeps swap_at_end
                    // and position but loses barrier, speed and smooth.
                    xeCopyXML.Element("tbar").SetAttributeValue("swap_at_end", true);
                    xeCopyXML.Element("tbar").SetAttributeValue("barrier", null);
                    xeCopyXML.Element("tbar").SetAttributeValue("speed", null);
                    xeCopyXML.Element("tbar").SetAttributeValue("smooth", null);

                    // Position is taken from the twin of the Main entry in AllSimulatedInputData,
                    // whatever this instance is. Without a value there, the copied position is
                    // kept, although it can still be replaced further below.
                    double? dPosition = Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.BKGDTBarPositionDbl;

                    if (dPosition != null)
                        if (dPosition != null)
                        {
                            xeCopyXML.Element("tbar").SetAttributeValue("position", dPosition.Value);
                        }
                }
            }
            else
            {
                // For a non-main instance, each source_a..source_d child gets its source replaced
                // by the matching SourceXSwitcherID. Its position smooth and speed are reset to -1
                // and 1000. Each of these children must contain a position element.
                if (SaveAsInputName == SaveSourceAsInputName.No)
                {
                    ControlsHelper.ForEach(xeCopyXML.Elements(), (xe) =>
                        {
                            if (xe.Name.LocalName.Equals("source_a"))
                            {
                                string xeSourceASource = xe.Attribute("source").Value;

                                xe.SetAttributeValue("source", SourceASwitcherID);

                                xe.Element("position").SetAttributeValue("smooth", -1);
                                xe.Element("position").SetAttributeValue("speed", 1000);
                            }

                            else if (xe.Name.LocalName.Equals("source_b"))
                            {
                                string xeSourceBSource = xe.Attribute("source").Value;

                                xe.SetAttributeValue("source", SourceBSwitcherID);

                                xe.Element("position").SetAttributeValue("smooth", -1);
                                xe.Element("position").SetAttributeValue("speed", 1000);
                            }

                            else if (xe.Name.LocalName.Equals("source_c"))
                            {
                                string xeSourceCSource = xe.Attribute("source").Value;

                                xe.SetAttributeValue("source", SourceCSwitcherID);

                                xe.Element("position").SetAttributeValue("smooth", -1);
                                xe.Element("position").SetAttributeValue("speed", 1000);
                            }

                            else if (xe.Name.LocalName.Equals("source_d"))
                            {
                                string xeSourceDSource = xe.Attribute("source").Value;

                                xe.SetAttributeValue("source", SourceDSwitcherID);

                                xe.Element("position").SetAttributeValue("smooth", -1);
                                xe.Element("position").SetAttributeValue("speed", 1000);
                            }
                        });
                }
            }

            // Each overlay default comes from this five-entry list by the overlay's position among
            // the overlay elements, so indexes 0..4 can be looked up.
            if (SaveAsInputName == SaveSourceAsInputName.No)
            {
                List<string> ListOfDefOverlaySources = new List<string> { _global_variable.DefOvr1Source, _global_variable.DefOvr2Source, _global_variable.DefOvr3Source, _global_variable.DefOvr4Source, _global_variable.DefFTBSource };

                ControlsHelper.ForEach(xeCopyXML.Elements("overlay").Select((x, i) => new { Value = x, Index = i }), (overlay) =>
                    {
                        if (ControlsHelper.IsXAttributeExistAndNotNull(overlay.Value, "source") == true)
                        {
                            string sSource = overlay.Value.Attribute("source").Value;
                            // The overlay whose index equals the DSK count (MainNumDSKs for main,
                            // MENumDSKs otherwise) defaults to the FTB source. For example, with
                            // MainNumDSKs = 4, overlay 4 uses DefFTBSource and overlay 1 uses
                            // DefOvr2Source.
                            string sResultSwitcherID = GetInputNameFromInputInt(sSource, ((this.bIsMain == true && Entities.Versioning.MainNumDSKs == overlay.Index)
                                                                                    || (this.bIsMain == false && Entities.Versioning.MENumDSKs == overlay.Index) ? _global_variable.DefFTBSource : ListOfDefOverlaySources[overlay.Index]));

                            overlay.Value.SetAttributeValue("source", sResultSwitcherID);
                        }
                    });
            }

            string sLookAheadPreview = string.Empty;
            double? dLookAheadPreviewAsDbl = null;
            if (xeCopyXML.Element("tbar") != null)
            {
                // Speed is removed from the background tbar for every kind of instance, after the
                // main-only handling above.
                xeCopyXML.Element("tbar").SetAttributeValue("speed", null);

                // Only the look-ahead case parses a number, so dLookAheadPreviewAsDbl stays null
                // in the other branch.
                if (this.bIsLookAheadPreview == true)
                {
                    // An incoming direction reads this instance's own tbar position; any other
                    // direction reads the twin's.
                    sLookAheadPreview = XMLDirection == ProcessSourceChanges.xml_direction.Incoming ? DynSimInp.tbar.position : Twin.DynSimInp.tbar.position;

                    if (sLookAheadPreview.IsNOTNullOrEmptyOrEmptySpace())
                    {
                        if (sLookAheadPreview.Contains(','))
                        {
                            // A comma-separated position such as "0.7,0.2" is compared by its
                            // first part only, 0.7; the full string is still what gets written.
                            dLookAheadPreviewAsDbl = sLookAheadPreview.Split(',')[0].ToDouble();
                        }

                        else
                        {
                            dLookAheadPreviewAsDbl = sLookAheadPreview.ToDouble();
                        }
                    }
                }
                else
                {
                    sLookAheadPreview = DynSimInp.tbar.position;
                }

                // The position is written when no background position is stored, or when both
                // numbers exist and differ. For example, stored 0.5 and look-ahead "0.7,0.2" gives
                // 0.7 ≠ 0.5, so the attribute is overwritten. Outside look-ahead the parsed value
                // is null, so a stored background position leaves the copied attribute untouched.
                // An empty source string is written as "0.0".
                if  (    (BKGDTBarPositionDbl == null)
                      || (BKGDTBarPositionDbl != null && dLookAheadPreviewAsDbl != null && BKGDTBarPositionDbl.Value.Equals(dLookAheadPreviewAsDbl.Value) == false)
                    )
                {
                    xeCopyXML.Element("tbar").SetAttributeValue("position", sLookAheadPreview.IsNOTNullOrEmptyOrEmptySpace() ? sLookAheadPreview : "0.0");
                }

                // A plain non-main, non-look-ahead instance also loses barrier and smooth on its
                // background tbar.
                if (this.bIsMain == false && this.bIsLookAheadPreview == false )
                {
                    xeCopyXML.Element("tbar").SetAttributeValue("barrier", null);
                    xeCopyXML.Element("tbar").SetAttributeValue("speed", null);
                    xeCopyXML.Element("tbar").SetAttributeValue("smooth", null);
                }
            }

            {
                // DynSimInp.overlay is indexed by each overlay element's position in the XML, so
                // both must list overlays in the same order and the live list must be at least as
                // long.
                foreach (var overlay in xeCopyXML.Elements("overlay").Select((x, i) => new { Value = x, Index = i }))
                {
                    if (overlay.Value.Element("tbar") != null)
                    {
                        // Look-ahead always reads its own live overlay position. Otherwise an
                        // outgoing direction reads the twin's and any other direction reads its
                        // own, which is the reverse of the background tbar rule above.
                        if (bIsLookAheadPreview == true)
                        {
                            // Invariant culture keeps the decimal separator as a dot, so the
                            // written value is culture-independent.
                            sLookAheadPreview = DynSimInp.overlay[overlay.Index].tbar.position.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing)
                            {
                                sLookAheadPreview = Twin.DynSimInp.overlay[overlay.Index].tbar.position.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                sLookAheadPreview = DynSimInp.overlay[overlay.Index].tbar.position.ToString(CultureInfo.InvariantCulture);
                            }
                        }

                        overlay.Value.Element("tbar").SetAttributeValue("speed", null);
                        overlay.Value.Element("tbar").SetAttributeValue("barrier", null);
                        overlay.Value.Element("tbar").SetAttributeValue("smooth", null);

                        // Overlay tbars keep only the position attribute from this group; speed,
                        // barrier and smooth are removed just above.
                        overlay.Value.Element("tbar").SetAttributeValue("position", sLookAheadPreview.IsNOTNullOrEmptyOrEmptySpace() ? sLookAheadPreview : "0.0");
                    }

                    // Overlay position elements lose smooth and speed, unlike the source_a..d
                    // positions, which were given -1 and 1000 earlier.
                    if (overlay.Value.Element("position") != null)
                    {
                        overlay.Value.Element("position").SetAttributeValue("smooth", null);
                        overlay.Value.Element("position").SetAttributeValue("speed", null);
                    }
                }
            }

            // Once Switcher reports loading finished, matte, crop and procamp are dropped from the
            // copy. Element returns only the first child with a name, so just one of each is
            // removed.
            if (Switcher.bFinishedLoading == true)
            {
                if (xeCopyXML.Element("matte") != null)
                {
                    xeCopyXML.Element("matte").Remove();
                }

                if (xeCopyXML.Element("crop") != null)
                {
                    xeCopyXML.Element("crop").Remove();
                }

                if (xeCopyXML.Element("procamp") != null)
                {
                    xeCopyXML.Element("procamp").Remove();
                }
            }

            return xeCopyXML; // -------------------->
        }





        /// <summary>
        /// Loads sources, effects, overlays and background tbar settings from a copy of xeLoad
        /// inside one BeginChanges/FinishChanges bracket. A null element calls DebuggerBreak and
        /// returns before the bracket is opened.
        /// </summary>
        internal void LoadPositioningDataOnly(XElement xeLoad, bool bSendWithRegular = false)
        {
            bool bCopyExpanded = true;

            if (xeLoad == null)
            {
                _global_variable.DebuggerBreak();
                return; // ----------------->
            }

            // The loaders below receive this deep copy, so xeLoad itself is not modified here.
            XElement xeLoadedXML = new XElement(xeLoad);

            BeginChanges(false);

            //SIMULATED INPUTS
            if (this.bIsMain == false)
            {
                // Only non-main instances have the four source_a..source_d inputs; each is loaded
                // with bCopyExpanded true.
                LoadSimulatedInputSourceABCD(xeLoadedXML, "source_a", bCopyExpanded);
                LoadSimulatedInputSourceABCD(xeLoadedXML, "source_b", bCopyExpanded);
                LoadSimulatedInputSourceABCD(xeLoadedXML, "source_c", bCopyExpanded);
                LoadSimulatedInputSourceABCD(xeLoadedXML, "source_d", bCopyExpanded);
            }

            // A main instance whose effect ends in ".liveset" (any case) clears BCKDEffect and
            // sets the default effect to "fade". A missing or null effect attribute also clears
            // BCKDEffect.
            if (ControlsHelper.IsXAttributeExistAndNotNull(xeLoadedXML, "effect") == true)
            {
                if (bIsMain == true && System.IO.Path.GetExtension(xeLoadedXML.Attribute("effect").Value).ToLower().Equals(".liveset") == true)
                {
                    BCKDEffect = string.Empty;
                    BCKDDefaultEffect = "fade";
                }
                else
                {
                    BCKDEffect = xeLoadedXML.Attribute("effect").Value;
                }

            }
            else
            {
                BCKDEffect = string.Empty;
            }

            // On main the default effect is forced to "fade" whenever the attribute is present.
            // When it is absent, BCKDDefaultEffect keeps its previous value.
            if (ControlsHelper.IsXAttributeExistAndNotNull(xeLoadedXML, "default_effect") == true)
            {
                if (bIsMain == true)
                {
                    BCKDDefaultEffect = "fade";
                }
                else
                {
                    BCKDDefaultEffect = xeLoadedXML.Attribute("default_effect").Value;
                }
            }

            //OVERLAYS
            if (iDSKCount > 0)
            {
                // A "preset" root keeps its data under siminp/simulated_input, so the overlay
                // loaders read from that child; any other root is used as is.
                LoadSimulatedInputOverlays(xeLoadedXML.Name.LocalName.Equals("preset") ? xeLoadedXML.Element("siminp").Element("simulated_input") : xeLoadedXML, 0, false, bCopyExpanded);
            }

            if (iDSKCount > 1)
            {
                LoadSimulatedInputOverlays(xeLoadedXML.Name.LocalName.Equals("preset") ? xeLoadedXML.Element("siminp").Element("simulated_input"): xeLoadedXML, 1, false, bCopyExpanded);
            }

            if (iDSKCount > 2)
            {
                LoadSimulatedInputOverlays(xeLoadedXML.Name.LocalName.Equals("preset") ? xeLoadedXML.Element("siminp").Element("simulated_input") : xeLoadedXML, 2, false, bCopyExpanded);
            }

            if (iDSKCount > 3)
            {
                LoadSimulatedInputOverlays(xeLoadedXML.Name.LocalName.Equals("preset") ? xeLoadedXML.Element("siminp").Element("simulated_input") : xeLoadedXML, 3, false, bCopyExpanded);
            }

            // Overlays 0 up to iDSKCount - 1 (at most four) are loaded with bCopyExpanded true.
            // The overlay at index iDSKCount is always loaded, with false. For example, iDSKCount
            // = 2 loads overlays 0 and 1 expanded and overlay 2 not.
            LoadSimulatedInputOverlays(xeLoadedXML.Name.LocalName.Equals("preset") ? xeLoadedXML.Element("siminp").Element("simulated_input") : xeLoadedXML, iDSKCount, false, !bCopyExpanded);

            XElement xeTBar = xeLoadedXML.Element("tbar");

            //BACKGROUND TBAR
            if (xeTBar != null)
            {
                // Only attributes that are present are applied, and absent ones leave the previous
                // background values. A comma in position or speed keeps the raw string; otherwise
                // the value is stored as a double.
                if (xeTBar.Attribute("position") != null)
                {
                    if (xeTBar.Attribute("position").Value.Contains(','))
                    {
                        BKGDTBarPositionStr = xeTBar.Attribute("position").Value;
                    }
                    else
                    {
                        // The explicit XAttribute casts parse with XML rules and throw
                        // FormatException on text they cannot convert. The bool casts for reverse,
                        // swap_at_end and auto_dirn work the same way.
                        BKGDTBarPositionDbl = (double)xeTBar.Attribute("position");
                    }
                }

                if (xeTBar.Attribute("speed") != null)
                {
                    if (xeTBar.Attribute("speed").Value.Contains(','))
                    {
                        BKGDTBarSpeedStr = xeTBar.Attribute("speed").Value;
                    }
                    else
                    {
                        BKGDTBarSpeedDbl = (double)xeTBar.Attribute("speed");
                    }
                }

                if (xeTBar.Attribute("reverse") != null)
                {
                    BKGDTBarReverse = (bool)xeTBar.Attribute("reverse");
                }

                if (xeTBar.Attribute("barrier") != null)
                {
                    BKGDTBarBarrierStr = (string)xeTBar.Attribute("barrier");
                }

                if (xeTBar.Attribute("smooth") != null)
                {
                    BKGDTBarSmoothStr = (string)xeTBar.Attribute("smooth");
                }

                if (xeTBar.Attribute("swap_at_end") != null)
                {
                    BKGDTBarSwapAtEnd = (bool)xeTBar.Attribute("swap_at_end");
                }

                if (xeTBar.Attribute("auto_dirn") != null)
                {
                    BKGDTBarAutoDirn = (bool)xeTBar.Attribute("auto_dirn");
                }
            }

            // Closes the bracket opened after the null check, so the whole load counts as one
            // change.
            FinishChanges(false);
        }


        /// <summary>
        /// Hands the whole element to CopySimulatedInputData along with IgnoreCertainData.
        /// </summary>
        internal void LoadSimulatedInput(XElement xeLoad, bool bSendWithRegular = false, bool IgnoreCertainData = false)
        {
            CopySimulatedInputData(xeLoad, IgnoreCertainData);
        }
    }
}
