/*
 * Reads and writes per-layer positioning settings (border name, layer priority, track-ME-position
 * flag and parallax, and scale) on the dynamic simulated input. DSK index 1 to 4 maps to
 * overlay[0] to overlay[3]. Source index 1 to 4 maps to source_a to source_d of the input cast to
 * IMESimulatedInput. Each setter resolves the Position, then hands the value to a private Update
 * helper. That helper compares first and brackets the write in
 * BeginChanges(false)/FinishChanges(false) only when the value differs, so repeated equal writes
 * emit no change batch. Indices below 1 or above 4 call Switcher.DebuggerBreak and yield false or
 * null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Config;
using Components.UI.Switcher.SimulatedInputNS;


namespace Components.UI.Switcher
{
	public partial class SimulatedInputData
	{
		/// <summary>
		/// Sets the background T-bar smooth string, optionally capping it by a speed; returns false
		/// on null or empty input or when the first entry is not a number, true otherwise.
		/// </summary>
		public bool SetBKGDTBarSmooth(string value, double? speed = null)
		{
			if (String.IsNullOrEmpty(value))
				return false;
			string smooth = value;
			// With no usable speed (absent, infinite or NaN) the caller's string is stored as
			// given, without parsing it.
			if (!speed.HasValue || double.IsInfinity(speed.Value) || double.IsNaN(speed.Value)) {
				SetTBarSmooth(eElements.bkgd, smooth);
				return true;
			}
			// The output keeps as many comma-separated entries as the input had: "0.5,0.8,0.3"
			// gives 3.
			int repeat = value.Count((chr) => chr == ',') + 1;
			double ratio;
			// Only the first entry is parsed, with invariant culture, and it acts as the cap for
			// every entry; the later entries are discarded.
			if (!double.TryParse(value.Split(',')[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ratio))
				return false;
			// The smaller of |speed| and the first entry is repeated per entry. For example, with
			// value "0.5,0.8,0.3" and speed -0.2 the result is min(0.2, 0.5) = 0.2, repeated 3
			// times with ",". With speed 0.9 the repeated number is 0.5.
			smooth = ControlsHelper.RepeatStringWithStrAppended(Math.Min(Math.Abs(speed.Value), ratio).ToString(CultureInfo.InvariantCulture), repeat, ",", true);
			SetTBarSmooth(eElements.bkgd, smooth);
			return true;

		}

		/// <summary>
		/// Auto-direction flag of the background T-bar, passed straight to the generic T-bar
		/// accessors for eElements.bkgd; only code in this assembly can set it.
		/// </summary>
		public bool BKGDTBarAutoDirn
		{
			get { return GetTBarAutoDirn(eElements.bkgd); }
			internal set { SetTBarAutoDirn(eElements.bkgd, value); }
		}

		/// <summary>
		/// Swap-at-end flag of the background T-bar, stored through the same generic accessors
		/// keyed by eElements.bkgd.
		/// </summary>
		public bool BKGDTBarSwapAtEnd
		{
			get { return GetTBarSwapAtEnd(eElements.bkgd); }
			internal set { SetTBarSwapAtEnd(eElements.bkgd, value); }
		}

		/// <summary>
		/// Tells whether a positioning XML element differs from the live overlay Position for DSK
		/// iIndex (1 to 4). It returns true at the first field that differs and false when all
		/// match or no overlay exists for the index.
		/// </summary>
		internal bool DskPositioningDataNotEqualByIndex(int iIndex, XElement xePositioning)
		{
			bool bRet = false;
			// All fourteen attributes are converted to numbers before the index is looked at, so
			// every call reads the whole element even when no overlay matches.
			double? dCurScaleX = ((double)xePositioning.Attribute("scale_x"));
			double? dCurScaleY = ((double)xePositioning.Attribute("scale_y"));
			double? dCurOffsetX = ((double)xePositioning.Attribute("offset_x"));
			double? dCurOffsetY = ((double)xePositioning.Attribute("offset_y"));
			double? dCurCropLeft = ((double)xePositioning.Attribute("crop_left"));
			double? dCurCropRight = ((double)xePositioning.Attribute("crop_right"));
			double? dCurCropTop = ((double)xePositioning.Attribute("crop_top"));
			double? dCurCropBottom = ((double)xePositioning.Attribute("crop_bottom"));
			double? dCurCropSmoothHorizontal = ((double)xePositioning.Attribute("crop_smooth_horizontal"));
			double? dCurCropSmoothVertical = ((double)xePositioning.Attribute("crop_smooth_vertical"));
			double? dCurRotationX = ((double)xePositioning.Attribute("rotation_x"));
			double? dCurRotationY = ((double)xePositioning.Attribute("rotation_y"));
			double? dCurRotationZ = ((double)xePositioning.Attribute("rotation_z"));
			int? iCurPriority = ((int)xePositioning.Attribute("layer_priority"));
			Position posDsk = null;


			// Index n is served only if the overlay list holds at least n entries; otherwise
			// posDsk stays null.
			if (iIndex == 1 && DynSimInp.overlay.Count > 0)
			{
				posDsk = DynSimInp.overlay[0].position;
			}
			else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
			{
				posDsk = DynSimInp.overlay[1].position;
			}
			else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
			{
				posDsk = DynSimInp.overlay[2].position;
			}
			else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
			{
				posDsk = DynSimInp.overlay[3].position;
			}
			// An index with no overlay counts as "not different" and returns false, not an error.
			if (posDsk == null)
				return bRet;

			// Comparisons are exact floating-point inequality, so 0.1 and 0.10000000001 count as
			// different.
			if (dCurScaleX.HasValue && posDsk.scale_x != dCurScaleX.Value)
				return true;
			if (dCurScaleY.HasValue && posDsk.scale_y != dCurScaleY.Value)
				return true;
			if (dCurOffsetX.HasValue && posDsk.offset_x != dCurOffsetX.Value)
				return true;
			if (dCurOffsetY.HasValue && posDsk.offset_y != dCurOffsetY.Value)
				return true;
			if (dCurCropLeft.HasValue && posDsk.crop_left != dCurCropLeft.Value)
				return true;
			if (dCurCropRight.HasValue && posDsk.crop_right != dCurCropRight.Value)
				return true;
			if (dCurCropTop.HasValue && posDsk.crop_top != dCurCropTop.Value)
				return true;
			if (dCurCropBottom.HasValue && posDsk.crop_bottom != dCurCropBottom.Value)
				return true;
			if (dCurCropSmoothHorizontal.HasValue && posDsk.crop_smooth_horizontal != dCurCropSmoothHorizontal.Value)
				return true;
			if (dCurCropSmoothVertical.HasValue && posDsk.crop_smooth_vertical != dCurCropSmoothVertical.Value)
				return true;
			if (dCurRotationX.HasValue && posDsk.rotation_x != dCurRotationX.Value)
				return true;
			if (dCurRotationY.HasValue && posDsk.rotation_y != dCurRotationY.Value)
				return true;
			if (dCurRotationZ.HasValue && posDsk.rotation_z != dCurRotationZ.Value)
				return true;
			// Layer priority is compared as stored on the overlay, which includes the offset
			// applied by SetDskLayerPriorityByIndex.
			if (iCurPriority.HasValue && posDsk.layer_priority != iCurPriority.Value)
				return true;

			return bRet;
		}

		/// <summary>
		/// Same field-by-field comparison as the DSK version, but against source_a to source_d of
		/// the input viewed as IMESimulatedInput; layer priority is not part of this comparison.
		/// </summary>
		internal bool SourceABCDPositioningDataNotEqualByIndex(int iIndex, XElement xePositioning)
		{
			bool bRet = false;
			double? dCurScaleX = ((double)xePositioning.Attribute("scale_x"));
			double? dCurScaleY = ((double)xePositioning.Attribute("scale_y"));
			double? dCurOffsetX = ((double)xePositioning.Attribute("offset_x"));
			double? dCurOffsetY = ((double)xePositioning.Attribute("offset_y"));
			double? dCurCropLeft = ((double)xePositioning.Attribute("crop_left"));
			double? dCurCropRight = ((double)xePositioning.Attribute("crop_right"));
			double? dCurCropTop = ((double)xePositioning.Attribute("crop_top"));
			double? dCurCropBottom = ((double)xePositioning.Attribute("crop_bottom"));
			double? dCurCropSmoothHorizontal = ((double)xePositioning.Attribute("crop_smooth_horizontal"));
			double? dCurCropSmoothVertical = ((double)xePositioning.Attribute("crop_smooth_vertical"));
			double? dCurRotationX = ((double)xePositioning.Attribute("rotation_x"));
			double? dCurRotationY = ((double)xePositioning.Attribute("rotation_y"));
			double? dCurRotationZ = ((double)xePositioning.Attribute("rotation_z"));
			Position posSrc = null;


			// The explicit cast throws InvalidCastException when DynSimInp is not an
			// IMESimulatedInput. Unlike the DSK lookup, no overlay count is checked here.
			if (iIndex == 1)
			{
				posSrc = ((IMESimulatedInput) DynSimInp).source_a.position;
			}
			else if (iIndex == 2)
			{
				posSrc = ((IMESimulatedInput) DynSimInp).source_b.position;
			}
			else if (iIndex == 3)
			{
				posSrc = ((IMESimulatedInput) DynSimInp).source_c.position;
			}
			else if (iIndex == 4)
			{
				posSrc = ((IMESimulatedInput) DynSimInp).source_d.position;
			}

			// The checks run in a fixed order: scale, offset, crop, crop smoothing, rotation. The
			// first mismatch returns true.
			if (dCurScaleX.HasValue && posSrc.scale_x != dCurScaleX.Value)
				return true;
			if (dCurScaleY.HasValue && posSrc.scale_y != dCurScaleY.Value)
				return true;
			if (dCurOffsetX.HasValue && posSrc.offset_x != dCurOffsetX.Value)
				return true;
			if (dCurOffsetY.HasValue && posSrc.offset_y != dCurOffsetY.Value)
				return true;
			if (dCurCropLeft.HasValue && posSrc.crop_left != dCurCropLeft.Value)
				return true;
			if (dCurCropRight.HasValue && posSrc.crop_right != dCurCropRight.Value)
				return true;
			if (dCurCropTop.HasValue && posSrc.crop_top != dCurCropTop.Value)
				return true;
			if (dCurCropBottom.HasValue && posSrc.crop_bottom != dCurCropBottom.Value)
				return true;
			if (dCurCropSmoothHorizontal.HasValue && posSrc.crop_smooth_horizontal != dCurCropSmoothHorizontal.Value)
				return true;
			if (dCurCropSmoothVertical.HasValue && posSrc.crop_smooth_vertical != dCurCropSmoothVertical.Value)
				return true;
			if (dCurRotationX.HasValue && posSrc.rotation_x != dCurRotationX.Value)
				return true;
			if (dCurRotationY.HasValue && posSrc.rotation_y != dCurRotationY.Value)
				return true;
			if (dCurRotationZ.HasValue && posSrc.rotation_z != dCurRotationZ.Value)
				return true;

			return bRet;
		}

		/// <summary>
		/// Returns the live Position of overlay iIndex-1, or null when the index is out of 1 to 4
		/// or the overlay list is too short. Only the out-of-range case triggers the debugger
		/// break.
		/// </summary>
		public Position GetDSKsPositioningDataByIndex(int iIndex)
		{
			Position posDsk = null;

			// A non-positive index breaks into the debugger and still returns null rather than
			// throwing.
			if (iIndex <= 0)
			{
				Switcher.DebuggerBreak();
			}
			else if (iIndex == 1 && DynSimInp.overlay.Count > 0)
			{
				posDsk = DynSimInp.overlay[0].position;
			}
			else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
			{
				posDsk = DynSimInp.overlay[1].position;
			}
			else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
			{
				posDsk = DynSimInp.overlay[2].position;
			}
			else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
			{
				posDsk = DynSimInp.overlay[3].position;
			}
			else if (iIndex > 4)
			{
				Switcher.DebuggerBreak();
			}

			return posDsk;
		}

        /// <summary>
        /// Sets the border name of source A to D. It returns true whenever the index is 1 to 4,
        /// even when the name was already equal and nothing changed.
        /// </summary>
        internal bool SetSourceABCDBorderByIndex(int iIndex, string border)
        {
            // On the main input the call is refused, with a debugger break and a false result,
            // before any cast to IMESimulatedInput is tried.
            if (iIndex <= 0 || bIsMain)
                Switcher.DebuggerBreak();
            else
            {
                if (iIndex == 1)
                {
                    Position posSrcA = ((IMESimulatedInput)DynSimInp).source_a.position;
                    UpdateSrcABCDBorder(border, posSrcA);
                    return true;
                }
                else if (iIndex == 2)
                {
                    Position posSrcB = ((IMESimulatedInput)DynSimInp).source_b.position;
                    UpdateSrcABCDBorder(border, posSrcB);
                    return true;
                }
                else if (iIndex == 3)
                {
                    Position posSrcC = ((IMESimulatedInput)DynSimInp).source_c.position;
                    UpdateSrcABCDBorder(border, posSrcC);
                    return true;
                }
                else if (iIndex == 4)
                {
                    Position posSrcD = ((IMESimulatedInput)DynSimInp).source_d.position;
                    UpdateSrcABCDBorder(border, posSrcD);
                    return true;
                }
                else if (iIndex > 4)
                {
                    Switcher.DebuggerBreak();
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the border name only when it differs, so an unchanged name produces no
        /// BeginChanges/FinishChanges pair.
        /// </summary>
        private void UpdateSrcABCDBorder(string border, Position position)
        {
            if (position.border_name != border)
            {
                BeginChanges(false);
                position.border_name = border;
                FinishChanges(false);
            }
        }


        /// <summary>
        /// Reads the border name of DSK iIndex. On failure the out value is String.Empty and the
        /// result false, so callers must check the bool rather than the string.
        /// </summary>
        internal bool GetDskBorderByIndex(int iIndex, out string border)
        {
            Position posDsk = null;

            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                posDsk = DynSimInp.overlay[0].position;
            }
            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                posDsk = DynSimInp.overlay[1].position;
            }
            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                posDsk = DynSimInp.overlay[2].position;
            }
            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                posDsk = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            if (posDsk != null)
            {
                border = posDsk.border_name;
                return true;
            }

            border = String.Empty;
            return false;
        }

        /// <summary>
        /// Sets the border name of DSK iIndex. It returns false without a write when the overlay
        /// list is shorter than iIndex.
        /// </summary>
        internal bool SetDskBorderByIndex(int iIndex, string border)
        {
            if (iIndex <= 0)
                Switcher.DebuggerBreak();
            else
            {
                if (iIndex == 1 && DynSimInp.overlay.Count > 0)
                {
                    Position posDsk = this.DynSimInp.overlay[0].position;
                    UpdateDskBorder(border, posDsk);
                    return true;
                }
                else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
                {
                    Position posDsk = this.DynSimInp.overlay[1].position;
                    UpdateDskBorder(border, posDsk);
                    return true;
                }
                else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
                {
                    Position posDsk = this.DynSimInp.overlay[2].position;
                    UpdateDskBorder(border, posDsk);
                    return true;
                }
                else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
                {
                    Position posDsk = this.DynSimInp.overlay[3].position;
                    UpdateDskBorder(border, posDsk);
                    return true;
                }
                else if (iIndex > 4)
                {
                    Switcher.DebuggerBreak();
                }
            }

            return false;
        }

        /// <summary>
        /// Change-guarded write of the DSK border name; equal values skip the change bracket.
        /// </summary>
        private void UpdateDskBorder(string border, Position position)
        {
            if (position.border_name != border)
            {
                BeginChanges(false);
                position.border_name = border;
                FinishChanges(false);
            }
        }


        /// <summary>
        /// Reads the layer priority of source A to D. Source n is read only if at least n overlays
        /// exist, the same guard the DSK accessors use, and the main input is refused with a
        /// debugger break.
        /// </summary>
        internal bool GetSourceABCDLayerPriorityByIndex(int iIndex, out int Priority)
        {
            Position posSrc = null;

            if (bIsMain)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                posSrc = ((IMESimulatedInput)DynSimInp).source_a.position;                
            }
            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                posSrc = ((IMESimulatedInput)DynSimInp).source_b.position;
            }
            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                posSrc = ((IMESimulatedInput)DynSimInp).source_c.position;
            }
            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                posSrc = ((IMESimulatedInput)DynSimInp).source_d.position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            if (posSrc != null)
            {
                Priority = posSrc.layer_priority;
                return true;
            }

            // On failure Priority is 0, which is also a legal stored value, so the bool is the
            // only failure signal.
            Priority = 0;
            return false;
        }

        /// <summary>
        /// Sets the layer priority of source A to D, stored as given with no offset. It returns
        /// false when the input is not an IMESimulatedInput or too few overlays exist.
        /// </summary>
        internal bool SetSourceABCDLayerPriorityByIndex(int iIndex, int Priority)
        {
            // A negative priority is ignored but reported as success (true), so callers can pass
            // -1 to mean "leave unchanged".
            if (Priority < 0)
                return true;

            if (iIndex <= 0)
                Switcher.DebuggerBreak();
            else
            {
                if (iIndex == 1 && DynSimInp.overlay.Count > 0)
                {
                    IMESimulatedInput inpIME;
                    // Uses a safe "as" cast, so a non-IME input falls through to the final false
                    // instead of throwing.
                    if ((inpIME = DynSimInp as IMESimulatedInput) != null)
                    {
                        Position posSrcA = inpIME.source_a.position;
                        UpdateSourceABCDLayerPriority(Priority, posSrcA);
                        return true;
                    }
                }
                else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
                {
                    IMESimulatedInput inpIME;
                    if ((inpIME = DynSimInp as IMESimulatedInput) != null)
                    {
                        Position posSrcB = inpIME.source_b.position;
                        UpdateSourceABCDLayerPriority(Priority, posSrcB);
                        return true;
                    }
                }
                else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
                {
                    IMESimulatedInput inpIME;
                    if ((inpIME = DynSimInp as IMESimulatedInput) != null)
                    {
                        Position posSrcC = inpIME.source_c.position;
                        UpdateSourceABCDLayerPriority(Priority, posSrcC);
                        return true;
                    }
                }
                else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
                {
                    IMESimulatedInput inpIME;
                    if ((inpIME = DynSimInp as IMESimulatedInput) != null)
                    {
                        Position posSrcD = inpIME.source_d.position;
                        UpdateSourceABCDLayerPriority(Priority, posSrcD);
                        return true;
                    }
                }
                else if (iIndex > 4)
                {
                    Switcher.DebuggerBreak();
                }
            }

            return false;
        }

        /// <summary>
        /// Change-guarded write of a source layer priority.
        /// </summary>
        private void UpdateSourceABCDLayerPriority(int Priority, Position position)
        {
            if (position.layer_priority != Priority)
            {
                this.BeginChanges(false);
                position.layer_priority = Priority;
                this.FinishChanges(false);
            }
        }


        /// <summary>
        /// Reads the stored layer priority of DSK iIndex. This value carries the +100 / -100 offset
        /// from SetDskLayerPriorityByIndex, so setting 5 then reading gives 105 when composite
        /// transition was off.
        /// </summary>
        internal bool GetDskLayerPriorityByIndex(int iIndex, out int Priority)
        {
            Position posDsk = null;

            // This getter alone also guards a null DynSimInp, breaking into the debugger and
            // returning false with Priority 0.
            if (iIndex <= 0 || DynSimInp == null)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                posDsk = DynSimInp.overlay[0].position;
            }
            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                posDsk = DynSimInp.overlay[1].position;
            }
            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                posDsk = DynSimInp.overlay[2].position;
            }
            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                posDsk = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            if (posDsk != null)
            {
                Priority = posDsk.layer_priority;
                return true;
            }

            Priority = 0;
            return false;
        }

        /// <summary>
        /// Sets the layer priority of DSK iIndex with an offset. It does nothing and returns false
        /// while that DSK's composite transition is enabled, unless forceUpdate is true.
        /// </summary>
        public bool SetDskLayerPriorityByIndex(int iIndex, int Priority, bool forceUpdate = false)
        {
            if (iIndex <= 0)
                Switcher.DebuggerBreak();
            else
            {
                // The guard reads the IsDskNCompositeTransitionEnabled property, while the offset
                // below reads the _isDskN backing field.
                if (iIndex == 1 && DynSimInp.overlay.Count > 0 && (!IsDsk1CompositeTransitionEnabled || forceUpdate))
                {
                    Position posDsk = DynSimInp.overlay[0].position;
                    // With composite transition off the stored value is 100 + Priority (5 gives
                    // 105). With it on and forceUpdate true the stored value is Priority - 100 (5
                    // gives -95).
                    UpdateDskLayerPriority(_isDsk1CompositeTransitionEnabled ? (Priority - 100) : (100 + Priority), posDsk);
                    return true;
                }
                else if (iIndex == 2 && DynSimInp.overlay.Count > 1 && (!IsDsk2CompositeTransitionEnabled || forceUpdate))
                {
                    Position posDsk = DynSimInp.overlay[1].position;
                    UpdateDskLayerPriority(_isDsk2CompositeTransitionEnabled ? (Priority - 100) : (100 + Priority), posDsk);
                    return true;
                }
                else if (iIndex == 3 && DynSimInp.overlay.Count > 2 && (!IsDsk3CompositeTransitionEnabled || forceUpdate))
                {
                    Position posDsk = DynSimInp.overlay[2].position;
                    UpdateDskLayerPriority(_isDsk3CompositeTransitionEnabled ? (Priority - 100) : (100 + Priority), posDsk);
                    return true;
                }
                else if (iIndex == 4 && DynSimInp.overlay.Count > 3 && (!IsDsk4CompositeTransitionEnabled || forceUpdate))
                {
                    Position posDsk = DynSimInp.overlay[3].position;
                    UpdateDskLayerPriority(_isDsk4CompositeTransitionEnabled ? (Priority - 100) : (100 + Priority), posDsk);
                    return true;
                }
                else if (iIndex > 4)
                {
                    Switcher.DebuggerBreak();
                }
            }

            return false;
        }

        /// <summary>
        /// Change-guarded write of the already offset DSK priority; the offset is applied by the
        /// caller, not here.
        /// </summary>
        private void UpdateDskLayerPriority(int Priority, Position position)
        {
            if (position.layer_priority != Priority)
            {
                this.BeginChanges(false);
                position.layer_priority = Priority;
                this.FinishChanges(false);
            }
        }


        /// <summary>
        /// Reads whether DSK iIndex tracks the ME position; the out value is false both when
        /// disabled and when no overlay exists.
        /// </summary>
        internal bool GetDskTrackMEPosEnableByIndex(int iIndex, out bool enabled)
        {
            Position posDsk = null;

            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                posDsk = DynSimInp.overlay[0].position;
            }
            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                posDsk = DynSimInp.overlay[1].position;
            }
            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                posDsk = DynSimInp.overlay[2].position;
            }
            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                posDsk = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            if (posDsk != null)
            {
                enabled = posDsk.track_me_position_enabled;
                return true;
            }

            enabled = false;
            return false;
        }

        /// <summary>
        /// Sets the track-ME-position flag of DSK iIndex; it returns true whenever the overlay
        /// exists, whether or not the flag changed.
        /// </summary>
        internal bool SetDskTrackMEPosEnableByIndex(int iIndex, bool enabled)
        {
            if (iIndex <= 0)
                Switcher.DebuggerBreak();
            else
            {
                if (iIndex == 1 && DynSimInp.overlay.Count > 0)
                {
                    Position posDsk = this.DynSimInp.overlay[0].position;
                    UpdateDskTrackMEPosEnable(enabled, posDsk);
                    return true;
                }
                else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
                {
                    Position posDsk = this.DynSimInp.overlay[1].position;
                    UpdateDskTrackMEPosEnable(enabled, posDsk);
                    return true;
                }
                else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
                {
                    Position posDsk = this.DynSimInp.overlay[2].position;
                    UpdateDskTrackMEPosEnable(enabled, posDsk);
                    return true;
                }
                else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
                {
                    Position posDsk = this.DynSimInp.overlay[3].position;
                    UpdateDskTrackMEPosEnable(enabled, posDsk);
                    return true;
                }
                else if (iIndex > 4)
                {
                    Switcher.DebuggerBreak();
                }
            }

            return false;
        }

        /// <summary>
        /// Change-guarded write of the track-ME-position flag.
        /// </summary>
        private void UpdateDskTrackMEPosEnable(bool enabled, Position position)
        {
            if (position.track_me_position_enabled != enabled)
            {
                this.BeginChanges(false);
                position.track_me_position_enabled = enabled;
                this.FinishChanges(false);
            }
        }


        /// <summary>
        /// Reads the track-ME-position parallax of DSK iIndex; on failure the value is 0.0 and the
        /// result false.
        /// </summary>
        internal bool GetDskTrackMEPosParallaxByIndex(int iIndex, out double value)
        {
            Position posDsk = null;

            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1 && DynSimInp.overlay.Count > 0)
            {
                posDsk = DynSimInp.overlay[0].position;
            }
            else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
            {
                posDsk = DynSimInp.overlay[1].position;
            }
            else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
            {
                posDsk = DynSimInp.overlay[2].position;
            }
            else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
            {
                posDsk = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            if (posDsk != null)
            {
                value = posDsk.track_me_position_parallax;
                return true;
            }

            value = 0.0d;
            return false;
        }

        /// <summary>
        /// Sets the track-ME-position parallax of DSK iIndex with no range check; any double,
        /// including NaN, is passed on.
        /// </summary>
        internal bool SetDskTrackMEPosParallaxByIndex(int iIndex, double value)
        {
            if (iIndex <= 0)
                Switcher.DebuggerBreak();
            else
            {
                if (iIndex == 1 && DynSimInp.overlay.Count > 0)
                {
                    Position posDsk = this.DynSimInp.overlay[0].position;
                    UpdateDskTrackMEPosParallax(value, posDsk);
                    return true;
                }
                else if (iIndex == 2 && DynSimInp.overlay.Count > 1)
                {
                    Position posDsk = this.DynSimInp.overlay[1].position;
                    UpdateDskTrackMEPosParallax(value, posDsk);
                    return true;
                }
                else if (iIndex == 3 && DynSimInp.overlay.Count > 2)
                {
                    Position posDsk = this.DynSimInp.overlay[2].position;
                    UpdateDskTrackMEPosParallax(value, posDsk);
                    return true;
                }
                else if (iIndex == 4 && DynSimInp.overlay.Count > 3)
                {
                    Position posDsk = this.DynSimInp.overlay[3].position;
                    UpdateDskTrackMEPosParallax(value, posDsk);
                    return true;
                }
                else if (iIndex > 4)
                {
                    Switcher.DebuggerBreak();
                }
            }

            return false;
        }

        /// <summary>
        /// Change-guarded write of the parallax. A NaN value always differs from itself, so writing
        /// NaN always opens a change bracket.
        /// </summary>
        private void UpdateDskTrackMEPosParallax(double value, Position position)
        {
            if (position.track_me_position_parallax != value)
            {
                this.BeginChanges(false);
                position.track_me_position_parallax = value;
                this.FinishChanges(false);
            }
        }


        /// <summary>
        /// Sets both scale axes of source A to D. It returns true for indices 1 to 4 even when
        /// either axis is rejected by the range check in UpdateSrcABCDScale.
        /// </summary>
        internal bool SetSourceABCDScaleByIndex(int iIndex, double dScaleX, double dScaleY)
        {
            if (iIndex <= 0 || bIsMain)
                Switcher.DebuggerBreak();
            else
            {
                if (iIndex == 1)
                {
                    Position posSrcA = ((IMESimulatedInput)DynSimInp).source_a.position;
                    UpdateSrcABCDScale(dScaleX, dScaleY, posSrcA);
                    return true;
                }
                else if (iIndex == 2)
                {
                    Position posSrcB = ((IMESimulatedInput)DynSimInp).source_b.position;
                    UpdateSrcABCDScale(dScaleX, dScaleY, posSrcB);
                    return true;
                }
                else if (iIndex == 3)
                {
                    Position posSrcC = ((IMESimulatedInput)DynSimInp).source_c.position;
                    UpdateSrcABCDScale(dScaleX, dScaleY, posSrcC);
                    return true;
                }
                else if (iIndex == 4)
                {
                    Position posSrcD = ((IMESimulatedInput)DynSimInp).source_d.position;
                    UpdateSrcABCDScale(dScaleX, dScaleY, posSrcD);
                    return true;
                }
                else if (iIndex > 4)
                {
                    Switcher.DebuggerBreak();
                }
            }

            return false;
        }

        /// <summary>
        /// Each axis is checked and written on its own, so changing both axes produces two separate
        /// BeginChanges/FinishChanges pairs.
        /// </summary>
        private void UpdateSrcABCDScale(double dScaleX, double dScaleY, Position position)
        {
            // Only values in [0.05, 5.0] inclusive are applied. (6.0, 1.5) updates scale_y alone,
            // and NaN fails the range test and is dropped.
            if (position.scale_x != dScaleX && dScaleX <= 5.0d && dScaleX >= 0.05d)
            {
                this.BeginChanges(false);
                position.scale_x = dScaleX;
                this.FinishChanges(false);
            }
            // The Y axis is handled independently, so an out-of-range X does not block a valid Y.
            if (position.scale_y != dScaleY && dScaleY <= 5.0d && dScaleY >= 0.05d)
            {
                this.BeginChanges(false);
                position.scale_y = dScaleY;
                this.FinishChanges(false);
            }
        }
    }
}
