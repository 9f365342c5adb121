using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Delegate = Components.UI.Shortcuts.Delegate;

namespace Modules.UI
{
	/// <summary>
	/// Delegate for one switcher's transition controls. Its options are the layers the transition
	/// moves ("main_background", "main_dsk1", ...): "main_take" becomes "main_background_take" etc.
	/// for each selected layer, and the selection is the bank's "main_delegate" state.
	/// </summary>
	public class TransitionDelegate : Delegate
	{
		private static readonly string[] Suffixes = new string[] { "_take", "_auto", "_reversed_auto", "_value", "_auto_with_speed", "_select_fade", "_select_saved_nonfade_transition", "_switch_transition", "_adjust_speed", "_toggle_reverse" };

		private readonly string[] m_fullNames;
		private readonly bool m_isStripCopy;
		private bool m_leverDetached = false;
		private double m_leverPosition = 0.0;

		/// <summary>
		/// isStripCopy marks the copies made for each Gemini strip; they share the bank's names
		/// with the global delegate, so only the global one forwards the bank's shortcuts and
		/// mirrors the states.
		/// </summary>
		public TransitionDelegate(string prefix, string[] fullNames, bool isStripCopy)
			: base(prefix, prefix + "_delegate")
		{
			Prefix = prefix;
			m_fullNames = fullNames;
			m_isStripCopy = isStripCopy;

			Init();
		}

		public string Prefix { get; private set; }

		public ISwitcherViewModel SwitcherViewModel { get; set; }

		public override string[] Options => m_fullNames;

		public override string[] ClientShortcuts => m_isStripCopy ? new string[0] : Suffixes.Select(suffix => Prefix + suffix).ToArray();

		public override bool DisableDelegateState => m_isStripCopy;

		/// <summary>
		/// The T-bar lever moved while it drove other banks. This bank then ignores the lever until
		/// it crosses the bank's own position, so the bank does not jump.
		/// </summary>
		public void ProcessTbarChangedWithoutMe(double value)
		{
			m_leverPosition = value;
			m_leverDetached = true;
		}

		protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
		{
			if (m_leverDetached && e.Value is double && string.Equals(e.ShortcutName, Prefix + "_value", StringComparison.OrdinalIgnoreCase))
			{
				var value = (double)e.Value;
				var own = ms_shortcuts.GetState(Prefix + "_value") as double?;
				if (own != null && Math.Sign(value - own.Value) == Math.Sign(m_leverPosition - own.Value) && value != own.Value)
				{
					m_leverPosition = value;
					return;
				}
				m_leverDetached = false;
			}
			base.DelegateShortcut(sender, e);
		}
	}

	/// <summary>
	/// The main surface's transition section. It picks the switcher banks ("main", "v1", ...) its
	/// controls drive; a T-bar move also tells the banks not driven, so they pick the lever up
	/// without a jump.
	/// </summary>
	public class MainTransitionDelegate : Delegate
	{
		private const string Prefix = "transition";
		private static readonly string[] Suffixes = new string[] { "_take", "_auto", "_reversed_auto", "_value" };
		private static readonly string[] Banks = new string[] { "main", "v1", "v2", "v3", "v4", "v5", "v6", "v7", "v8" };

		public MainTransitionDelegate()
			: base(Prefix, Prefix + "_delegate")
		{
			Init();
		}

		public TransitionDelegate TransitionDelegateOnMain { get; set; }

		public List<TransitionDelegate> TransitionDelegatesOnMes { get; set; }

		public override string[] Options => Banks;

		public override string[] ClientShortcuts => Suffixes.Select(suffix => Prefix + suffix).ToArray();

		protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
		{
			if (e.Value is double && string.Equals(e.ShortcutName, Prefix + "_value", StringComparison.OrdinalIgnoreCase))
			{
				var driven = SelectedPrefixes.ToList();
				var others = (TransitionDelegatesOnMes ?? new List<TransitionDelegate>()).Concat(new[] { TransitionDelegateOnMain });
				foreach (var del in others.Where(d => d != null && !driven.Contains(d.Prefix)))
					del.ProcessTbarChangedWithoutMe((double)e.Value);
			}
			base.DelegateShortcut(sender, e);
		}
	}
}
