/*
 * Declares the enums nested in SwitcherViewModel and the small types it works with: undo/redo save
 * state, event arguments, shortcut info, a take-completion tracker and a switcher row. TRACE is
 * defined so that the Trace.WriteLineIf calls in TakeComplete stay compiled in. TakeComplete first
 * records the outgoing A and B rows through SetOut, then takes the incoming rows through SetAIn
 * and SetBIn. Once both incoming rows equal the outgoing ones, it raises TakeCompleteChanged,
 * clears the view model's ShouldBeTaking and ShouldBeAutoing, and resets itself. SwitcherRow
 * raises an attach or detach event each time its colour source is assigned.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Linq;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;

namespace Components.UI.Switcher
{
	public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// The values are distinct powers of two, so they can be combined bitwise; for example,
		/// _background | _dsk2 gives 5, and testing (value &amp; _dsk2) != 0 finds that member
		/// again.
		/// </summary>
		[Flags]
		public enum BkgdDskDelegateFlag
		{
			_background = 1,
			_dsk1 = 2,
			_dsk2 = 4,
			_dsk3 = 8,
			_dsk4 = 16,
		}

		internal enum GetDSKStateFrom
		{
			Switcher = 0,
			UpateWebPage = 1,
		}

		public enum IsNewPreset
		{
			Yes = 0,
			No = 1,
		}

		public enum LoadSwitcherXml
		{
			FromTCStart = 0,
			FromMemoryPreset = 1,
			FromPreGalvavik = 2,
			FromUndoRedo = 3,
			FromTabChange = 4,
			None = 5,
		}

		internal enum SaveOriginatingFrom
		{
			MainSourceA = 0,
			MainPresetLoad = 1,
			Other = 2,
			None = 3,
			SwitcherLoad = 4,
		}

		private enum UndoRedoLastAction
		{
			None = 0,
			Undo = 1,
			Redo = 2,
		}
	}

	/// <summary>
	/// Groups the presets waiting to be saved with where the save came from and what kind of save
	/// it is; both kinds default to None until they are set.
	/// </summary>
	internal class UndoRedoSaveState
	{
		public Dictionary<XElement, XElement> PresetToSave;
		public Dictionary<int, XElement> PresetsToSave;
		public SwitcherViewModel.SaveOriginatingFrom SICT = SwitcherViewModel.SaveOriginatingFrom.None;
		public UndoRedoSaveState.UndoRedoSaveType URST = UndoRedoSaveState.UndoRedoSaveType.None;

		public enum UndoRedoSaveType
		{
			SaveA1 = 0,
			SaveA2 = 1,
			SaveUndo = 2,
			None = 3,
		}
	}

	public class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged with this instance as the sender and the given name, so callers
		/// must pass the exact property name string.
		/// </summary>
		protected void NotifyPropertyChanged(string propertyName)
		{
			// With no subscribers the event is null, and invoking it would throw.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	public class FrmBfrChangedEventArgs : EventArgs
	{
		public Column col;
		public int RowIndex;
		public int FrmBfrIndex;
		public bool isMain;

		/// <summary>
		/// frmBfrIndex defaults to -1 when the caller leaves it out.
		/// </summary>
		public FrmBfrChangedEventArgs(Column Col, int Index, bool IsMain, int frmBfrIndex = -1)
		{
			col = Col;
			RowIndex = Index;
			isMain = IsMain;
			FrmBfrIndex = frmBfrIndex;
		}
	}

	public class UndoRedoChangedEventArgs : EventArgs
	{
		public readonly UndoRedoChangedEventArgs.UndoRedoAction URA;

		public UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction ura)
		{
			URA = ura;
		}

		/// <summary>
		/// Each name in the second group shares its value with a limit in the first, for example
		/// EnableUndoRedo == NoLimit == 2, so a switch cannot list both names of a pair as separate
		/// cases.
		/// </summary>
		public enum UndoRedoAction
		{
			RedoLimit = 0,
			UndoLimit = 1,
			NoLimit = 2,
			UndoLimit1stTime = 3,
			// The main window's names: which of its Undo/Redo buttons each limit enables.
			EnableUndoDisableRedo = RedoLimit,
			DisableUndoEnableRedo = UndoLimit,
			EnableUndoRedo = NoLimit,
			DisableUndoRedo = UndoLimit1stTime,
		}
	}

	public class UndoRedoSaveChangedArgs : EventArgs
	{
		public readonly UndoRedoSaveChangedArgs.UndoRedoSaveAction URSA;

		public UndoRedoSaveChangedArgs(UndoRedoSaveChangedArgs.UndoRedoSaveAction ursa)
		{
			URSA = ursa;
		}

		public enum UndoRedoSaveAction
		{
			UndoStarted = 0,
			UndoFinished = 1,
			RedoStarted = 2,
			RedoFinished = 3,
			SaveStarted = 4,
			SaveFinished = 5,
		}
	}

	public class FXViewEventArgs : EventArgs
	{
		public readonly FXViewEventArgs.FXViewAction FXTransPreviewAction;
		public readonly bool IsMain;
		public readonly int SimInpNumber;

		public FXViewEventArgs(FXViewEventArgs.FXViewAction fxtransAction, bool isMain, int siminpnum)
		{
			FXTransPreviewAction = fxtransAction;
			IsMain = isMain;
			SimInpNumber = siminpnum;
		}

		public enum FXViewAction
		{
			None = 0,
			Start = 1,
			Stop = 2,
			Take = 3,
			AutoStarted = 4,
			AutoComplete = 5,
			Finished = 6,
		}
	}

	public class SwitcherBtnShrtCutInfo
	{
		public readonly ShortcutEventArgs shrtCut;
		public readonly Func<ShortcutEventArgs, bool, bool?> SwitcherButtonShortCutHandlerFunc;
		public readonly List<Action> Actions;
		public readonly bool bIgnoreSaving;

		public SwitcherBtnShrtCutInfo(ShortcutEventArgs e, Func<ShortcutEventArgs, bool, bool?> switcherButtonShortCutHandlerFunc, bool IgnSaving)
		{
			shrtCut = e;
			SwitcherButtonShortCutHandlerFunc = switcherButtonShortCutHandlerFunc;
			bIgnoreSaving = IgnSaving;
		}
	}

	public class TakeComplete
	{
		private SwitcherViewModel _switModel;
		public event EventHandler TakeCompleteChanged;
		/// <summary>
		/// -111 marks a row as not yet recorded; every check below compares against it, and Clear
		/// restores it.
		/// </summary>
		private int RowAOut = -111;
		private int RowBOut = -111;
		private int RowAIn = -111;
		private int RowBIn = -111;

		public TakeComplete(SwitcherViewModel svm)
		{
			_switModel = svm;
		}

		public void SetOut(int rowAOut, int rowBOut)
		{
			RowAOut = rowAOut;
			RowBOut = rowBOut;
		}

		/// <summary>
		/// Ignored until SetOut has run. Example: after SetOut(3, 5), calling SetAIn(3) stores 3,
		/// but HasTaken stays false because RowBIn is still -111. A later SetBIn(5) makes both
		/// pairs match and fires the event.
		/// </summary>
		public void SetAIn(int rowAIn)
		{
			if (RowAOut == -111)
			{
				return;
			}
			RowAIn = rowAIn;
			if (HasTaken())
			{
				OnTakeCompleteChanged();
			}
		}

		public void SetBIn(int rowBIn)
		{
			if (RowBOut == -111)
			{
				return;
			}
			RowBIn = rowBIn;
			if (HasTaken())
			{
				OnTakeCompleteChanged();
			}
		}

		/// <summary>
		/// True only when both outgoing rows are recorded and each incoming row equals its outgoing
		/// row.
		/// </summary>
		private bool HasTaken()
		{
			return RowAOut != -111 && RowBOut != -111 && RowAOut == RowAIn && RowBOut == RowBIn;
		}

		private bool IsTaken()
		{
			return RowAOut != -111 && RowBOut != -111 && RowAIn == -111 && RowBIn == -111;
		}

		public bool IsRowAInChanged()
		{
			return RowAIn != -111;
		}

		public bool IsRowBInChanged()
		{
			return RowBIn != -111;
		}

		public void Clear()
		{
			RowAOut = -111;
			RowBOut = -111;
			RowAIn = -111;
			RowBIn = -111;
		}

		/// <summary>
		/// The event's sender is the view model, not this tracker. Clear runs last, so any further
		/// SetAIn or SetBIn is ignored until the next SetOut.
		/// </summary>
		public void OnTakeCompleteChanged()
		{
			if (TakeCompleteChanged != null)
			{
				TakeCompleteChanged(_switModel, EventArgs.Empty);
			}
			// The HasValue check means the trace line is written only when a value was actually
			// cleared, and only when Switcher.bPrintAutoPlay is true; the message is prefixed with
			// the time.
			if (_switModel.ShouldBeTaking.HasValue)
			{
				_switModel.ShouldBeTaking = null;
				Trace.WriteLineIf(Switcher.bPrintAutoPlay, (object)_switModel.ShouldBeTaking, DateTime.Now.ToString("HH:mm:ss") + " ---> OnTakeCompleteChanged ShouldBeTaking NULL");
			}
			if (_switModel.ShouldBeAutoing.HasValue)
			{
				_switModel.ShouldBeAutoing = null;
				Trace.WriteLineIf(Switcher.bPrintAutoPlay, (object)_switModel.ShouldBeAutoing, DateTime.Now.ToString("HH:mm:ss") + " ---> OnTakeCompleteChanged ShouldBeAutoing NULL");
			}
			Clear();
		}
	}

	public class SwitcherRow : IViewModelSwitcherRow
	{
		private IColorInputSource m_ColorInputSource;

		public string RowNamedInput { get; set; }

		public string RowInput { get; set; }

		public int RowIndex { get; set; }

		public string SelectedNameInput { get; set; }

		public int? SelectedInput { get; set; }

		public int CurrentFrmBfrIndex { get; set; }

		public string CurrentFrmBfrName { get; set; }

		public string ShrtCtFrmBfrInd { get; set; }

		/// <summary>
		/// The setter raises ColorGroupDetached when given null and ColorGroupAttached for any
		/// other value, even if the same source is assigned again.
		/// </summary>
		public IColorInputSource ColorInputSource
		{
			get
			{
				return m_ColorInputSource;
			}
			set
			{
				m_ColorInputSource = value;
				if (m_ColorInputSource == null)
				{
					OnColorGroupDetached();
					return;
				}
				OnColorGroupAttached();
			}
		}

		public void Detach()
		{
			this.ColorInputSource = null;
			OnColorGroupDetached();
		}

		public event EventHandler ColorGroupAttached;

		public event EventHandler ColorGroupDetached;

		protected virtual void OnColorGroupAttached()
		{
			if (ColorGroupAttached == null)
			{
				return;
			}
			ColorGroupAttached(this, new EventArgs());
		}

		protected virtual void OnColorGroupDetached()
		{
			if (ColorGroupDetached == null)
			{
				return;
			}
			ColorGroupDetached(this, new EventArgs());
		}

		public bool IsInFXViewMode { get; set; }
	}
}
