/*
 * Holds the state of one switcher pane: its sources, DSK layers, rows, presets, compositions,
 * T-bar drag flags and directional settings. It is almost entirely settable properties and fields
 * with no checks, so each value is only what a caller last assigned. The one piece of behaviour is
 * ResetToDefaultCommand, which wraps the ResetToDefault delegate. Several flags are volatile so
 * that reads on another thread see the latest write.
 */
using Framework.UI.Commands;
using Framework.UI;
using Components.UI.LiveSetControls;
using NeoSmart.AsyncLock;
using AsyncAutoResetEvent = Nito.AsyncEx.AsyncAutoResetEvent;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Components.UI.Switcher
{
	using Components.UI.VideoControls.Interfaces;


	using System;

	using Components.UI.Controls;

	using Components.UI.Switcher.Interfaces.Constants;
	using Components.UI.Switcher.Models;

	using System.Xml.Linq;

	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Input;

	using static Components.UI.Switcher.CompositionEventArgs;

	using System.Windows.Threading;
	using Components.UI.Switcher.Interfaces.Views;

	/// <summary>
	/// Plain state holder; setters store values as given, without validation or change
	/// notification.
	/// </summary>
	public class SwitcherPaneData
	{
		public SimulatedInputData IncSimInpData { get; set; }

		public SimulatedInputData OutSimInpData { get; set; }

		internal SimulatedInputData MEFollow { get; set; }

		internal SwitcherConfigurationMode AllowedConfigurationModes { get; set; }

		internal eSwitcherPaneType SwitcherPaneType { get; set; }

		public eLayerPrefix SwitcherName { get; set; }

		public SwitcherConfigurationMode SwitcherPaneMode { get; set; }

		internal bool ConnectedToSwitcherView { get; set; }



		public int SourcesCount { get; set; }

		internal int ActualSourcesCount { get; set; }

		/// <summary>
		/// Keyed by an int, and each key holds a list of SwitBtnPage entries.
		/// </summary>
		internal System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Switcher.SwitBtnPage>> SwitBtnRowsActivePage { get; set; }

		internal int iBkgdIndex { get; set; }
		internal int iFTBIndex { get; set; }

		public int iSimulatedInputNumber { get; set; }

		internal string FTBShortcut { get; set; }

		/// <summary>
		/// Shortcut-name suffixes for the background, the four DSK layers and FTB; they are plain
		/// fields, so an instance can change them.
		/// </summary>
		public string BKGD_DSK_ShortCutName = "_DSK";
		internal string DSK1_DSK_ShortCutName = "1_DSK";
		internal string DSK2_DSK_ShortCutName = "2_DSK";
		internal string DSK3_DSK_ShortCutName = "3_DSK";
		internal string DSK4_DSK_ShortCutName = "4_DSK";
		internal string FTB_DSK_ShortCutName = "_FTB";

		/// <summary>
		/// Suffix constants, fixed for all panes, unlike the shortcut-name fields above.
		/// </summary>
		internal const string FTBSuffix = "_ftb";
		internal const string FTBAutoSuffix = "_ftb_auto";

		internal const string FTBAutoDirectionalSuffix = "_ftb_auto_directional";
		internal const string FTBTakeSuffix = "_ftb_take";

		internal const string FTBTakeDirectionalSuffix = "_ftb_take_directional";

		internal const string ReverseAutoSuffix = "_reversed_auto";

		internal const string LIVESET_ZOOM_DURATION_Suffix = "_set_zoom_duration";

		internal string FTBAuto { get; set; }

		internal string FTBAutoDirectional { get; set; }

		internal string FTBTake { get; set; }

		internal string FTBTakeDirectional { get; set; }

		internal string FTBAutoReverse { get; set; }

		internal string LIVESET_ZOOM_DURATION { get; set; }

		internal eAllSwitcherSources eSourceA { get; set; }

		internal eAllSwitcherSources eSourceB { get; set; }

		internal eAllSwitcherSources eSourceC { get; set; }

		internal eAllSwitcherSources eSourceD { get; set; }

		internal eAllSwitcherSources eDSK1Source { get; set; }

		internal eAllSwitcherSources eDSK2Source { get; set; }

		internal eAllSwitcherSources eDSK3Source { get; set; }

		internal eAllSwitcherSources eDSK4Source { get; set; }



		internal eDSK eDSK_BGKD { get; set; }

		internal eDSK eDSK_DSK1 { get; set; }

		internal eDSK eDSK_DSK2 { get; set; }

		internal eDSK eDSK_DSK3 { get; set; }

		internal eDSK eDSK_DSK4 { get; set; }

		internal eDSK eDSK_FTB { get; set; }

		internal System.Collections.Generic.List<LiveSetModel> LiveSet { get; set; }

		public System.Collections.Generic.List<DskModel> DSKs { get; set; }

		public EffectMixTogglerModel FXMIXModel { get; set; }


		internal System.Collections.Generic.List<RowOptionsModel> RowModels { get; set; }

		internal int RockerPresetIndex { get; set; }

		internal string RockerEffectName { get; set; }

		public bool IsExpressMode { get; set; }

		internal bool IsHCL100 { get; set; }

		internal bool IsNX1440 { get; set; }

		internal SwitcherRow SwitcherRowA { get; set; }

		internal SwitcherRow SwitcherRowB { get; set; }

		internal SwitcherRow SwitcherRowC { get; set; }

		internal SwitcherRow SwitcherRowD { get; set; }


		internal string PresetFileName { get; set; }
		internal bool IsLoadingPreset { get; set; }

		internal bool IsModeChanging { get; set; }

		internal bool IsImportingPreset { get; set; }

		internal bool IsExportingPreset { get; set; }

		internal bool IsUndoPreset { get; set; }

		/// <summary>
		/// Starts at -1 until MaxNumRows is assigned; the setter stores any value, negative
		/// included.
		/// </summary>
		int m_NumRows = -1;

		internal int MaxNumRows
		{
			get
			{
				return m_NumRows;
			}

			set
			{
				m_NumRows = value;
			}
		}

		/// <summary>
		/// Nullable, so it carries three states: null, true and false.
		/// </summary>
		internal bool? bBKGDTBarPosChanged { get; set; }

		internal System.Collections.Generic.List<string> SelectedDelegates { get; set; }

		/// <summary>
		/// Starts at -1 until StartedSaveOnVirtualIndex is assigned; the setter stores any value
		/// without checking.
		/// </summary>
		int m_StartedSaveOnVirtualIndex = -1;

		internal int StartedSaveOnVirtualIndex
		{
			get
			{
				return m_StartedSaveOnVirtualIndex;
			}

			set
			{
				m_StartedSaveOnVirtualIndex = value;
			}
		}

		internal bool PreviewAutoMode { get; set; }

		internal string PresetNametag { get; set; }

		internal string PresetDockPresetNames { get; set; }

		/// <summary>
		/// Callback that takes a flag and returns an XElement; it is null until assigned, so
		/// callers must check before invoking it.
		/// </summary>
		internal Func<bool, XElement> SaveUIExtraInfo { get; set; }

		internal string SessionPath { get; set; }

		/// <summary>
		/// Volatile so that reads on other threads see the latest write without a lock; this does
		/// not make a check followed by a write atomic.
		/// </summary>
		internal volatile bool bDragModeEnabled;

		/// <summary>The mix a T-bar drag previews; Unknown until one is picked.</summary>
		internal eMixTypes DragMode { get; set; }

		/// <summary>
		/// Volatile for the same cross-thread visibility as bDragModeEnabled.
		/// </summary>
		internal volatile bool TBarManuallyGrabbed;

		/// <summary>
		/// Volatile, like the drag flags above.
		/// </summary>
		internal volatile bool bLoadingLiveSetFromPreset;

		public ObservableCollection<CompDataItem> CompDataItems { get; set; }

		internal CompositionAction CompActStatus { get; set; }

		internal Compositions Composition { get; set; }

		public XElement SaveCurrentPresetStateWithNames { get; set; }

		public XElement SaveCurrentPresetState { get; set; }

		public bool IsPresetPasting { get; set; }

		public bool IsPreGalvavikPasting { get; set; }

		/// <summary>
		/// Pairs two Column values, one for source A and one for source B.
		/// </summary>
		public Pair<Column, Column> SourceASourceB { get; set; }

		public bool CompWithKeys { get; set; }

		public Position_Value<double> CompSpeed { get; set; }

		public bool CompSpeedApplyToDSKs { get; set; }

		public enum ViewType
		{
			Switcher,
			Simple,
			HLC100
		}

		public ViewType CurrentViewType { get; set; }

		/// <summary>
		/// Builds a new command on every read and passes in whatever ResetToDefault holds at that
		/// moment, so the delegate must be assigned before the command is read or bound.
		/// </summary>
		public ICommand ResetToDefaultCommand => new DelegateCommandWithParameter(ResetToDefault);

		public Action<object> ResetToDefault;

		/// <summary>
		/// Keyed by string; each entry holds a directional type and a rotary-used flag, plus its
		/// own AsyncLock and AsyncAutoResetEvent for async coordination. The dictionary starts null
		/// and must be created before any entry is added or looked up.
		/// </summary>
		public ConcurrentDictionary<string, (Directionaltype Type, bool LiveSetButtonRotaaryUsed, AsyncLock asyncLock, AsyncAutoResetEvent asyncAutoResetEvent)> DskDirectional { get; set; } = null;

		/// <summary>
		/// Starts at -1 until a value is assigned.
		/// </summary>
		internal int PrevizSentFrom = -1;

		public SwitcherViewType DaSwitcherViewType { get; set; }

		public SwitcherViewType TcsActivatedSwitcherViewType { get; set; }

		/// <summary>
		/// Direction modes: Auto, Take, and None when neither applies.
		/// </summary>
		public enum Directionaltype
		{
			Auto,
			Take,
			None
		}
	}
}
