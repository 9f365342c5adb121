using System;
using System.Collections.Generic;
using System.Linq;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// Base of the control-surface delegates. A delegate owns shortcuts named
	/// &lt;prefix&gt;_&lt;action&gt; and forwards each to &lt;option&gt;_&lt;action&gt; for every selected
	/// option; the states of the options flow back under the delegate's own names. The selection
	/// is set through the delegate shortcut (option prefixes joined by '|') or its _flags shortcut
	/// (bit n for option n).
	/// </summary>
	public abstract class Delegate
	{
		public const string SWITCHER_BEGIN_CHANGES = "switcher_begin_changes";
		public const string SWITCHER_FINISH_CHANGES = "switcher_finish_and_send_changes";

		protected static readonly Shortcuts ms_shortcuts = Shortcuts.GetShortcuts();

		protected string m_delegatePrefix;
		protected string m_delegateShortcut;
		protected string m_delegateFlaggedSelectShortcut;
		protected List<DelegateOption> m_optionList = new List<DelegateOption>();

		public event EventHandler<DelegateSelectionChangedArgs> SelectionChanged;

		protected Delegate(string delegatePrefix, string delegateShortcut)
		{
			m_delegatePrefix = delegatePrefix;
			m_delegateShortcut = delegateShortcut;
			m_delegateFlaggedSelectShortcut = delegateShortcut + "_flags";
		}

		/// <summary>
		/// The option prefixes, in the order of their bits.
		/// </summary>
		public abstract string[] Options { get; }
		/// <summary>
		/// The shortcuts this delegate forwards; each starts with the delegate prefix.
		/// </summary>
		public abstract string[] ClientShortcuts { get; }
		public virtual string[] DisabledOptions { get { return new string[0]; } }
		/// <summary>
		/// Options that are only ever selected alone.
		/// </summary>
		public virtual string[] ExcludeFromMultiSelect { get { return new string[0]; } }
		public virtual bool DisableDelegateState { get { return false; } }
		/// <summary>
		/// A disabled delegate reports no selection.
		/// </summary>
		public bool Disabled { get; protected set; }

		public IEnumerable<DelegateOption> SelectedOptions
		{
			get { return m_optionList.Where(o => o.IsSelected).ToArray(); }
		}

		public IEnumerable<string> SelectedPrefixes
		{
			get { return SelectedOptions.Select(o => o.Prefix); }
		}

		public IEnumerable<DelegateOption> AvailableOptions
		{
			get { return m_optionList.Where(o => !DisabledOptions.Contains(o.Prefix)).ToArray(); }
		}

		/// <summary>
		/// Builds the options and hooks up the shortcuts; called by each derived constructor once
		/// its own fields are set.
		/// </summary>
		protected void Init()
		{
			var exclude = ExcludeFromMultiSelect;
			m_optionList = Options.Select(o => new DelegateOption(o, !exclude.Contains(o))).ToList();

			ms_shortcuts.AttachToShortcut(m_delegateShortcut, HandleSelectDelegate);
			ms_shortcuts.AttachToShortcut(m_delegateFlaggedSelectShortcut, HandleSelectDelegateFlags);
			foreach (var shortcut in ClientShortcuts)
			{
				ms_shortcuts.AttachToShortcut(shortcut, DelegateShortcut);
				foreach (var option in m_optionList)
				{
					var optionShortcut = shortcut.ReplaceFirst(m_delegatePrefix, option.Prefix);
					if (optionShortcut != shortcut)
						ms_shortcuts.AttachToStateChange(optionShortcut, DelegateState);
				}
			}

			SelectDefaultOption();
			SendStates();
		}

		#region selection

		private void HandleSelectDelegate(object sender, ShortcutEventArgs e)
		{
			var selection = e.Value as string;
			if (selection != null)
				SelectDelegate(selection);
		}

		/// <summary>
		/// Selects the options named in selection ('|' separated); names that match no available
		/// option are ignored, and a selection naming none leaves the current one.
		/// </summary>
		protected void SelectDelegate(string selection)
		{
			var names = selection.Split('|');
			var chosen = AvailableOptions.Where(o => names.Any(n => string.Equals(n, o.Prefix, StringComparison.OrdinalIgnoreCase))).ToList();
			if (chosen.Count == 0)
				return;

			var oldSelection = SelectedOptions;
			var solo = chosen.Count > 1 ? chosen.FirstOrDefault(o => !o.CanBeMultiSelected) : null;
			if (solo != null)
			{
				SelectOptionSolo(solo);
			}
			else
			{
				foreach (var option in m_optionList)
					option.IsSelected = chosen.Contains(option);
			}
			SendStates();
			OnSelectionChanged(oldSelection, SelectedOptions);
		}

		protected virtual void HandleSelectDelegateFlags(object sender, ShortcutEventArgs e)
		{
			if (e == null || e.Value == null)
				return;
			SelectDelegateFlags(Convert.ToInt64(e.Value));
		}

		/// <summary>
		/// Selects option n for each bit n set in flags. Flags naming only unavailable or "empty"
		/// options change nothing; a set option that cannot be multi-selected wins alone.
		/// </summary>
		public virtual void SelectDelegateFlags(long flags)
		{
			if (flags == 0L || Disabled)
				return;

			var available = AvailableOptions;
			Func<int, bool> isSet = i => (flags & (1L << i)) != 0 && available.Contains(m_optionList[i]) && !m_optionList[i].Prefix.Contains("empty");
			if (!Enumerable.Range(0, Math.Min(m_optionList.Count, 63)).Any(isSet))
				return;

			var oldSelection = SelectedOptions;
			for (int i = 0; i < m_optionList.Count; ++i)
			{
				if (!available.Contains(m_optionList[i]))
					continue;
				m_optionList[i].IsSelected = i < 63 && isSet(i);
				if (m_optionList[i].IsSelected && !m_optionList[i].CanBeMultiSelected)
				{
					SelectOptionSolo(m_optionList[i]);
					break;
				}
			}
			SendStates();
			OnSelectionChanged(oldSelection, SelectedOptions);
		}

		protected void SelectOptionSolo(DelegateOption option)
		{
			foreach (var other in m_optionList)
				other.IsSelected = other == option;
		}

		/// <summary>
		/// With nothing selected, the first available option is.
		/// </summary>
		protected virtual void SelectDefaultOption()
		{
			if (SelectedOptions.Any())
				return;
			var first = AvailableOptions.FirstOrDefault();
			if (first != null)
				SelectOptionSolo(first);
		}

		protected void OnSelectionChanged(IEnumerable<DelegateOption> oldSelection, IEnumerable<DelegateOption> newSelection)
		{
			var handler = SelectionChanged;
			if (handler != null)
				handler(this, new DelegateSelectionChangedArgs(oldSelection, newSelection));
		}

		public virtual void HandlePreviewRowChanged(string newPreviewColumnName)
		{
		}

		#endregion

		#region forwarding

		/// <summary>
		/// Publishes the selection (as flags and as joined prefixes) and the current states of the
		/// first selected option under the delegate's names.
		/// </summary>
		protected virtual void SendStates()
		{
			if (Disabled)
			{
				ms_shortcuts.SetState(m_delegateFlaggedSelectShortcut, 0L);
				ms_shortcuts.SetState(m_delegateShortcut, "none");
				return;
			}

			long flags = 0;
			for (int n = 0; n < m_optionList.Count && n < 63; ++n)
				if (m_optionList[n].IsSelected)
					flags |= 1L << n;
			ms_shortcuts.SetState(m_delegateFlaggedSelectShortcut, flags, "Delegate", true);
			ms_shortcuts.SetState(m_delegateShortcut, string.Join("|", SelectedPrefixes.ToArray()), "Delegate", true);

			var first = SelectedOptions.FirstOrDefault();
			if (first == null)
				return;
			foreach (var shortcut in ClientShortcuts)
			{
				var optionShortcut = shortcut.ReplaceFirst(m_delegatePrefix, first.Prefix);
				var value = ms_shortcuts.GetState(optionShortcut);
				if (value != null)
					DelegateState(this, new FeedbackEventArgs { ShortcutName = optionShortcut, Value = value, SenderName = "Delegate.SendStates" });
			}
		}

		/// <summary>
		/// Mirrors a selected option's state under the delegate's name: the common value when all
		/// selected options agree, else -1 for int, "" for string and null otherwise.
		/// </summary>
		protected virtual void DelegateState(object sender, FeedbackEventArgs e)
		{
			if (DisableDelegateState)
				return;

			var selected = SelectedOptions.ToList();
			var option = selected.FirstOrDefault(o => e.ShortcutName.StartsWithPrefix(o.Prefix));
			if (option == null)
				return;

			var delegateName = e.ShortcutName.ReplaceFirst(option.Prefix, m_delegatePrefix);
			object value = null;
			bool equal = true;
			foreach (var other in selected)
			{
				var state = ms_shortcuts.GetState(delegateName.ReplaceFirst(m_delegatePrefix, other.Prefix));
				if (value == null)
					value = state;
				else if (!value.Equals(state))
				{
					equal = false;
					break;
				}
			}
			object mixed = value is int ? (object)(-1) : value is string ? "" : null;
			var pair = sender as ShortcutHandlerPair;
			ms_shortcuts.SetState(delegateName, equal ? value : mixed, null, pair != null && pair.IsForcedUpdate);
		}

		/// <summary>
		/// Fires a copy of a delegate shortcut for each selected option, renamed to the option's
		/// prefix and marked CreatedByDelegate; the original is marked Delegated.
		/// </summary>
		protected virtual void DelegateShortcut(object sender, ShortcutEventArgs e)
		{
			if (!e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
				return;
			foreach (var option in SelectedOptions)
			{
				var forwarded = e.Clone();
				forwarded.ShortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
				forwarded.CreatedByDelegate = true;
				e.Delegated = true;
				ms_shortcuts.TriggerShortcut(forwarded.ShortcutName, forwarded, ShortcutProcessing.Default, e.IsLogged);
			}
		}

		#endregion
	}
}
