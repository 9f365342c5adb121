/*
 * Exposes the switcher's simulated input state as properties: effects, sources, and T-bar
 * position, speed, barrier, smoothness, reverse and update-with-transition. Each property forwards
 * to a shared getter and setter keyed by an eElements value (bkgd, dsk1 to dsk4, ftb). Index-based
 * helpers map an index, 1 for dsk1 upward, onto those properties. They accept slots 2 to 4 only
 * when iDSKCount is large enough, some match iFtbIndex for ftb, and most call
 * Switcher.DebuggerBreak on an index of zero or less. Many setters come as a plain and a Silent
 * pair that differ only by a trailing true flag. Source strings resolve to a Column through
 * Switcher.TheColumnList, and the AUTO flags come from the current T-bar speed and position rather
 * than from stored state.
 */
using System;
using System.Globalization;
using Framework.UI;
using System.Linq;

using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher.SimulatedInputNS;



namespace Components.UI.Switcher
{
    public partial class SimulatedInputData
    {
        #region DSK EFFECT/SOURCE HANDLING

        #region KEYERS SELECTION
        
        /// <summary>
        /// The four keyer source enums are stored values with an internal setter. The string
        /// DSKnSource properties below neither read nor write them; those go through
        /// GetSourceForDSK and SetSourceForDSK instead.
        /// </summary>
        public eAllSwitcherSources eDSK1Source { get; internal set; }
        public eAllSwitcherSources eDSK2Source { get; internal set; }
        public eAllSwitcherSources eDSK3Source { get; internal set; }
        public eAllSwitcherSources eDSK4Source { get; internal set; }

        #endregion

        #region AUTO HANDLING

        /// <summary>
        /// True only while the pane is in Dsk mode and the background T-bar speed is non-zero. In
        /// any other pane mode it reports false whatever the speed, and the string out value from
        /// GetTBarSpeed is ignored.
        /// </summary>
        public bool IsBKGDAUTOing
        {
            get
            {
                if (this.SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                {
                    if (GetTBarSpeed(eElements.bkgd, out string r) != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Reports a manual background T-bar move: Dsk pane mode, a loaded SwitModel, zero speed
        /// and a non-zero position. Example: speed 0 and position 0.4 give true, unless the
        /// direction recorded under the background key is HELD_IN_MIDDLE, which gives false.
        /// </summary>
        public bool IsBKGDTBARing
        {
            get
            {
                if (this.SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                {
                    // This check comes before the TBarDirections lookup below, which dereferences
                    // SwitModel.TheSwitcherPaneData to build its key.
                    if (SwitModel == null)
                        return false;

                    if (GetTBarSpeed(eElements.bkgd, out string r) == 0 && GetTBarPosition(eElements.bkgd, out string r2) != 0)
                    {
                        // A bar held in the middle with no speed does not count as moving, so this
                        // returns false even though the position is off zero.
                        if (TBarDirections[SwitModel.TheSwitcherPaneData.eDSK_BGKD].Value == TBarDirection.HELD_IN_MIDDLE)
                        {
                            return false;
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        public bool WasBKGDAUTOing { get; set; } = false;

        /// <summary>
        /// Takes a 0-based index where 0 is the background and 5 is ftb, and returns true when the
        /// chosen element's T-bar speed is non-zero. Any index outside 0 to 5 returns false.
        /// </summary>
        public bool GetIfDskAutoingByIndex(int iIndex)
        {
            bool xieb = false;

            switch (iIndex)
            {
                case 0:
                    xieb = GetTBarSpeed(eElements.bkgd, out _) != 0;
                    break;

                case 1:
                    xieb = GetTBarSpeed(eElements.dsk1, out _) != 0;
                    break;

                case 2:
                    // When the index is one past iDSKCount, the slot belongs to ftb rather than a
                    // keyer, so ftb's speed is read. Example: with iDSKCount 1, index 2 reads ftb;
                    // with iDSKCount 2, it reads dsk2.
                    xieb = GetTBarSpeed(iIndex == iDSKCount + 1 ? eElements.ftb : eElements.dsk2, out _) != 0;
                    break;

                case 3:
                    // With iDSKCount 2, index 3 is one past the count and reads ftb; with
                    // iDSKCount 3 or more it reads dsk3.
                    xieb = GetTBarSpeed(iIndex == iDSKCount + 1 ? eElements.ftb : eElements.dsk3, out _) != 0;
                    break;

                case 4:
                    // With iDSKCount 3, index 4 reads ftb; with iDSKCount 4 it reads dsk4.
                    xieb = GetTBarSpeed(iIndex == iDSKCount + 1 ? eElements.ftb : eElements.dsk4, out _) != 0;
                    break;

                case 5:
                    // Index 5 reads ftb whatever iDSKCount is.
                    xieb = GetTBarSpeed(eElements.ftb, out _) != 0;
                    break;

                default:
                    break;
            }

            return xieb;
        }

        #endregion

        #region PRE-LOAD

        /// <summary>
        /// Reads and writes both go through GetPreLoad and SetPreLoad, so the value is held
        /// wherever those keep it, not in a field of this part.
        /// </summary>
        public bool PreLoad
        {
            get { return GetPreLoad(); }
            internal set { SetPreLoad(value); }
        }

        #endregion

        #region DVE EFFECT

        /// <summary>
        /// The setter passes false as the second argument to SetBCKDEffect. BCKDEffectSilent shares
        /// the same getter and passes true, so the two differ only in that flag.
        /// </summary>
        public string BCKDEffect
        {
            get { return GetBCKDEffect(); }
            internal set { SetBCKDEffect(value, false); }
        }

        public string BCKDEffectSilent
        {
            get { return GetBCKDEffect(); }
            internal set { SetBCKDEffect(value, true); }
        }

        /// <summary>
        /// The default effect is read and written apart from BCKDEffect, through its own getter and
        /// setter pair.
        /// </summary>
        public string BCKDDefaultEffect
        {
            get { return GetBCKDDefaultEffect(); }
            internal set { SetBCKDDefaultEffect(value); }
        }

        /// <summary>
        /// Each DSKnEffect property forwards to the shared effect getter and setter with its fixed
        /// keyer eElements value; DSK2 to DSK4 follow the same pattern.
        /// </summary>
        public string DSK1Effect
        {
            get { return GetEffectForDSK(eElements.dsk1); }
            internal set { SetEffectForDSK(eElements.dsk1, value); }
        }

        public string DSK2Effect
        {
            get { return GetEffectForDSK(eElements.dsk2); }
            internal set { SetEffectForDSK(eElements.dsk2, value); }
        }

        public string DSK3Effect
        {
            get { return GetEffectForDSK(eElements.dsk3); }
            internal set { SetEffectForDSK(eElements.dsk3, value); }
        }

        public string DSK4Effect
        {
            get { return GetEffectForDSK(eElements.dsk4); }
            internal set { SetEffectForDSK(eElements.dsk4, value); }
        }

        /// <summary>
        /// Writes the effect for a 1-based keyer index. Zero or less triggers a debugger break and
        /// returns. Indexes 2 to 4 are accepted only when iDSKCount is at least that index, so with
        /// iDSKCount 2 a call for index 3 does nothing and raises no break. There is no ftb branch.
        /// </summary>
        internal void SetDSKEffectByIndex(int iIndex, string source)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();

                return;
            }

            if (iIndex == 1)
            {
                this.DSK1Effect = source;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                this.DSK2Effect = source;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                this.DSK3Effect = source;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                this.DSK4Effect = source;
            }
        }

        /// <summary>
        /// Mirrors SetDSKEffectByIndex and returns string.Empty for every rejected index. Zero or
        /// less, and anything above 4, break first. An index of 2 to 4 beyond iDSKCount returns
        /// empty without a break, for example index 4 with iDSKCount 2.
        /// </summary>
        public string GetDSKEffectByIndex(int iIndex)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();

                return string.Empty;
            }
            else if (iIndex == 1)
            {
                return this.DSK1Effect;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                return this.DSK2Effect;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                return this.DSK3Effect;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                return this.DSK4Effect;
            }
            else if (iIndex > 4)
            {
                Switcher.DebuggerBreak();

                return string.Empty;
            }

            return string.Empty;
        }
        #endregion

        #region SOURCE ASSIGNMENT
        /// <summary>
        /// The plain setter passes false and SourceASourceSilent passes true to SetSourceASource;
        /// the silent form is write-only.
        /// </summary>
        public string SourceASource
        {
            get { return GetSourceASource(); }
            internal set { this.SetSourceASource(value, false); }
        }

        internal string SourceASourceSilent
        {
            set { this.SetSourceASource(value, true); }
        }

        /// <summary>
        /// Gives string.Empty when the source is null, empty or whitespace, or when no column in
        /// Switcher.TheColumnList matches it; otherwise it gives the matching Column's Id. Checking
        /// the string first skips the column lookup for a blank source.
        /// </summary>
        public string SourceASwitcherID
        {
            get
            {
                if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(GetSourceASource()))
                    return string.Empty;

                Column column = SourceAColumn();

                return column == null ? string.Empty : column.Id;
            }
        }

        /// <summary>
        /// Finds the column whose internal switcher module id equals the current source A string.
        /// The result can be null, which SourceASwitcherID turns into an empty id.
        /// </summary>
        public Column SourceAColumn()
        {
            return Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(this.SourceASource);
        }

        /// <summary>
        /// Same pattern as source A: the plain setter passes false and the write-only silent setter
        /// passes true.
        /// </summary>
        public string SourceBSource
        {
            get { return GetSourceBSource(); }
            internal set { this.SetSourceBSource(value, false); }
        }

        internal string SourceBSourceSilent
        {
            set { this.SetSourceBSource(value, true); }
        }

        public string SourceBSwitcherID
        {
            get
            {
                if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(GetSourceBSource()))
                    return string.Empty;

                Column column = SourceBColumn();

                return column == null ? string.Empty : column.Id;
            }
        }

        public Column SourceBColumn()
        {
            return Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(this.SourceBSource);
        }

        /// <summary>
        /// Unlike A and B, sources C and D have a single setter with no silent flag.
        /// </summary>
        public string SourceCSource
        {
            get { return GetSourceCSource(); }
            internal set { this.SetSourceCSource(value); }
        }

        /// <summary>
        /// Same rules as SourceASwitcherID: a blank source or an unknown column gives string.Empty.
        /// </summary>
        public string SourceCSwitcherID
        {
            get
            {
                if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(GetSourceCSource()))
                    return string.Empty;

                Column column = SourceCColumn();

                return column == null ? string.Empty : column.Id;
            }
        }

        public Column SourceCColumn()
        {
            return Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(this.SourceCSource);
        }

        public string SourceDSource
        {
            get { return GetSourceDSource(); }
            internal set { this.SetSourceDSource(value); }
        }

        public string SourceDSwitcherID
        {
            get
            {
                if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(GetSourceDSource()))
                    return string.Empty;

                Column column = SourceDColumn();

                return column == null ? string.Empty : column.Id;
            }
        }

        public Column SourceDColumn()
        {
            return Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(this.SourceDSource);
        }

        #endregion

        #region DSK SOURCE ASSIGNMENT

        /// <summary>
        /// Keyer sources are strings read and written per eElements value. Each DSKnSourceColumn
        /// below maps that string to a Column the same way the A to D source columns do.
        /// </summary>
        public string DSK1Source
        {
            get { return GetSourceForDSK(eElements.dsk1); }
            internal set { SetSourceForDSK(eElements.dsk1, value); }
        }

        public Column DSK1SourceColumn()
        {
            return Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(this.DSK1Source);
        }

        public string DSK2Source
        {
            get { return GetSourceForDSK(eElements.dsk2); }
            internal set { SetSourceForDSK(eElements.dsk2, value); }
        }

        public Column DSK2SourceColumn()
        {
            return Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(this.DSK2Source);
        }

        public string DSK3Source
        {
            get { return GetSourceForDSK(eElements.dsk3); }
            internal set { SetSourceForDSK(eElements.dsk3, value); }
        }

        public Column DSK3SourceColumn()
        {
            return Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(this.DSK3Source);
        }

        public string DSK4Source
        {
            get { return GetSourceForDSK(eElements.dsk4); }
            internal set { SetSourceForDSK(eElements.dsk4, value); }
        }

        public Column DSK4SourceColumn()
        {
            return Switcher.TheColumnList.GetColumnByInternalSwitcherModuleId(this.DSK4Source);
        }
        /// <summary>
        /// Returns the Column for keyers 1 to 4, gating 2 to 4 on iDSKCount like the other index
        /// helpers. It returns null for anything else, including zero or negative indexes, without
        /// a debugger break.
        /// </summary>
        public Column GetDskColumnByIndex(int DskIndex)
        {

            if (DskIndex == 1)
                return this.DSK1SourceColumn();
            else if (iDSKCount > 1 && DskIndex == 2)
                return this.DSK2SourceColumn();
            else if (iDSKCount > 2 && DskIndex == 3)
                return this.DSK3SourceColumn();
            else if (iDSKCount > 3 && DskIndex == 4)
                return this.DSK4SourceColumn();

            return null;

        }

        /// <summary>
        /// A null, empty or whitespace source is dropped before the index is examined, so a blank
        /// source with index 0 returns without the debugger break. Otherwise the index rules match
        /// SetDSKEffectByIndex.
        /// </summary>
        internal void SetDSKSourceByIndex(int iIndex, string source)
        {
            if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(source))
            {
                return;
            }

            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1)
            {
                this.DSK1Source = source;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                this.DSK2Source = source;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                this.DSK3Source = source;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                this.DSK4Source = source;
            }
        }

        /// <summary>
        /// A non-positive index breaks and then falls through to string.Empty. Indexes above 4, or
        /// beyond iDSKCount, return string.Empty without a break.
        /// </summary>
        public string GetDSKSourceByIndex(int iIndex)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1)
            {
                return this.DSK1Source;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                return this.DSK2Source;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                return this.DSK3Source;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                return this.DSK4Source;
            }

            return string.Empty;
        }

        #endregion

        #region TBAR POSITIONS

        /// <summary>
        /// The getter keeps only the numeric result and discards the string form that
        /// GetTBarPosition also produces. The setter sends the number with no string.
        /// </summary>
        public double? BKGDTBarPositionDbl
        {
            get
            {
                return GetTBarPosition(eElements.bkgd, out string position);
            }
            internal set
            {
                SetTBarPosition(eElements.bkgd, value);
            }
        }

        /// <summary>
        /// Reads the string form of the background position, which can hold several comma-separated
        /// parts. The setter passes a null number along with the string.
        /// </summary>
        public string BKGDTBarPositionStr
        {
            get
            {
                GetTBarPosition(eElements.bkgd, out string position);

                return position;
            }
            internal set
            {
                SetTBarPosition(eElements.bkgd, null, value);
            }
        }

        /// <summary>
        /// The first comma-separated part of the background position string is the Z value, parsed
        /// with invariant-culture rules, so a string like "0.5,0.2,0.1" gives 0.5, 0.2 and 0.1 for
        /// Z, X and Y.
        /// </summary>
        public double BKGD_Z_TBarPositionDbl
        {
            get
            {
                return Convert.ToDouble(this.BKGDTBarPositionStr.Split(',')[0], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns 0 when the string has no second comma-separated part, so "0.5" gives an X of 0.
        /// The position string is read and split again on each call.
        /// </summary>
        public double BKGD_X_TBarPositionDbl
        {
            get
            {
                if (this.BKGDTBarPositionStr.Split(',').Count() <= 1)
                {
                    return 0;
                }

                return Convert.ToDouble(this.BKGDTBarPositionStr.Split(',')[1], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Needs a third part; "0.5,0.2" has only two, so Y is 0.
        /// </summary>
        public double BKGD_Y_TBarPositionDbl
        {
            get
            {
                if (this.BKGDTBarPositionStr.Split(',').Count() <= 2)
                {
                    return 0;
                }

                return Convert.ToDouble(this.BKGDTBarPositionStr.Split(',')[2], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The silent background setters pass true as the last argument to SetTBarPosition. The
        /// numeric form sends an empty string, and the string form sends a null number.
        /// </summary>
        internal double? BKGDTBarPositionDblSilent
        {
            set { SetTBarPosition(eElements.bkgd, value, string.Empty, true); }
        }

        internal string BKGDTBarPositionStrSilent
        {
            set { SetTBarPosition(eElements.bkgd, null, value, true); }
        }

        /// <summary>
        /// Keyer and ftb positions expose only the numeric form. Each is paired with a write-only
        /// Silent setter that passes an empty string and true.
        /// </summary>
        public double DSK1TBarPosition
        {
            get
            {
                return GetTBarPosition(eElements.dsk1, out string position);
            }
            internal set
            {
                SetTBarPosition(eElements.dsk1, value);
            }
        }

        internal double DSK1TBarPositionSilent
        {
            set { SetTBarPosition(eElements.dsk1, value, string.Empty, true); }
        }

        public double DSK2TBarPosition
        {
            get
            {
                return GetTBarPosition(eElements.dsk2, out string position);
            }
            internal set
            {
                SetTBarPosition(eElements.dsk2, value);
            }
        }

        internal double DSK2TBarPositionSilent
        {
            set { SetTBarPosition(eElements.dsk2, value, string.Empty, true); }
        }

        public double DSK3TBarPosition
        {
            get
            {
                return GetTBarPosition(eElements.dsk3, out string position);
            }
            internal set
            {
                SetTBarPosition(eElements.dsk3, value);
            }
        }

        internal double DSK3TBarPositionSilent
        {
            set { SetTBarPosition(eElements.dsk3, value, string.Empty, true); }
        }

        public double DSK4TBarPosition
        {
            get
            {
                return GetTBarPosition(eElements.dsk4, out string position);
            }
            internal set
            {
                SetTBarPosition(eElements.dsk4, value);
            }
        }

        internal double DSK4TBarPositionSilent
        {
            set { SetTBarPosition(eElements.dsk4, value, string.Empty, true); }
        }

        public double FTBTBarPosition
        {
            get
            {
                return GetTBarPosition(eElements.ftb, out string position);
            }
            internal set
            {
                SetTBarPosition(eElements.ftb, value);
            }
        }

        internal double FTBTBarPositionSilent
        {
            set { SetTBarPosition(eElements.ftb, value, string.Empty, true); }
        }

        /// <summary>
        /// Checks keyer slots 1 to 4 first, each gated by iDSKCount, then iFtbIndex, so an index
        /// reaches ftb only when no keyer branch took it. Example: with iDSKCount 2 and iFtbIndex
        /// 3, index 3 skips the dsk3 branch and returns the ftb position. Zero or less, and above
        /// 5, break; every unmatched index returns 0.0.
        /// </summary>
        public double GetDSKTBarPositionByIndex(int iIndex)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1)
            {
                return this.DSK1TBarPosition;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                return this.DSK2TBarPosition;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                return this.DSK3TBarPosition;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                return this.DSK4TBarPosition;
            }
            else if (iFtbIndex == iIndex)
            {
                return this.FTBTBarPosition;
            }
            else if (iIndex > 5)
            {
                Switcher.DebuggerBreak();
            }

            return 0.0;
        }

        /// <summary>
        /// Uses the same dispatch order as GetDSKTBarPositionByIndex, and IsSilent picks the Silent
        /// property for the chosen element. An index that matches nothing and is 5 or less is
        /// ignored without a break.
        /// </summary>
        internal void SetDSKTBarPositionByIndex(int iIndex, double value, bool IsSilent = false)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();

                return;
            }

            if (iIndex == 1)
            {
                if (IsSilent)
                {
                    this.DSK1TBarPositionSilent = value;
                }
                else
                {
                    this.DSK1TBarPosition = value;
                }
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                if (IsSilent)
                {
                    this.DSK2TBarPositionSilent = value;
                }
                else
                {
                    this.DSK2TBarPosition = value;
                }
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                if (IsSilent)
                {
                    this.DSK3TBarPositionSilent = value;
                }
                else
                {
                    this.DSK3TBarPosition = value;
                }
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                if (IsSilent)
                {
                    this.DSK4TBarPositionSilent = value;
                }
                else
                {
                    this.DSK4TBarPosition = value;
                }
            }
            else if (iFtbIndex == iIndex)
            {
                if (IsSilent)
                {
                    this.FTBTBarPositionSilent = value;
                }
                else
                {
                    this.FTBTBarPosition = value;
                }
            }
            else if (iIndex > 5)
            {
                Switcher.DebuggerBreak();
            }
        }
        #endregion

        #region DSK TBAR BARRIERS & SMOOTHNESS

        /// <summary>
        /// Barrier writes cover keyers 1 to 4 only, with the usual iDSKCount gating. Any index
        /// beyond the accepted keyer slots is ignored without a break.
        /// </summary>
        internal void SetDSKTBarBarrierByIndex(int iIndex, double value)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();

                return;
            }

            if (iIndex == 1)
            {
                this.DSK1TBarBarrier = value;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                this.DSK2TBarBarrier = value;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                this.DSK3TBarBarrier = value;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                this.DSK4TBarBarrier = value;
            }
        }

        /// <summary>
        /// Returns null for any index not mapped to an accepted keyer, so callers can tell "no
        /// keyer" apart from a barrier of 0.
        /// </summary>
        public double? GetDSKTBarBarrierByIndex(int iIndex)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1)
            {

                return this.DSK1TBarBarrier;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {

                return this.DSK2TBarBarrier;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {

                return this.DSK3TBarBarrier;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {

                return this.DSK4TBarBarrier;
            }

            return null;
        }

        /// <summary>
        /// Caps the value at the magnitude of a finite speed: value 0.8 with speed -0.5 passes 0.5
        /// on, while value 0.3 with speed 2 passes 0.3. A null, infinite or NaN speed leaves the
        /// value unchanged, and the method returns true on every path.
        /// </summary>
        public bool SetDskTBarSmooth(int index, double value, double? speed = null)
        {
            double newVal = value;

            // Without the NaN check, Math.Min would return NaN whenever the speed is NaN,
            // replacing the value.
            if (speed != null && !double.IsInfinity(speed.Value) && !double.IsNaN(speed.Value))
            {
                newVal = Math.Min(Math.Abs(speed.Value), newVal);
            }

            this.SetDSKTBarSmoothByIndex(index, newVal);
            return true;
        }

        /// <summary>
        /// Dispatches to keyers only, with the same index gating as the barrier writer and no ftb
        /// branch.
        /// </summary>
        internal void SetDSKTBarSmoothByIndex(int iIndex, double value)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();

                return;
            }

            if (iIndex == 1)
            {
                this.DSK1TBarSmooth = value;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                this.DSK2TBarSmooth = value;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                this.DSK3TBarSmooth = value;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                this.DSK4TBarSmooth = value;
            }
        }

        /// <summary>
        /// Returns null for an index with no accepted keyer, as GetDSKTBarBarrierByIndex does.
        /// </summary>
        public double? GetDSKTBarSmoothByIndex(int iIndex)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1)
            {
                return this.DSK1TBarSmooth;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                return this.DSK2TBarSmooth;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                return this.DSK3TBarSmooth;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                return this.DSK4TBarSmooth;
            }

            return null;
        }
        #endregion

        #region TBAR SPEEDS
        /// <summary>
        /// Writes the literal "0.0" straight into DynSimInp.tbar.speed rather than going through
        /// SetTBarSpeed. It does so only once Switcher.bLoadedAllSwitcherPreset is set; before that
        /// the call does nothing.
        /// </summary>
        public void BKGDTBarSpeedRst()
        {
            if (Switcher.bLoadedAllSwitcherPreset)
                this.DynSimInp.tbar.speed = "0.0";
        }

        /// <summary>
        /// Nullable numeric view of the background speed. The string form comes out of the same
        /// GetTBarSpeed call through its out parameter and is discarded here.
        /// </summary>
        public double? BKGDTBarSpeedDbl
        {
            get
            {
                return GetTBarSpeed(eElements.bkgd, out string speed);
            }
            internal set
            {
                SetTBarSpeed(eElements.bkgd, value);
            }
        }

        internal double? BKGDTBarSpeedDblSilent
        {
            set { SetTBarSpeed(eElements.bkgd, value, string.Empty, true); }
        }
        /// <summary>
        /// String form of the background speed. The setter passes a null number with the string,
        /// and the Silent variant adds a true flag.
        /// </summary>
        public string BKGDTBarSpeedStr
        {
            get
            {
                GetTBarSpeed(eElements.bkgd, out string speed);

                return speed;
            }
            internal set
            {
                SetTBarSpeed(eElements.bkgd, null, value);
            }
        }

        internal string BKGDTBarSpeedStrSilent
        {
            set { SetTBarSpeed(eElements.bkgd, null, value, true); }
        }

        /// <summary>
        /// Keyer and ftb speeds follow the position pattern: a numeric getter and setter plus a
        /// write-only Silent setter that passes an empty string and true.
        /// </summary>
        public double DSK1TBarSpeed
        {
            get
            {
                return GetTBarSpeed(eElements.dsk1, out string speed);
            }
            internal set
            {
                SetTBarSpeed(eElements.dsk1, value);
            }
        }

        internal double DSK1TBarSpeedSilent
        {
            set { SetTBarSpeed(eElements.dsk1, value, string.Empty, true); }
        }

        public double DSK2TBarSpeed
        {
            get
            {
                return GetTBarSpeed(eElements.dsk2, out string speed);
            }
            internal set
            {
                SetTBarSpeed(eElements.dsk2, value);
            }
        }

        internal double DSK2TBarSpeedSilent
        {
            set { SetTBarSpeed(eElements.dsk2, value, string.Empty, true); }
        }

        public double DSK3TBarSpeed
        {
            get
            {
                return GetTBarSpeed(eElements.dsk3, out string speed);
            }
            internal set
            {
                SetTBarSpeed(eElements.dsk3, value);
            }
        }

        internal double DSK3TBarSpeedSilent
        {
            set { SetTBarSpeed(eElements.dsk3, value, string.Empty, true); }
        }

        public double DSK4TBarSpeed
        {
            get
            {
                return GetTBarSpeed(eElements.dsk4, out string speed);
            }
            internal set
            {
                SetTBarSpeed(eElements.dsk4, value);
            }
        }

        internal double DSK4TBarSpeedSilent
        {
            set { SetTBarSpeed(eElements.dsk4, value, string.Empty, true); }
        }

        public double FTBTBarSpeed
        {
            get
            {
                return GetTBarSpeed(eElements.ftb, out string speed);
            }
            internal set
            {
                SetTBarSpeed(eElements.ftb, value);
            }
        }

        internal double FTBTBarSpeedSilent
        {
            set { SetTBarSpeed(eElements.ftb, value, string.Empty, true); }
        }

        /// <summary>
        /// Uses the same lookup order as GetDSKTBarPositionByIndex, but the break on an unmatched
        /// index fires when it exceeds iDSKCount rather than 5. Example: with iDSKCount 2 and
        /// iFtbIndex not 3, index 3 breaks and returns 0.0.
        /// </summary>
        public double GetDSKSpeedByIndex(int iIndex)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();
            }
            else if (iIndex == 1)
            {
                return this.DSK1TBarSpeed;
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                return this.DSK2TBarSpeed;
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                return this.DSK3TBarSpeed;
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                return this.DSK4TBarSpeed;
            }
            else if (iFtbIndex == iIndex)
            {
                return this.FTBTBarSpeed;
            }
            else if (iIndex > iDSKCount)
            {
                Switcher.DebuggerBreak();
            }

            return 0.0;
        }

        /// <summary>
        /// IsSilent picks the Silent setter. An index that matches no keyer and not ftb is ignored,
        /// with a debugger break when it exceeds iDSKCount.
        /// </summary>
        internal void SetDSKTBarSpeedByIndex(int iIndex, double value, bool IsSilent = false)
        {
            if (iIndex <= 0)
            {
                Switcher.DebuggerBreak();

                return;
            }

            if (iIndex == 1)
            {
                if (IsSilent)
                {
                    this.DSK1TBarSpeedSilent = value;
                }
                else
                {
                    this.DSK1TBarSpeed = value;
                }
            }
            else if (iDSKCount > 1 && iIndex == 2)
            {
                if (IsSilent)
                {
                    this.DSK2TBarSpeedSilent = value;
                }
                else
                {
                    this.DSK2TBarSpeed = value;
                }
            }
            else if (iDSKCount > 2 && iIndex == 3)
            {
                if (IsSilent)
                {
                    this.DSK3TBarSpeedSilent = value;
                }
                else
                {
                    this.DSK3TBarSpeed = value;
                }
            }
            else if (iDSKCount > 3 && iIndex == 4)
            {
                if (IsSilent)
                {
                    this.DSK4TBarSpeedSilent = value;
                }
                else
                {
                    this.DSK4TBarSpeed = value;
                }
            }
            else if (iFtbIndex == iIndex)
            {
                if (IsSilent)
                {
                    this.FTBTBarSpeedSilent = value;
                }
                else
                {
                    this.FTBTBarSpeed = value;
                }
            }
            else if (iIndex > iDSKCount)
            {

                Switcher.DebuggerBreak();
            }
        }

        /// <summary>
        /// Sets the speed to 0 through the silent path. Unlike the other index helpers it does not
        /// check iDSKCount, so indexes 1 to 4 always reach their keyer. ftb is matched only after
        /// those, and any other index does nothing.
        /// </summary>
        internal void SetDskTBarSpeedRstByIndex(int Index)
        {
            if (Index == 1)
            {
                this.SetTBarSpeed(eElements.dsk1, 0, string.Empty, true);
            }
            else if (Index == 2)
            {
                this.SetTBarSpeed(eElements.dsk2, 0, string.Empty, true);
            }
            else if (Index == 3)
            {
                this.SetTBarSpeed(eElements.dsk3, 0, string.Empty, true);
            }
            else if (Index == 4)
            {
                this.SetTBarSpeed(eElements.dsk4, 0, string.Empty, true);
            }
            else if (this.iFtbIndex == Index)
            {
                this.SetTBarSpeed(eElements.ftb, 0, string.Empty, true);
            }

            return;
        }

        /// <summary>
        /// Handles only indexes 1 to 4, setting animation speed 1000 and smoothness -1 through the
        /// index setters. Any other index is left unchanged.
        /// </summary>
        internal void ResetDskAutomationSmoothnessAndSpeedByIndex(int Index)
        {
            if (Index > 0 && Index < 5)
            {
                this.SetDSKAnimPosSpeedByIndex(Index, 1000);
                this.SetDSKAnimPosSmoothnessByIndex(Index, -1);
            }
        }

        /// <summary>
        /// Applies the same reset, with the same 1000 and -1 values and the 1 to 4 range, through
        /// the SourceABCD index setters.
        /// </summary>
        internal void ResetSourceABCDAutomationSmoothnessAndSpeedByIndex(int Index)
        {
            if (Index > 0 && Index < 5)
            {
                this.SetSourceABCDAnimPosSpeedByIndex(Index, 1000);
                this.SetSourceABCDAnimPosSmoothnessByIndex(Index, -1);
            }
        }
        #endregion

        #region TBAR REVERSE
        /// <summary>
        /// Only the background exposes a reverse flag here, forwarded to the shared reverse getter
        /// and setter.
        /// </summary>
        public bool BKGDTBarReverse
        {
            get { return GetTBarReverse(eElements.bkgd); }
            internal set { SetTBarReverse(eElements.bkgd, value); }
        }
        #endregion

        #region TBAR BARRIER
        /// <summary>
        /// The getter returns the string form of the background barrier and drops the number; the
        /// setter hands the string to SetTBarBarrier.
        /// </summary>
        public string BKGDTBarBarrierStr
        {
            get
            {
                GetTBarBarrier(eElements.bkgd, out string barrier);

                return barrier;
            }
            internal set { SetTBarBarrier(eElements.bkgd, value); }
        }

        /// <summary>
        /// Keyer barrier setters go through SetDskTBarBarrier with a fixed 1-based index rather
        /// than an eElements value, while the getters read by element.
        /// </summary>
        public double DSK1TBarBarrier
        {
            get
            {
                return GetTBarBarrier(eElements.dsk1, out string barrier);
            }
            internal set { SetDskTBarBarrier(1, value); }
        }

        public double DSK2TBarBarrier
        {
            get
            {
                return GetTBarBarrier(eElements.dsk2, out string barrier);
            }
            internal set { SetDskTBarBarrier(2, value); }
        }

        public double DSK3TBarBarrier
        {
            get
            {
                return GetTBarBarrier(eElements.dsk3, out string barrier);
            }
            internal set { SetDskTBarBarrier(3, value); }
        }

        public double DSK4TBarBarrier
        {
            get
            {
                return GetTBarBarrier(eElements.dsk4, out string barrier);
            }
            internal set { SetDskTBarBarrier(4, value); }
        }
        #endregion

        #region TBAR SMOOTHNESS
        public double DSK1TBarSmooth
        {
            get
            {
                return GetTBarSmooth(eElements.dsk1, out string barrier);
            }
            internal set { SetDskTBarSmooth(1, value); }
        }

        public double DSK2TBarSmooth
        {
            get
            {
                return GetTBarSmooth(eElements.dsk2, out string barrier);
            }
            internal set { SetDskTBarSmooth(2, value); }
        }

        public double DSK3TBarSmooth
        {
            get
            {
                return GetTBarSmooth(eElements.dsk3, out string barrier);
            }
            internal set { SetDskTBarSmooth(3, value); }
        }

        public double DSK4TBarSmooth
        {
            get
            {
                return GetTBarSmooth(eElements.dsk4, out string barrier);
            }
            internal set { SetDskTBarSmooth(4, value); }
        }
        #endregion

        #region TBAR UPDATE WITH TRANSITION
        /// <summary>
        /// Reads by element but writes by fixed keyer index through SetDskTBarUpdateWithTransition;
        /// the value is a short.
        /// </summary>
        public short DSK1TBarUpdateWithTransition
        {
            get { return GetTBarUpdateWithTransition(eElements.dsk1); }
            internal set { this.SetDskTBarUpdateWithTransition(1, value); }
        }

        public short DSK2TBarUpdateWithTransition
        {
            get { return GetTBarUpdateWithTransition(eElements.dsk2); }
            internal set { this.SetDskTBarUpdateWithTransition(2, value); }
        }

        public short DSK3TBarUpdateWithTransition
        {
            get { return GetTBarUpdateWithTransition(eElements.dsk3); }
            internal set { this.SetDskTBarUpdateWithTransition(3, value); }
        }

        public short DSK4TBarUpdateWithTransition
        {
            get { return GetTBarUpdateWithTransition(eElements.dsk4); }
            internal set { this.SetDskTBarUpdateWithTransition(4, value); }
        }
        #endregion

        #region ADDITIONAL TBAR SMOOTHS

        /// <summary>
        /// The getter returns the string form that GetTBarSmooth produces and drops the number; the
        /// setter passes the string to SetTBarSmooth.
        /// </summary>
        public string BKGDTBarSmoothStr
        {
            get
            {
                GetTBarSmooth(eElements.bkgd, out string barrier);

                return barrier;
            }
            internal set { SetTBarSmooth(eElements.bkgd, value); }
        }

        #endregion
        #endregion
    }
}
