using System.Linq;
using Components.UI.Controls.Utilities;

namespace Components.UI.Switcher
{
    /*   Utilized Interfaces:
     *  IMASimulatedInput
     *  IMESimulatedInput
    */
    /// <summary>
    /// SimulatedInput data class that is responsable for synchronizing the data as Twin and as Look-Ahead-Preview
    /// For a XML-TraceTool like sending and receiving of sent and received XMLs
    /// </summary>
    public partial class SimulatedInputData
    {
        #region --- Variables incl. Methods for XmlMassaging during send nad receive ---

        #region For Source A and B - Clip / GFX & DSK1-4 - (no props)

        #region Methods
        /// <summary>
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <param name="ElemName">Used as check for update, as we will do both, crate and update</param>
        /// <param name="source"></param>
        /// <param name="Silent"></param>
        private void SetSourceForABCD(eElements ElemName, string source, bool Silent = false)
        {
            if (bIsMain)
            {
                // Nothing happens when the source is unchanged under ordinal comparison. This
                // avoids an empty change block and an update of the twin.
                if (ElemName.Equals(eElements.source_a) && string.CompareOrdinal(((SimulatedInputNS.IMASimulatedInput)DynSimInp).main_source, source) != 0)
                {
                    BeginChanges(Silent);
                    // The old value is recorded before it is overwritten, so listeners can see the
                    // previous source.
                    PreviousData.AddOrUpdate(eSimInpDataChanged.SourceASource, ((SimulatedInputNS.IMASimulatedInput)DynSimInp).main_source);
                    // The silent setter updates the value without raising the usual change, and
                    // BeginChanges and FinishChanges also skip the outgoing block in that case.
                    if (Silent)
                        ((SimulatedInputNS.IMASimulatedInput)DynSimInp).main_source_Silent = source;
                    else
                        ((SimulatedInputNS.IMASimulatedInput)DynSimInp).main_source = source;
                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        if (this.SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                        {
                            // In Dsk mode the look ahead preview swaps A and B while only the
                            // background is delegated. With a key delegated, A stays A.
                            if (IsNotBkgdAndAnyKeyDelegated())
                                LookAheadPreview.SourceASource = source;
                            else
                                LookAheadPreview.SourceBSource = source;
                        }
                    }
                    FinishChanges(Silent);

                    // An incoming message also updates the twin through its silent setter, so the
                    // twin does not send the change back out. The twin is written only when its
                    // value differs.
                    if (XMLDirection == ProcessSourceChanges.xml_direction.Incoming)
                    {
                        if (Controls.ControlsHelper.FastNotEquals(this.Twin.SourceASource, source))
                        {
                            Twin.SourceASourceSilent = source;
                        }
                    }

                    // Only one source is handled per call, so each branch returns once it has
                    // applied its change.
                    return;
                }
                else if (ElemName.Equals(eElements.source_b) && string.CompareOrdinal(((SimulatedInputNS.IMASimulatedInput)DynSimInp).preview_source, source) != 0)
                {
                    BeginChanges(Silent);
                    PreviousData.AddOrUpdate(eSimInpDataChanged.SourceBSource, ((SimulatedInputNS.IMASimulatedInput)DynSimInp).preview_source);
                    if (Silent)
                        ((SimulatedInputNS.IMASimulatedInput)DynSimInp).preview_source_Silent = source;
                    else
                        ((SimulatedInputNS.IMASimulatedInput)DynSimInp).preview_source = source;
                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        if (this.SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                        {
                            // This mirrors the source A branch. With a key delegated, B stays B,
                            // otherwise it goes to preview A.
                            if (IsNotBkgdAndAnyKeyDelegated())
                                LookAheadPreview.SourceBSource = source;
                            else
                                LookAheadPreview.SourceASource = source;
                        }
                    }
                    FinishChanges(Silent);

                    if (XMLDirection == ProcessSourceChanges.xml_direction.Incoming)
                    {
                        if (Controls.ControlsHelper.FastNotEquals(this.Twin.SourceBSource, source))
                        {
                            Twin.SourceBSourceSilent = source;
                        }
                    }

                    return;
                }
            }
            else
            {
                // A non main input keeps A to D as separate sub objects, while the main input has
                // only main and preview sources, so C and D exist only here.
                if (ElemName.Equals(eElements.source_a) && string.CompareOrdinal(((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_a.source, source) != 0)
                {
                    BeginChanges(Silent);
                    PreviousData.AddOrUpdate(eSimInpDataChanged.SourceASource, ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_a.source);
                    if (Silent)
                        ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_a.sourceSilent = source;
                    else
                        ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_a.source = source;
                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        if (this.SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                        {
                            if (IsNotBkgdAndAnyKeyDelegated())
                                LookAheadPreview.SourceASource = source;
                            else
                                LookAheadPreview.SourceBSource = source;
                        }
                        else if (this.SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.LiveSet)
                        {
                            // In live set mode the preview takes a source only while a key is
                            // delegated, and it is never swapped.
                            if (IsNotBkgdAndAnyKeyDelegated())
                                LookAheadPreview.SourceASource = source;
                        }
                    }
                    FinishChanges(Silent);

                    if (XMLDirection == ProcessSourceChanges.xml_direction.Incoming)
                    {
                        if (Controls.ControlsHelper.FastNotEquals(this.Twin.SourceASource, source))
                        {
                            Twin.SourceASourceSilent = source;
                        }
                    }

                    return;
                }
                else if (ElemName.Equals(eElements.source_b) && string.CompareOrdinal(((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_b.source, source) != 0)
                {
                    BeginChanges(Silent);
                    PreviousData.AddOrUpdate(eSimInpDataChanged.SourceBSource, ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_b.source);
                    if (Silent)
                        ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_b.sourceSilent = source;
                    else
                        ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_b.source = source;
                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        if (this.SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                        {
                            if (IsNotBkgdAndAnyKeyDelegated())
                                LookAheadPreview.SourceBSource = source;
                            else
                                LookAheadPreview.SourceASource = source;
                        }
                        else if (this.SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.LiveSet)
                        {
                            if (IsNotBkgdAndAnyKeyDelegated())
                                LookAheadPreview.SourceBSource = source;
                        }
                    }
                    FinishChanges(Silent);

                    if (XMLDirection == ProcessSourceChanges.xml_direction.Incoming)
                    {
                        if (Controls.ControlsHelper.FastNotEquals(this.Twin.SourceBSource, source))
                        {
                            Twin.SourceBSourceSilent = source;
                        }
                    }

                    return;
                }

                // C and D do not update the twin. They are applied to the look ahead preview only
                // in live set mode.
                if (ElemName.Equals(eElements.source_c) && string.CompareOrdinal(((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_c.source, source) != 0)
                {
                    BeginChanges(Silent);
                    PreviousData.AddOrUpdate(eSimInpDataChanged.SourceCSource, ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_c.source);
                    if (Silent)
                        ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_c.sourceSilent = source;
                    else
                        ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_c.source = source;
                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        if (this.SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.LiveSet)
                        {
                            if (IsNotBkgdAndAnyKeyDelegated())
                                LookAheadPreview.SourceCSource = source;
                        }
                    }
                    FinishChanges(Silent);
                }
                else if (ElemName.Equals(eElements.source_d) && string.CompareOrdinal(((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_d.source, source) != 0)
                {
                    BeginChanges(Silent);
                    PreviousData.AddOrUpdate(eSimInpDataChanged.SourceDSource, ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_d.source);
                    if (Silent)
                        ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_d.sourceSilent = source;
                    else
                        ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_d.source = source;
                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        if (this.SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.LiveSet)
                        {
                            if (IsNotBkgdAndAnyKeyDelegated())
                                LookAheadPreview.SourceDSource = source;
                        }
                    }
                    FinishChanges(Silent);
                    return;
                }
            }
        }

        /// <summary>
        /// For short replacement of the source getter
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <param name="ElemName"></param>
        /// <returns></returns>
        private string GetSourceForABCD(eElements ElemName)
        {
            // An element this input type does not have returns an empty string, for example C or D
            // on the main input.
            string source = string.Empty;
            if (bIsMain)
            {
                if (ElemName.Equals(eElements.source_a))
                    source = ((SimulatedInputNS.IMASimulatedInput)DynSimInp).main_source;
                else if (ElemName.Equals(eElements.source_b))
                    source = ((SimulatedInputNS.IMASimulatedInput)DynSimInp).preview_source;
            }
            else
            {
                if (ElemName.Equals(eElements.source_a))
                    source = ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_a.source;
                else if (ElemName.Equals(eElements.source_b))
                    source = ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_b.source;
                else if (ElemName.Equals(eElements.source_c))
                    source = ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_c.source;
                else if (ElemName.Equals(eElements.source_d))
                    source = ((SimulatedInputNS.IMESimulatedInput)DynSimInp).source_d.source;
            }
            return source;
        }

        /// <summary>
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <param name="ElemName"></param>
        /// <param name="source"></param>
        private void SetSourceForDSK(eElements ElemName, string source)
        {
            // Without an overlay list there are no keys to set, and no change block is opened.
            if (DynSimInp.overlay == null)
                return;

            BeginChanges();

            // Each DSK is written only when the overlay list has that many entries. A DSK that is
            // missing is skipped without error, but the change block is still opened and closed.
            if (ElemName == eElements.dsk1 && DynSimInp.overlay.Count > 0 && DynSimInp.overlay[0].source != source)
            {
                DynSimInp.overlay[0].source = source;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    // Live set mode with only the background delegated keeps DSK changes out of
                    // the preview.
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.DSK1Source = source;
                }
            }
            else if (ElemName == eElements.dsk2 && DynSimInp.overlay.Count > 1 && DynSimInp.overlay[1].source != source)
            {
                DynSimInp.overlay[1].source = source;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.DSK2Source = source;
                }
            }
            else if (ElemName == eElements.dsk3 && DynSimInp.overlay.Count > 2 && DynSimInp.overlay[2].source != source)
            {
                DynSimInp.overlay[2].source = source;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.DSK3Source = source;
                }
            }
            else if (ElemName == eElements.dsk4 && DynSimInp.overlay.Count > 3 && DynSimInp.overlay[3].source != source)
            {
                DynSimInp.overlay[3].source = source;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.DSK4Source = source;
                }
            }

            FinishChanges();
        }

        /// <summary>
        /// For short replacement of the source getter
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <param name="ElemName"></param>
        /// <returns></returns>
        private string GetSourceForDSK(eElements ElemName)
        {
            string source = string.Empty;

            // A DSK outside the overlay count breaks into the debugger and returns an empty
            // string.
            if (ElemName == eElements.dsk1 && DynSimInp.overlay.Count > 0)
                source = DynSimInp.overlay[0].source;
            else if (ElemName == eElements.dsk2 && DynSimInp.overlay.Count > 1)
                source = DynSimInp.overlay[1].source;
            else if (ElemName == eElements.dsk3 && DynSimInp.overlay.Count > 2)
                source = DynSimInp.overlay[2].source;
            else if (ElemName == eElements.dsk4 && DynSimInp.overlay.Count > 3)
                source = DynSimInp.overlay[3].source;
            else
                Switcher.DebuggerBreak();

            return source;
        }
        #endregion
        #endregion

        #region For Source A B C D & Overlay 1-4 - (position) [many props]
        /// <summary>
        /// Used to in app link positioning and active/inactive data with names of the live set
        /// </summary>
        /// <param name="ElemName"></param>
        /// <returns></returns>
        public System.Xml.Linq.XElement GetSourceABCDsPositioningData(eElements ElemName)
        {
            return null;
        }
        #endregion

        #region pre_load

        /*   Used for...
         * 1. media player & graphic overlays only
         */
        /// <summary>
        /// Easier setter for use in Exemplars 95% Shortcut calls and Receive Call
        /// </summary>
        /// <param name="preload"></param>
        private void SetPreLoad(bool preload)
        {
            // The change block is opened only when the flag really changes.
            if (DynSimInp.preload != preload)
            {
                BeginChanges();
                DynSimInp.preload = preload;
                FinishChanges();
            }
            return;
        }

        /// <summary>
        /// Easier getter for use in Exemplars 95% Shortcut call
        /// </summary>
        /// <returns></returns>
        private bool GetPreLoad()
        {
            return DynSimInp.preload;
        }
        #endregion
        #endregion

        #region For Background "full frame effect" & Look Ahead preview  - (FFE - effect) (no props)

        /* Used for...
         * 1. background media only
         */
        /// <summary>
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="Silent"></param>
        private void SetBCKDEffect(string effect, bool Silent = false)
        {
            // DynSimInp.effect must not be null here, because Equals is called on it.
            if (!DynSimInp.effect.Equals(effect))
            {
                BeginChanges(Silent);
                if (Silent)
                    DynSimInp.effect_Silent = effect;
                else
                    DynSimInp.effect = effect;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.BCKDEffect = effect;
                }
                FinishChanges(Silent);
            }
            return;
        }

        /// <summary>
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <returns></returns>
        private string GetBCKDEffect()
        {
            return DynSimInp.effect;
        }

        /// <summary>
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <param name="effect"></param>
        private void SetBCKDDefaultEffect(string effect)
        {
            // The main input has no default effect, so setting one there is ignored and reading it
            // returns an empty string.
            if (!bIsMain && Controls.ControlsHelper.FastNotEquals(DynSimInp.default_effect, effect))
            {
                BeginChanges();
                DynSimInp.default_effect = effect;
                FinishChanges();
            }
            return;
        }

        /// <summary>
        /// For short replacement of the default effect getter
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <returns></returns>
        private string GetBCKDDefaultEffect()
        {
            string effect = string.Empty;
            if (!bIsMain)
                return DynSimInp.default_effect;
            return effect;
        }

        /// <summary>
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <param name="ElemName"></param>
        /// <param name="effect"></param>
        private void SetEffectForDSK(eElements ElemName, string effect)
        {
            // These are separate ifs rather than an else chain, but ElemName can match only one of
            // them.
            if (ElemName == eElements.dsk1 && DynSimInp.overlay.Count > 0 && DynSimInp.overlay[0].effect != effect)
            {
                BeginChanges();
                // Only a path to a file that exists is stored on the overlay. Any other value
                // clears the effect.
                DynSimInp.overlay[0].effect = System.IO.File.Exists(effect) ? effect : string.Empty;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.SetDSKEffectByIndex(1, effect);
                }
                FinishChanges();
            }
            if (ElemName == eElements.dsk2 && DynSimInp.overlay.Count > 1 && DynSimInp.overlay[1].effect != effect)
            {
                BeginChanges();
                DynSimInp.overlay[1].effect = System.IO.File.Exists(effect) ? effect : string.Empty;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.SetDSKEffectByIndex(2, effect);
                }
                FinishChanges();
            }
            if (ElemName == eElements.dsk3 && DynSimInp.overlay.Count > 2 && DynSimInp.overlay[2].effect != effect)
            {
                BeginChanges();
                DynSimInp.overlay[2].effect = System.IO.File.Exists(effect) ? effect : string.Empty;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.SetDSKEffectByIndex(3, effect);
                }
                FinishChanges();
            }
            if (ElemName == eElements.dsk4 && DynSimInp.overlay.Count > 3 && DynSimInp.overlay[3].effect != effect)
            {
                BeginChanges();
                DynSimInp.overlay[3].effect = System.IO.File.Exists(effect) ? effect : string.Empty;
                if (IsProcessing4LookAheadPreviewOK())
                {
                    if (!IsLiveSetModeAndBkgdDelegatedOnly())
                        _lookAheadPreview.SetDSKEffectByIndex(4, effect);
                }
                FinishChanges();
            }
            return;
        }

        /// <summary>
        /// For short replacement of the effect getter
        /// Used to short the Calls from the Exemplar to a min number of lines code!
        /// It checks the implementation on the runtime .Type, shorts the calls and deals with the received xml eli.
        /// </summary>
        /// <param name="ElemName"></param>
        /// <returns></returns>
        private string GetEffectForDSK(eElements ElemName)
        {
            string effect = string.Empty;
            if (ElemName == eElements.dsk1 && DynSimInp.overlay.Count > 0)
                return DynSimInp.overlay[0].effect;
            else if (ElemName == eElements.dsk2 && DynSimInp.overlay.Count > 1)
                return DynSimInp.overlay[1].effect;
            else if (ElemName == eElements.dsk3 && DynSimInp.overlay.Count > 2)
                return DynSimInp.overlay[2].effect;
            else if (ElemName == eElements.dsk4 && DynSimInp.overlay.Count > 3)
                return DynSimInp.overlay[3].effect;
            return effect;
        }
        #endregion

        #region Position defaults
        /// <summary>
        /// Resets scale, position, crop, rotation, border and animation data of a source A-D to defaults
        /// </summary>
        /// <param name="iSrcIndex">1 based source index</param>
        internal void ResetSourcePosData2Defaults(int iSrcIndex)
        {
            // Defaults are a scale of 1, zero position, crop and rotation, no border, smoothness
            // -1 and speed 1000.
            SetSourceABCDScaleByIndex(iSrcIndex, 1d, 1d);
            SetSourceABCDPositionByIndex(iSrcIndex, 0d, 0d);
            SetSourceABCDCropByIndex(iSrcIndex, 0d, 0d, 0d, 0d, 0d);
            SetSourceABCDRotationByIndex(iSrcIndex, 0d, 0d, 0d);
            SetSourceABCDBorderByIndex(iSrcIndex, string.Empty);
            SetSourceABCDAnimPosSmoothnessByIndex(iSrcIndex, -1d);
            SetSourceABCDAnimPosSpeedByIndex(iSrcIndex, 1000d);
        }

        /// <summary>
        /// Resets position related data of an overlay (DSK) to defaults
        /// </summary>
        /// <param name="iDSKIndex">1 based DSK index</param>
        internal void ResetOverlayPosData2Defaults(int iDSKIndex)
        {
            // An index above the DSK count is ignored. The index is 1 based, so 1 to iDSKCount are
            // reset.
            if (iDSKIndex <= iDSKCount)
            {
                SetDskScaleByIndex(iDSKIndex, 1d, 1d);
                SetDskPositionByIndex(iDSKIndex, 0d, 0d);
                SetDskCropXYZByIndex(iDSKIndex, 0d, 0d, 0d, 0d, 0d);
                SetDskRotationByIndex(iDSKIndex, 0d, 0d, 0d);
                SetDskBorderByIndex(iDSKIndex, string.Empty);
                // The layer priority is reset to 0, and the false value is passed along with it.
                SetDskLayerPriorityByIndex(iDSKIndex, 0, false);
                SetDskTrackMEPosEnableByIndex(iDSKIndex, false);
                SetDskTrackMEPosParallaxByIndex(iDSKIndex, 0d);
                SetDSKAnimPosSmoothnessByIndex(iDSKIndex, -1d);
                SetDSKAnimPosSpeedByIndex(iDSKIndex, 1000d);
            }
        }
        #endregion

        #region Loading
        /// <summary>
        /// Loads the position data of a source A-D from the simulated input xml
        /// </summary>
        /// <param name="xeSimInpSource"></param>
        /// <param name="Source">Name of the source element, e.g. source_a</param>
        /// <param name="IsLoadingCompBin"></param>
        /// <returns>true if the source element was found</returns>
        private bool LoadSimulatedInputSourceABCD(System.Xml.Linq.XElement xeSimInpSource, string Source, bool IsLoadingCompBin = false)
        {
            // A null element or a blank name breaks into the debugger and reports that nothing was
            // found.
            if (xeSimInpSource == null || !Controls.ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(Source))
            {
                Switcher.DebuggerBreak();
                return false;
            }

            System.Xml.Linq.XElement xeSource = xeSimInpSource.Element(Source);
            // A missing source element is an ordinary case and does not break into the debugger.
            if (xeSource == null)
                return false;

            // Any name other than source_a, source_b or source_c maps to index 4.
            int iSrcIndex = Source == "source_a" ? 1 : Source == "source_b" ? 2 : Source == "source_c" ? 3 : 4;
            CopySourceABCDPositionData(xeSource.Element("position"), iSrcIndex, false);
            return true;
        }

        /// <summary>
        /// Reads the source name of the main source A/B from the simulated input xml
        /// </summary>
        /// <param name="xeSimInpSource"></param>
        /// <param name="Source">Name of the source element</param>
        /// <returns>The source name or an empty string</returns>
        private string GetSourceABCD4MainSourceAB(System.Xml.Linq.XElement xeSimInpSource, string Source)
        {
            if (xeSimInpSource == null || !Controls.ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(Source))
            {
                Switcher.DebuggerBreak();
                return string.Empty;
            }

            System.Xml.Linq.XElement xeSource = null;
            xeSource = xeSimInpSource.Element(Source);
            if (xeSource == null)
                Switcher.DebuggerBreak();
            else
            {
                // A missing source element or a missing source attribute breaks into the debugger
                // and returns an empty string.
                if (Controls.ControlsHelper.IsXAttributeExistAndNotNull(xeSource, "source"))
                    return xeSource.Attribute("source").Value;
                Switcher.DebuggerBreak();
            }
            return string.Empty;
        }

        /// <summary>
        /// Loads effect, source, position and tbar data of an overlay from the simulated input xml
        /// </summary>
        /// <param name="xeSimInpSource"></param>
        /// <param name="DskIndex">0 based z order position of the overlay</param>
        /// <param name="IsLoadingCompBin"></param>
        /// <param name="IsLoadingPreGalvavik"></param>
        private void LoadSimulatedInputOverlays(System.Xml.Linq.XElement xeSimInpSource, int DskIndex, bool IsLoadingCompBin = false, bool IsLoadingPreGalvavik = false)
        {
            if (xeSimInpSource == null)
            {
                Switcher.DebuggerBreak();
                return;
            }

            System.Xml.Linq.XElement xeOverlay = null;
            // Overlays are matched by their z_order_position attribute as a string against the 0
            // based index. The setters below take the index plus 1, so z order 0 is DSK 1.
            xeOverlay = xeSimInpSource.Elements("overlay").FirstOrDefault(elem =>
                elem.Attribute("z_order_position") != null && elem.Attribute("z_order_position").Value.Equals(DskIndex.ToString()));

            if (xeOverlay != null)
            {
                // The ME_PREVIEW column does not take the overlay effect from the xml, while every
                // other column loads it.
                if (iSwitcherColumnIndex == Switcher.TheColumnList.GetColumnByName("ME_PREVIEW").ColumnIndex)
                    xeSimInpSource.SetAttributeValue("effect", string.Empty);
                else
                    SetDSKEffectByIndex(DskIndex + 1, xeOverlay.Attribute("effect").Value);

                // Loading a comp bin keeps the current overlay source and loads only effect,
                // position and tbar.
                if (!IsLoadingCompBin)
                    SetDSKSourceByIndex(DskIndex + 1, xeOverlay.Attribute("source").Value);

                CopyDskPositionData(xeOverlay.Element("position"), DskIndex + 1, false, IsLoadingCompBin);
                CopyDskTBarData(DskIndex + 1, xeOverlay.Element("tbar"));
            }
        }
        #endregion

        #region Outgoing xml message
        /// <summary>
        /// Starts a change block of the outgoing xml message if not silent
        /// </summary>
        /// <param name="Silent"></param>
        private void BeginChanges(bool Silent = false)
        {
            // The outgoing message is wrapped only for outgoing direction when the change is not
            // silent. The check here and in FinishChanges is identical, so begin and finish always
            // pair.
            if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing && !Silent)
                SwitcherOutXmlMsg.BeginChanges();
        }

        /// <summary>
        /// Finishes a change block of the outgoing xml message if not silent
        /// </summary>
        /// <param name="Silent"></param>
        private void FinishChanges(bool Silent = false)
        {
            if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing && !Silent)
                SwitcherOutXmlMsg.FinishChanges();
        }
        #endregion

        #region Delegate selection
        /// <summary>
        /// Handles the delegate shortcuts (add selection, delegate, delegate flags)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnShortcutDelSelChanged(object sender, Components.UI.Shortcuts.ShortcutEventArgs e)
        {
            // On the main pane an "_add_selection" shortcut adds to the delegates instead of
            // replacing them. Every other shortcut, and every shortcut on a non main pane, falls
            // through to the replacing branches below.
            if (bIsMain && e.ShortcutName.EndsWith("_add_selection"))
            {
                if (shortCuts.GetState(PrefixName + "_delegate") is string currentDelegates)
                {
                    string selection = (string)e.Value;
                    if (!string.IsNullOrEmpty(currentDelegates) && !currentDelegates.Contains(selection))
                    {
                        // The new selection goes in front of the existing delegates so that both
                        // stay delegated. It only runs when a delegate list already exists and
                        // does not already contain the selection. Contains is a substring test, so
                        // a selection that is part of a longer delegate name counts as present.
                        // Example: selection "x_dsk1" with current "x_background" gives
                        // "x_background" plus "x_dsk1" joined as "x_dsk1|x_background".
                        selection = selection + "|" + currentDelegates;
                        // The delegate changes are sent as one outgoing change block, whatever the
                        // xml direction is.
                        SwitcherOutXmlMsg.BeginChanges();
                        ProcessDelegateSelection(selection);
                        SwitcherOutXmlMsg.FinishChanges();
                        return;
                    }
                }
            }
            else
            {
                if (e.ShortcutName.EndsWith("_delegate"))
                {
                    SwitcherOutXmlMsg.BeginChanges();
                    ProcessDelegateSelection((string)e.Value);
                    SwitcherOutXmlMsg.FinishChanges();
                    return;
                }

                if (e.ShortcutName.EndsWith("_delegate_flags"))
                {
                    // The flags are turned into the same '|' separated form the "_delegate"
                    // shortcut uses, in the fixed order background, dsk1 to dsk4. The separator is
                    // added only after the first entry. Example: background and dsk2 set give
                    // "x_background|x_dsk2" for prefix "x".
                    SwitcherViewModel.BkgdDskDelegateFlag flags = (SwitcherViewModel.BkgdDskDelegateFlag)e.Value;
                    System.Text.StringBuilder delegates = new System.Text.StringBuilder();
                    if ((flags & SwitcherViewModel.BkgdDskDelegateFlag._background) != 0)
                        delegates.Append(PrefixName + SwitcherViewModel.BkgdDskDelegateFlag._background.ToString());
                    if ((flags & SwitcherViewModel.BkgdDskDelegateFlag._dsk1) != 0)
                        delegates.Append(delegates.Length == 0 ? string.Empty : "|").Append(PrefixName + SwitcherViewModel.BkgdDskDelegateFlag._dsk1.ToString());
                    if ((flags & SwitcherViewModel.BkgdDskDelegateFlag._dsk2) != 0)
                        delegates.Append(delegates.Length == 0 ? string.Empty : "|").Append(PrefixName + SwitcherViewModel.BkgdDskDelegateFlag._dsk2.ToString());
                    if ((flags & SwitcherViewModel.BkgdDskDelegateFlag._dsk3) != 0)
                        delegates.Append(delegates.Length == 0 ? string.Empty : "|").Append(PrefixName + SwitcherViewModel.BkgdDskDelegateFlag._dsk3.ToString());
                    if ((flags & SwitcherViewModel.BkgdDskDelegateFlag._dsk4) != 0)
                        delegates.Append(delegates.Length == 0 ? string.Empty : "|").Append(PrefixName + SwitcherViewModel.BkgdDskDelegateFlag._dsk4.ToString());

                    SwitcherOutXmlMsg.BeginChanges();
                    ProcessDelegateSelection(delegates.ToString());
                    SwitcherOutXmlMsg.FinishChanges();
                }
            }
        }

        /// <summary>
        /// Takes a '|' separated list of delegates, updates the delegated flags on this and the twin
        /// and sets up the look ahead preview
        /// </summary>
        /// <param name="del"></param>
        public void ProcessDelegateSelection(string del)
        {
            // An empty or blank list, or a missing switcher model, leaves the delegates and flags
            // unchanged, and the preview is not set up again.
            if (Controls.ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(del) && SwitModel != null)
            {
                SelectedDelegates = del.Split('|').ToList();
                // Each flag is written to this instance and to the twin in one statement, so both
                // always show the same delegation after a selection. A name counts only when it
                // matches one of the pane's shortcut names exactly.
                BkgdDelegated = Twin.BkgdDelegated = SelectedDelegates.Any(Del => Controls.ControlsHelper.FastEquals(Del, SwitModel.TheSwitcherPaneData.BKGD_DSK_ShortCutName));
                Dsk1Delegated = Twin.Dsk1Delegated = SelectedDelegates.Any(Del => Controls.ControlsHelper.FastEquals(Del, SwitModel.TheSwitcherPaneData.DSK1_DSK_ShortCutName));
                Dsk2Delegated = Twin.Dsk2Delegated = SelectedDelegates.Any(Del => Controls.ControlsHelper.FastEquals(Del, SwitModel.TheSwitcherPaneData.DSK2_DSK_ShortCutName));
                Dsk3Delegated = Twin.Dsk3Delegated = SelectedDelegates.Any(Del => Controls.ControlsHelper.FastEquals(Del, SwitModel.TheSwitcherPaneData.DSK3_DSK_ShortCutName));
                Dsk4Delegated = Twin.Dsk4Delegated = SelectedDelegates.Any(Del => Controls.ControlsHelper.FastEquals(Del, SwitModel.TheSwitcherPaneData.DSK4_DSK_ShortCutName));
                SetupLookAheadPreview(false);
            }
        }

        /// <summary>
        /// Sets up the look ahead preview for the background and the DSK keys by the selected delegates
        /// </summary>
        /// <param name="ForceUseOutgoing"></param>
        internal void SetupLookAheadPreview(bool ForceUseOutgoing = false)
        {
            // The first setup with no selection yet takes the stored "_delegate" shortcut state.
            // When that is empty it falls back to the background alone, so the preview always has
            // at least one delegate to follow.
            if (SelectedDelegates == null)
            {
                string del = shortCuts.GetState(PrefixName + "_delegate") as string;
                if (string.IsNullOrEmpty(del))
                    del = PrefixName + "_background";
                ProcessDelegateSelection(del);
            }

            if (SelectedDelegates != null && LookAheadPreview != null)
            {
                SetupLookAheadPreview4BKGD();
                // Live set mode with only the background delegated, or with the background plus
                // any key, skips the four DSK keys. The preview then shows just the background.
                if (!IsLiveSetModeAndBkgdDelegatedOnly() && !IsLiveSetModeAndBkgdAndAnyKey())
                {
                    SetupLookAheadPreview4DskKey("_dsk1", 1, false, false, ForceUseOutgoing);
                    SetupLookAheadPreview4DskKey("_dsk2", 2, false, false, ForceUseOutgoing);
                    SetupLookAheadPreview4DskKey("_dsk3", 3, false, false, ForceUseOutgoing);
                    SetupLookAheadPreview4DskKey("_dsk4", 4, false, false, ForceUseOutgoing);
                }
            }
        }
        #endregion
    }
}
