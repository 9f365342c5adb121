/*
 * Reads and writes the placement settings held in DynSimInp for four downstream-key overlays and
 * four A/B/C/D sources: scale, offset, 3D rotation, crop and feathering, animation smoothness and
 * speed, and the tracked source. Most entry points map a 1-based index from 1 to 4 onto
 * overlay[0..3] or onto source_a..source_d, then pass the chosen Position to a private Update
 * helper. Each helper writes a field only when the new value differs from the stored one and lies
 * inside that field's inclusive range, and wraps each single field write in its own
 * BeginChanges/FinishChanges pair. Overlay calls need the overlay list to hold the requested slot.
 * Source calls are rejected when bIsMain is set, and otherwise cast DynSimInp to
 * IMESimulatedInput.
 */
using System;
using Components.UI.Switcher.SimulatedInputNS;
using Components.UI.Switcher.Interfaces.Constants;

namespace Components.UI.Switcher
{
    public partial class SimulatedInputData
    {
        /// <summary>
        /// Get dsk scale by index: 1-4
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="dScaleX">scale x</param>
        /// <param name="dScaleY">scale y</param>
        /// <returns>true: get dsk scale correctly, false: get failed</returns>
        internal bool GetDskScaleByIndex(int iIndex, out double dScaleX, out double dScaleY)
        {
            // Stays null unless a matching overlay slot is found; the null test after the chain
            // then chooses between returning the stored scale and returning zeros.
            Position position = null;
            // A zero or negative index calls Switcher.DebuggerBreak and falls through with
            // position still null, so the method reports false.
            if ( iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if ( 1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                // Index 1 to 4 maps to overlay slot index minus 1, but only when the list holds
                // that slot. For example, index 3 with two overlays matches no branch, skips the
                // debugger call entirely and returns false with zeros.
                position = DynSimInp.overlay[0].position;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                position = DynSimInp.overlay[1].position;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                position = DynSimInp.overlay[2].position;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                position = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                // Only indexes above 4 are flagged here. An in-range index whose overlay slot is
                // missing is not flagged; it just fails quietly.
                Switcher.DebuggerBreak();
            }

            if (position != null)
            {
                // The stored scale factors are returned as they are, with no conversion.
                dScaleX = position.scale_x;
                dScaleY = position.scale_y;
                return true;
            }
            
            // Out parameters must be assigned on every path, so a failed lookup reports 0 for both
            // axes. Callers can tell this apart from a real zero only through the false return.
            dScaleX = 0;
            dScaleY = 0;
            return false;
        }

        /// <summary>
        /// Set dsk scale by index: 1-4
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="dScaleX">scale x</param>
        /// <param name="dScaleY">scale y</param>
        /// <returns>true: set dsk scale correctly, false: set failed</returns>
        internal bool SetDskScaleByIndex(int iIndex, double dScaleX, double dScaleY)
        {
            // Uses the same index-to-slot mapping as GetDskScaleByIndex. A set counts as
            // successful as soon as the overlay slot exists.
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if ( 1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                var position = DynSimInp.overlay[0].position;
                // True is returned even when UpdateDskScale rejects both values as out of range.
                // So true means the slot was found, not that anything changed.
                UpdateDskScale(dScaleX, dScaleY, position);
                return true;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                var position = DynSimInp.overlay[1].position;
                UpdateDskScale(dScaleX, dScaleY, position);
                return true;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                var position = DynSimInp.overlay[2].position;
                UpdateDskScale(dScaleX, dScaleY, position);
                return true;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                var position = DynSimInp.overlay[3].position;
                UpdateDskScale(dScaleX, dScaleY, position);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            // Reached for a non-positive index, an index above 4, or an index whose overlay slot
            // does not exist.
            return false;
        }

        /// <summary>
        /// Applies the scale to one overlay Position, handling each axis on its own. An axis is
        /// skipped when its value is unchanged or outside the allowed range.
        /// </summary>
        private void UpdateDskScale(double dScaleX, double dScaleY, Position position)
        {
            // An unchanged value skips the change bracket entirely, so repeating a call with the
            // same scale produces no BeginChanges/FinishChanges pair.
            if (position.scale_x != dScaleX)
            {
                // Inclusive range 0.05 to 5: 0.05 and 5 are stored, while 0.04 or 6 is dropped
                // without notice and the other axis is still checked. NaN fails both comparisons,
                // so it is dropped too.
                if (dScaleX <= 5 && dScaleX >= 0.05) // Apmem 5.0.0.n01 keeps the restriction [0.05, 5]
                {
                    // Each axis gets its own bracket, so changing both axes runs two
                    // BeginChanges/FinishChanges pairs rather than one.
                    BeginChanges();
                    position.scale_x = dScaleX;
                    FinishChanges();                    
                }
            }

            // Y is checked independently of X, so a call such as (2, 9) stores scale_x = 2 and
            // leaves scale_y as it was.
            if (position.scale_y != dScaleY)
            {
                if (dScaleY <= 5 && dScaleY >= 0.05) // Apmem 5.0.0.n01 keeps the restriction [0.05, 5]
                {
                    BeginChanges();
                    position.scale_y = dScaleY;
                    FinishChanges();
                }
            }
        }

        /// <summary>
        /// Set source ABCD position by index: 1-4
        /// </summary>
        /// <param name="iIndex">source index</param>
        /// <param name="dPosX">position x</param>
        /// <param name="dPosY">position y</param>
        /// <returns>true: set source position correctly, false: set failed</returns>
        internal bool SetSourceABCDPositionByIndex(int iIndex, double dPosX, double dPosY)
        {
            // [5.0.0.p42]: add M/E simulation mode
            if( iIndex <= 0 || bIsMain )
            {
                // Main mode and non-positive indexes share one rejection path. The
                // IMESimulatedInput casts below are only reached when bIsMain is false.
                Switcher.DebuggerBreak();
            }
            else if ( 1 == iIndex)
            {
                // Index 1 to 4 selects source_a to source_d. These are named members rather than a
                // list, so no count check is needed.
                var position = ((IMESimulatedInput)DynSimInp).source_a.position;
                UpdateSrcABCDPosition(dPosX, dPosY, position);
                // As with the overlay setters, true means a source was selected, not that an
                // offset was actually written.
                return true;
            }
            else if (2 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_b.position;
                UpdateSrcABCDPosition(dPosX, dPosY, position);
                return true;
            }
            else if (3 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_c.position;
                UpdateSrcABCDPosition(dPosX, dPosY, position);
                return true;
            }
            else if (4 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_d.position;
                UpdateSrcABCDPosition(dPosX, dPosY, position);
                return true;
            }
            else if (iIndex > 4)
            {
                // Indexes above 4 are flagged the same way as non-positive ones, then fall through
                // to false.
                Switcher.DebuggerBreak();
            }

            return false;
        }

        /// <summary>
        /// Writes offset_x and offset_y for a source, accepting -5 to 5 inclusive on both axes. The
        /// x range is narrower than the -20 to 20 that the overlay helper allows.
        /// </summary>
        private void UpdateSrcABCDPosition(double dPosX, double dPosY, Position position)
        {
            if (position.offset_x != dPosX)
            {
                // For example, 4.5 is stored and -5.5 is ignored, leaving the previous offset in
                // place. The y axis is still evaluated on its own.
                if (dPosX <= 5 && dPosX >= -5) // Apmem restricts backgroud position in [-5, 5] [CKNV00402, CKNV27735, 5.0.0 TP742302]
                {
                    BeginChanges();
                    position.offset_x = dPosX;
                    FinishChanges();
                }
            }

            if (position.offset_y != dPosY)
            {
                // The y axis uses the same -5 to 5 range as x for sources.
                if (dPosY <= 5 && dPosY >= -5)
                {
                    BeginChanges();
                    position.offset_y = dPosY;
                    FinishChanges();
                }
            }
        }

        /// <summary>
        /// Get dsk position by index: 1-4
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="dPosX">position x</param>
        /// <param name="dPosY">position y</param>
        /// <returns>true: get dsk position correctly, false: get failed</returns>
        internal bool GetDskPositionByIndex(int iIndex, out double dPosX, out double dPosY)
        {
            // Null until a matching overlay slot is found; it decides below whether the stored
            // offsets or zeros are returned.
            Position position = null;
            if ( iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                position = DynSimInp.overlay[0].position;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                position = DynSimInp.overlay[1].position;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                position = DynSimInp.overlay[2].position;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                // Index 4 needs at least four overlays. With fewer, the call falls through without
                // a debugger break.
                position = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }
            // The offsets are read back as stored, with no scaling or range adjustment.
            if ( position != null)
            {
                dPosX = position.offset_x;
                dPosY = position.offset_y;
                return true;
            }
            
            // Failure yields 0, 0, which is also a valid centred offset, so the bool result must
            // be checked.
            dPosX = 0;
            dPosY = 0;
            return false;
        }

        /// <summary>
        /// Set dsk position by index: 1-4
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="dPosX">position x</param>
        /// <param name="dPosY">position y</param>
        /// <returns></returns>
        internal bool SetDskPositionByIndex(int iIndex, double dPosX, double dPosY)
        {
            // The index handling is the same as in the DSK getters. A missing slot returns false
            // without calling the debugger.
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                var position = DynSimInp.overlay[0].position;
                // Returns true once the slot exists, whether or not UpdateDskPosition accepted
                // either coordinate.
                UpdateDskPosition(dPosX, dPosY, position);
                return true;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                var position = DynSimInp.overlay[1].position;
                UpdateDskPosition(dPosX, dPosY, position);
                return true;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                var position = DynSimInp.overlay[2].position;
                UpdateDskPosition(dPosX, dPosY, position);
                return true;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                var position = DynSimInp.overlay[3].position;
                UpdateDskPosition(dPosX, dPosY, position);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            // Reached for bad indexes or a missing overlay slot; nothing is written on this path.
            return false;
        }

        /// <summary>
        /// For overlays, x is accepted in [-20, 20] and y in [-5, 5]. For example, (12, 3) is
        /// stored in full, while (12, 8) stores only x and keeps the old y.
        /// </summary>
        private void UpdateDskPosition(double dPosX, double dPosY, Position position)
        {
            if (position.offset_x != dPosX)
            {
                // The wider x range applies only to overlays; UpdateSrcABCDPosition keeps sources
                // at [-5, 5] on x.
                if (dPosX <= 20 && dPosX >= -20) // Apmem restritcs dsk position in [-20, 20], but HDOP just 20 [5.0.0.p42]
                {
                    BeginChanges();
                    position.offset_x = dPosX;
                    FinishChanges();
                }
            }

            if (position.offset_y != dPosY)
            {
                // The y range stays at [-5, 5] even though x allows up to ±20.
                if (dPosY <= 5 && dPosY >= -5) // only 5
                {
                    BeginChanges();
                    position.offset_y = dPosY;
                    FinishChanges();
                }
            }
        }

        /// <summary>
        /// Set source ABCD rotation, with specified source index: 1-4
        /// </summary>
        /// <param name="iIndex">source index: 1-4</param>
        /// <param name="RotationX">rotation x</param>
        /// <param name="RotationY">rotation y</param>
        /// <param name="RotationZ">rotation z</param>
        /// <returns>set source ABCD rotation success or not</returns>
        internal bool SetSourceABCDRotationByIndex(int iIndex, double RotationX, double RotationY, double RotationZ)
        {
            // [5.0.0.p42]: add M/E simulation mode
            if (iIndex <= 0 || bIsMain)
            {
                // Same rejection rule as the other source setters: main mode or a non-positive
                // index calls the debugger and returns false.
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex)
            {
                // The whole SourceABCD is passed on here, whereas the position, speed and
                // smoothness helpers receive only its Position.
                var srcABCD = ((IMESimulatedInput)DynSimInp).source_a;
                UpdateSrcABCDRotation(RotationX, RotationY, RotationZ, srcABCD);
                return true;
            }
            else if (2 == iIndex)
            {
                var srcABCD = ((IMESimulatedInput)DynSimInp).source_b;
                UpdateSrcABCDRotation(RotationX, RotationY, RotationZ, srcABCD);
                return true;
            }
            else if (3 == iIndex)
            {
                var srcABCD = ((IMESimulatedInput)DynSimInp).source_c;
                UpdateSrcABCDRotation(RotationX, RotationY, RotationZ, srcABCD);
                return true;
            }
            else if (4 == iIndex)
            {
                var srcABCD = ((IMESimulatedInput)DynSimInp).source_d;
                UpdateSrcABCDRotation(RotationX, RotationY, RotationZ, srcABCD);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }
            
            return false;
        }

        /// <summary>
        /// Applies up to three rotation angles to a source. Each axis is written only when it
        /// changes and lies within min_rotation..max_rotation, both bounds inclusive.
        /// </summary>
        private void UpdateSrcABCDRotation(double RotationX, double RotationY, double RotationZ, SourceABCD srcABCD)
        {
            if (srcABCD.position.rotation_x != RotationX)
            {
                // All three axes are checked against the same min_rotation/max_rotation pair,
                // which is held elsewhere in the class. A value just outside either bound leaves
                // that axis untouched.
                if (RotationX <= max_rotation && RotationX >= min_rotation) // Apmem restricts rotation in [-1440, 1440]
                {
                    BeginChanges();
                    srcABCD.position.rotation_x = RotationX;
                    FinishChanges();
                }
            }
            // Y is checked and written independently of X, so a rejected X does not stop Y from
            // being applied.
            if (srcABCD.position.rotation_y != RotationY)
            {
                if (RotationY <= max_rotation && RotationY >= min_rotation)
                {
                    BeginChanges();
                    srcABCD.position.rotation_y = RotationY;
                    FinishChanges();
                }
            }
            // Z follows the same rule. A call that changes all three axes runs three separate
            // BeginChanges/FinishChanges brackets.
            if (srcABCD.position.rotation_z != RotationZ)
            {
                if (RotationZ <= max_rotation && RotationZ >= min_rotation)
                {
                    BeginChanges();
                    srcABCD.position.rotation_z = RotationZ;
                    FinishChanges();
                }
            }
        }

        /// <summary>
        /// Get dsk rotation xyz (3d) by index: 1-4
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="RotationX">rotation x</param>
        /// <param name="RotationY">rotation y</param>
        /// <param name="RotationZ">rotation z</param>
        /// <returns>true: get dsk rotation correctly, false: get failed</returns>
        internal bool GetDskRotationByIndex(int iIndex, out double RotationX, out double RotationY, out double RotationZ)
        {
            // Null until a matching overlay slot is found; the lookup mirrors the other DSK
            // getters.
            Position position = null;
            if ( iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if ( 1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                position = DynSimInp.overlay[0].position;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                position = DynSimInp.overlay[1].position;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                position = DynSimInp.overlay[2].position;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                position = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            // All three angles come from the same Position, so a successful read returns a
            // consistent set.
            if ( position != null)
            {
                RotationX = position.rotation_x;
                RotationY = position.rotation_y;
                RotationZ = position.rotation_z;
                return true;
            }
            
            // On failure all three angles are reported as 0, which is also a valid rotation, so
            // check the bool result.
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            return false;
        }

        /// <summary>
        /// Set dsk rotation xyz (3d) by index: 1-4
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="RotationX">rotation x</param>
        /// <param name="RotationY">rotation y</param>
        /// <param name="RotationZ">rotation z</param>
        /// <returns>true: set dsk rotation correctly, false: set failed</returns>
        internal bool SetDskRotationByIndex(int iIndex, double RotationX, double RotationY, double RotationZ)
        {
            // The overlay index mapping is the same as in the other DSK setters.
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                var position = DynSimInp.overlay[0].position;
                // True means the slot exists; whether any angle passed the range check is not
                // reported.
                UpdateDskRotation(RotationX, RotationY, RotationZ, position);
                return true;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                var position = DynSimInp.overlay[1].position;
                UpdateDskRotation(RotationX, RotationY, RotationZ, position);
                return true;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                var position = DynSimInp.overlay[2].position;
                UpdateDskRotation(RotationX, RotationY, RotationZ, position);
                return true;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                var position = DynSimInp.overlay[3].position;
                UpdateDskRotation(RotationX, RotationY, RotationZ, position);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

                // Reached for bad indexes or too few overlays.
                return false;
        }

        /// <summary>
        /// Performs the same per-axis change and range check as UpdateSrcABCDRotation, but on an
        /// overlay Position directly.
        /// </summary>
        private void UpdateDskRotation(double RotationX, double RotationY, double RotationZ, Position position)
        {
            if (position.rotation_x != RotationX)
            {
                // Shares min_rotation/max_rotation with the source rotation helper, so sources and
                // overlays use the same rotation limits.
                if (RotationX <= max_rotation && RotationX >= min_rotation) // Apmem restricts rotation in [-1440, 1440]
                {
                    BeginChanges();
                    position.rotation_x = RotationX;
                    FinishChanges();
                }
            }
            if (position.rotation_y != RotationY)
            {
                if (RotationY <= max_rotation && RotationY >= min_rotation)
                {
                    BeginChanges();
                    position.rotation_y = RotationY;
                    FinishChanges();
                }
            }
            if (position.rotation_z != RotationZ)
            {
                if (RotationZ <= max_rotation && RotationZ >= min_rotation)
                {
                    BeginChanges();
                    position.rotation_z = RotationZ;
                    FinishChanges();
                }
            }
        }

        /// <summary>
        /// Set source crop xyz by index
        /// </summary>
        /// <param name="iIndex">source index</param>
        /// <param name="dCropTop">crop top</param>
        /// <param name="dCropLeft">crop left</param>
        /// <param name="dCropBottom">crop bottom</param>
        /// <param name="dCropRight">crop right</param>
        /// <param name="dFeathering">crop feathering</param>
        /// <returns></returns>
        internal bool SetSourceABCDCropByIndex(int iIndex, double dCropTop, double dCropLeft, double dCropBottom, double dCropRight, double dFeathering)
        {
            // [5.0.0.p42]: add M/E simulation mode
            if (iIndex <= 0 || bIsMain)
            {
                // Main mode or a non-positive index is rejected before any source is touched.
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex)
            {
                var source_abcd = ((IMESimulatedInput)DynSimInp).source_a;
                // Percent inputs are divided by 100 here, before the helper checks them; for
                // example, 25 becomes 0.25. The DSK crop path passes percents and divides inside
                // its helper instead.
                UpdateSourceABCDCrap(dCropTop / 100, dCropLeft / 100, dCropBottom / 100, dCropRight / 100, dFeathering / 100, source_abcd);
                return true;
            }
            else if (2 == iIndex)
            {
                var source_abcd = ((IMESimulatedInput)DynSimInp).source_b;
                UpdateSourceABCDCrap(dCropTop / 100, dCropLeft / 100, dCropBottom / 100, dCropRight / 100, dFeathering / 100, source_abcd);
                return true;
            }
            else if (3 == iIndex)
            {
                var source_abcd = ((IMESimulatedInput)DynSimInp).source_c;
                UpdateSourceABCDCrap(dCropTop / 100, dCropLeft / 100, dCropBottom / 100, dCropRight / 100, dFeathering / 100, source_abcd);
                return true;
            }
            else if (4 == iIndex)
            {
                var source_abcd = ((IMESimulatedInput)DynSimInp).source_d;
                UpdateSourceABCDCrap(dCropTop / 100, dCropLeft / 100, dCropBottom / 100, dCropRight / 100, dFeathering / 100, source_abcd);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            return false;
        }

        /// <summary>
        /// Receives fractions already divided by 100 and checks each against [-0.05, 1], i.e. about
        /// -5 to 100 percent. Each field is written in its own change bracket only when it differs
        /// from the stored value.
        /// </summary>
        private void UpdateSourceABCDCrap(double dCropTop,
            double dCropLeft,
            double dCropBottom,
            double dCropRight,
            double dFeathering,
            SourceABCD srcABCD)
        {
            if (srcABCD.position.crop_top != dCropTop)
            {
                // For example, a crop of 100 percent (1.0) is stored, while 120 percent (1.2) or
                // -10 percent (-0.1) leaves the old crop_top in place.
                if (dCropTop <= 1 && dCropTop >= -0.05)
                {
                    BeginChanges();
                    srcABCD.position.crop_top = dCropTop;
                    FinishChanges();
                }
            }
            if (srcABCD.position.crop_left != dCropLeft)
            {
                if (dCropLeft <= 1 && dCropLeft >= -0.05)
                {
                    BeginChanges();
                    srcABCD.position.crop_left = dCropLeft;
                    FinishChanges();
                }
            }
            if (srcABCD.position.crop_bottom != dCropBottom)
            {
                if (dCropBottom <= 1 && dCropBottom >= -0.05)
                {
                    BeginChanges();
                    srcABCD.position.crop_bottom = dCropBottom;
                    FinishChanges();
                }
            }
            if (srcABCD.position.crop_right != dCropRight)
            {
                if (dCropRight <= 1 && dCropRight >= -0.05)
                {
                    BeginChanges();
                    srcABCD.position.crop_right = dCropRight;
                    FinishChanges();
                }
            }
            // One feathering value drives both horizontal and vertical smoothing, so the two
            // normally end up equal.
            if (srcABCD.position.crop_smooth_horizontal != dFeathering)
            {
                if (dFeathering <= 1 && dFeathering >= -0.05)
                {
                    BeginChanges();
                    srcABCD.position.crop_smooth_horizontal = dFeathering;
                    FinishChanges();
                }
            }
            if (srcABCD.position.crop_smooth_vertical != dFeathering)
            {
                // Vertical smoothing has a lower bound of 0 rather than -0.05. So a feathering of
                // -3 percent (-0.03) updates only horizontal smoothing and leaves the two fields
                // different.
                if (dFeathering <= 1 && dFeathering >= 0)
                {
                    BeginChanges();
                    srcABCD.position.crop_smooth_vertical = dFeathering;
                    FinishChanges();
                }
            }
        }

        /// <summary>
        /// Set Source ABCD AnimationSmoothness by index
        /// </summary>
        /// <param name="iIndex">source index</param>
        /// <param name="dSmooth">smooth value</param>
        internal bool SetSourceABCDAnimPosSmoothnessByIndex(int iIndex, double dSmooth = -1)
        {
            // [5.0.0.p42]: add M/E simulation mode
            if (iIndex <= 0 || bIsMain)
            {
                // Uses the same main-mode and index rejection as the other source setters.
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_a.position;
                // When no value is passed, the default -1 reaches the helper and is stored as is,
                // because that helper applies no range check.
                UpdateSrcABCDSmooth(dSmooth, position);
                return true;
            }
            else if (2 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_b.position;
                UpdateSrcABCDSmooth(dSmooth, position);
                return true;
            }
            else if (3 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_c.position;
                UpdateSrcABCDSmooth(dSmooth, position);
                return true;
            }
            else if (4 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_d.position;
                UpdateSrcABCDSmooth(dSmooth, position);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }
            return false;
        }

        /// <summary>
        /// Stores the smoothing value without any range limit. It only skips the write when the
        /// value is unchanged.
        /// </summary>
        private void UpdateSrcABCDSmooth(double dSmooth, Position position)
        {
            if (position.smooth != dSmooth)
            {
                BeginChanges();
                position.smooth = dSmooth;
                FinishChanges();
            }
        }
    
        /// <summary>
        /// Caps the smoothing value by the absolute speed when a finite speed is given. For
        /// example, value 0.8 with speed -0.5 gives 0.5, and with speed 2 gives 0.8. A null, NaN or
        /// infinite speed leaves 0.8 unchanged.
        /// </summary>
        public bool SetSrcABCDSmooth(int index, double value, double? speed = null)
        {
            double dValue = value;
            if (speed.HasValue && !double.IsInfinity(speed.Value) && !double.IsNaN(speed.Value))   // speed 不为空且合法
            {
                dValue = Math.Min(Math.Abs(speed.Value), dValue);
            }
            // The bool from SetSourceABCDAnimPosSmoothnessByIndex is not used. This method returns
            // true even when the index or main mode causes the call to be rejected.
            SetSourceABCDAnimPosSmoothnessByIndex(index, dValue);
            return true;
        }

        /// <summary>
        /// Get Anim Pos Smoothness For SourceABCD By Index
        /// </summary>
        /// <param name="iIndex">source index</param>
        /// <returns>smooth value</returns>
        public double? GetAnimPosSmoothnessForSourceABCDByIndex(int iIndex)
        {
            // This getter returns 0 rather than null for an index outside 1-4 or in main mode,
            // although the return type is nullable.
            if (iIndex <= 0 || bIsMain)
            {
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex)
            {
                // The stored smoothing value is returned directly, with no scaling; it may be -1
                // if the setter's default was used.
                return ((IMESimulatedInput)DynSimInp).source_a.position.smooth;
            }
            else if (2 == iIndex)
            {
                return ((IMESimulatedInput)DynSimInp).source_b.position.smooth;
            }
            else if (3 == iIndex)
            {
                return ((IMESimulatedInput)DynSimInp).source_c.position.smooth;
            }
            else if (4 == iIndex)
            {
                return ((IMESimulatedInput)DynSimInp).source_d.position.smooth;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }
            return 0;
        }

        /// <summary>
        /// Set source ABCD AnimationSpeed by index
        /// </summary>
        /// <param name="iIndex">source index</param>
        /// <param name="dSpeed">speed value: 0 or Inf are replaced by 1000</param>
        internal bool SetSourceABCDAnimPosSpeedByIndex(int iIndex, double dSpeed = 1000)
        {
            // 滤镜中没有设置时，speek 默认是 0
            if (dSpeed == 0 || double.IsInfinity(dSpeed))
            {
                dSpeed = 1000.0;    // 均使用 1000，和 Apmem 一致
            }
            // [5.0.0.p42]: add M/E simulation mode
            if (iIndex <= 0 || bIsMain)
            {
                // The speed is normalised before the index check, so the 0-or-infinity
                // substitution happens even for a call that is then rejected.
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_a.position;
                // Only 0 and infinities are replaced; NaN passes through to the helper unchanged.
                UpdateSrcABCDSpeed(dSpeed, position);
                return true;
            }
            else if (2 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_b.position;
                UpdateSrcABCDSpeed(dSpeed, position);
                return true;
            }
            else if (3 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_c.position;
                UpdateSrcABCDSpeed(dSpeed, position);
                return true;
            }
            else if (4 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_d.position;
                UpdateSrcABCDSpeed(dSpeed, position);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }
            return false;
        }

        /// <summary>
        /// Has no range check, unlike position, scale and rotation: any value is stored when it
        /// differs. NaN never compares equal, so a NaN speed is written on every call.
        /// </summary>
        private void UpdateSrcABCDSpeed(double dSpeed, Position position)
        {
            if (position.speed != dSpeed)
            {
                BeginChanges();
                position.speed = dSpeed;
                FinishChanges();
            }
        }

        /// <summary>
        /// Get Anim Pos Speed For SourceABCD By Index
        /// </summary>
        /// <param name="iIndex">source index</param>
        /// <returns>speed value</returns>
        public double? GetAnimPosSpeedForSourceABCDByIndex(int iIndex)
        {
            // Mirrors the smoothness getter: main mode and bad indexes call the debugger and fall
            // through to 0 rather than null.
            if (iIndex <= 0 || bIsMain)
            {
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex)
            {
                // Returns the stored speed, which is 1000 whenever the setter received 0 or
                // infinity.
                return ((IMESimulatedInput)DynSimInp).source_a.position.speed;
            }
            else if (2 == iIndex)
            {
                return ((IMESimulatedInput)DynSimInp).source_b.position.speed;
            }
            else if (3 == iIndex)
            {
                return ((IMESimulatedInput)DynSimInp).source_c.position.speed;
            }
            else if (4 == iIndex)
            {
                return ((IMESimulatedInput)DynSimInp).source_d.position.speed;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }
            return 0;
        }

        /// <summary>
        /// Get dsk crop xyz by index
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="dCropTop">crop top</param>
        /// <param name="dCropLeft">crop left</param>
        /// <param name="dCropBottom">crop bottom</param>
        /// <param name="dCropRight">crop right</param>
        /// <param name="dFeathering">crop feathering</param>
        /// <returns>true: get dsk crop values correctly, false: get failed</returns>
        internal bool GetCropXYZForDSKsByIndex(int iIndex, out double dCropTop, out double dCropLeft, out double dCropBottom, out double dCropRight, out double dFeathering)
        {
            // Null until a matching overlay slot is found; the lookup is the same as in the other
            // DSK getters.
            Position position = null;
            if ( iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if ( 1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                position = DynSimInp.overlay[0].position;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                position = DynSimInp.overlay[1].position;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                position = DynSimInp.overlay[2].position;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                position = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }
            // When a slot is found, all five values are read from that one Position.
            if ( position != null)
            {
                // Crop values are returned as stored fractions, not multiplied back by 100. So a
                // crop set to 25 through SetDskCropXYZByIndex reads back as 0.25.
                dCropTop = position.crop_top;
                dCropLeft = position.crop_left;
                dCropBottom = position.crop_bottom;
                dCropRight = position.crop_right;
                // Only horizontal smoothing is returned as the feathering value; vertical
                // smoothing, which can differ for negative feathering, is not reported.
                dFeathering = position.crop_smooth_horizontal;
                return true;
            }
            
            // All five outputs are zeroed on failure to satisfy the out-parameter rules; the false
            // return is the only failure signal.
            dCropTop = 0;
            dCropLeft = 0;
            dCropBottom = 0;
            dCropRight = 0;
            dFeathering = 0;

            return false;
        }

        /// <summary>
        /// Set dsk crop xyz by index
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="dCropTop">crop top</param>
        /// <param name="dCropLeft">crop left</param>
        /// <param name="dCropBottom">crop bottom</param>
        /// <param name="dCropRight">crop right</param>
        /// <param name="dFeathering">crop feathering</param>
        /// <returns></returns>
        internal bool SetDskCropXYZByIndex(int iIndex, double dCropTop, double dCropLeft, double dCropBottom, double dCropRight, double dFeathering)
        {
            // Overlay slot lookup as in the other DSK setters; a missing slot returns false
            // without calling the debugger.
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                var position = DynSimInp.overlay[0].position;
                // Percent values are passed on unscaled here; UpdateDskCrap divides them by 100
                // itself.
                UpdateDskCrap(dCropTop, dCropLeft, dCropBottom, dCropRight, dFeathering, position);
                return true;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                var position = DynSimInp.overlay[1].position;
                UpdateDskCrap(dCropTop, dCropLeft, dCropBottom, dCropRight, dFeathering, position);
                return true;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                var position = DynSimInp.overlay[2].position;
                UpdateDskCrap(dCropTop, dCropLeft, dCropBottom, dCropRight, dFeathering, position);
                return true;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                var position = DynSimInp.overlay[3].position;
                UpdateDskCrap(dCropTop, dCropLeft, dCropBottom, dCropRight, dFeathering, position);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            return false;
        }

        /// <summary>
        /// Takes percent inputs. The change test and the stored value use value/100, while the
        /// range check uses the raw percent: [-50, 100] for crop and horizontal feathering, [0,
        /// 100] for vertical feathering. For example, crop_left 30 stores 0.3, and -60 is ignored.
        /// </summary>
        private void UpdateDskCrap(double dCropTop, double dCropLeft, double dCropBottom, double dCropRight, double dFeathering, Position position)
        {
            // Comparing against dCropTop / 100 keeps the no-change test in the same fraction scale
            // as the stored field.
            if (position.crop_top != dCropTop / 100)
            {
                // The lower bound of -50 percent (-0.5 stored) is wider than the source crop
                // path's -5 percent.
                if (dCropTop <= 100 && dCropTop >= -50)
                {
                    BeginChanges();
                    position.crop_top = dCropTop / 100;
                    FinishChanges();
                }
            }
            if (position.crop_left != dCropLeft / 100)
            {
                if (dCropLeft <= 100 && dCropLeft >= -50)
                {
                    BeginChanges();
                    position.crop_left = dCropLeft / 100;
                    FinishChanges();
                }
            }
            if (position.crop_bottom != dCropBottom / 100)
            {
                if (dCropBottom <= 100 && dCropBottom >= -50)
                {
                    BeginChanges();
                    position.crop_bottom = dCropBottom / 100;
                    FinishChanges();
                }
            }
            if (position.crop_right != dCropRight / 100)
            {
                if (dCropRight <= 100 && dCropRight >= -50)
                {
                    BeginChanges();
                    position.crop_right = dCropRight / 100;
                    FinishChanges();
                }
            }
            // Feathering feeds both smoothing fields, as it does for sources.
            if (position.crop_smooth_horizontal != dFeathering / 100)
            {
                if (dFeathering <= 100 && dFeathering >= -50)
                {
                    BeginChanges();
                    position.crop_smooth_horizontal = dFeathering / 100;
                    FinishChanges();
                }
            }
            if (position.crop_smooth_vertical != dFeathering / 100)
            {
                // A negative feathering such as -20 updates horizontal smoothing to -0.2 but
                // leaves vertical smoothing unchanged.
                if (dFeathering <= 100 && dFeathering >= 0)
                {
                    BeginChanges();
                    position.crop_smooth_vertical = dFeathering / 100;
                    FinishChanges();
                }
            }
        }

        /// <summary>
        /// Set TrackingSource For SourceABCD By Index
        /// </summary>
        /// <param name="iIndex">SourceABCD Index</param>
        /// <param name="bIsTrackEnabled">Is TrackingEnabled</param>
        /// <param name="iTrackingSource">Trakcingsource ID</param>
        internal bool SetTrackingSourceForSourceABCDByIndex(int iIndex, bool bIsTrackEnabled, int iTrackingSource)
        {
            // [5.0.0.p42]: add M/E simulation mode
            if (iIndex <= 0 || bIsMain)
            {
                // Same main-mode and index rejection as the other source setters.
                Switcher.DebuggerBreak();
            }
            else if (1 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_a.position;
                // Returns true once a source is selected, whether or not the tracking value
                // changed.
                UpdateSrcABCDTracking(bIsTrackEnabled, iTrackingSource, position);
                return true;
            }
            else if (2 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_b.position;
                UpdateSrcABCDTracking(bIsTrackEnabled, iTrackingSource, position);
                return true;
            }
            else if (3 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_c.position;
                UpdateSrcABCDTracking(bIsTrackEnabled, iTrackingSource, position);
                return true;
            }
            else if (4 == iIndex)
            {
                var position = ((IMESimulatedInput)DynSimInp).source_d.position;
                UpdateSrcABCDTracking(bIsTrackEnabled, iTrackingSource, position);
                return true;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }

            return false;
        }

        /// <summary>
        /// Stores the tracking source when tracking is enabled, and -1 when it is disabled. A DDR
        /// column index is first translated to that column's current physical source.
        /// </summary>
        private void UpdateSrcABCDTracking(bool bIsTrackEnabled, int iTrackingSource, Position position)
        {
            // The comparison uses the column index as passed, before the DDR translation below. So
            // for a DDR column whose physical source differs from that index, the test sees a
            // change on every call and rewrites the same value.
            if (position.track_from != (bIsTrackEnabled ? iTrackingSource : -1))
            {
                if (bIsTrackEnabled)
                {
                    // For a DDR column with a current physical source, the column index is
                    // replaced by that source's value. Other column types, an index with no
                    // column, or a DDR column without a physical source keep the index as given.
                    Column column = Switcher.TheColumnList.GetColumnByColumnIndex(iTrackingSource);
                    if (null != column && ColumnType.DDR == column.Type)
                    {
                        if (null != column.CurrentPhysicalSource)
                        {
                            iTrackingSource = column.CurrentPhysicalSource.Value;
                        }
                    }
                }

                BeginChanges();                
                // -1 is the stored marker for tracking switched off, whatever iTrackingSource was
                // passed.
                position.track_from = bIsTrackEnabled ? iTrackingSource : -1;
                FinishChanges();
            }
        }

        /// <summary>
        /// Get Tracking Source for dsk by index
        /// </summary>
        /// <param name="iIndex">dsk index</param>
        /// <param name="iTrackingSource">the 1-based index for the tracking source</param>
        /// <returns>true: get source correctly, false: get failed</returns>
        internal bool GetTrackingSourceForDSKsByIndex(int iIndex, out int iTrackingSource)
        {
            // Null until a matching overlay slot is found, using the same lookup as the other DSK
            // getters.
            Position position = null;
            if ( iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if ( 1 == iIndex && DynSimInp.overlay.Count > 0)
            {
                position = DynSimInp.overlay[0].position;
            }
            else if (2 == iIndex && DynSimInp.overlay.Count > 1)
            {
                position = DynSimInp.overlay[1].position;
            }
            else if (3 == iIndex && DynSimInp.overlay.Count > 2)
            {
                position = DynSimInp.overlay[2].position;
            }
            else if (4 == iIndex && DynSimInp.overlay.Count > 3)
            {
                position = DynSimInp.overlay[3].position;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();
            }
            if (position != null)
            {
                // track_from is returned exactly as stored, with no mapping back from a physical
                // source to a column index.
                iTrackingSource = position.track_from;
                return true;
            }

            // On failure the output is 0, and the false return is what distinguishes this from a
            // stored value.
            iTrackingSource = 0;
            return false;
        }
    }
}
