using System;
using System.Collections.Generic;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// The value type a shortcut was declared with; null type when undeclared.
	/// </summary>
	public class ShortcutValueType
	{
		public ShortcutValueType(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }
	}

	public class ShortcutProperties
	{
		public ShortcutProperties()
		{
			ShortcutType = new ShortcutValueType(null);
			SupportsLogging = true;
			DefaultProcessing = ShortcutProcessing.None;
		}

		public ShortcutValueType ShortcutType { get; internal set; }
		public bool SupportsLogging { get; internal set; }
		public ShortcutProcessing DefaultProcessing { get; internal set; }
	}

	/// <summary>
	/// One shortcut name with its handlers, its state and the listeners of that state.
	/// </summary>
	public class ShortcutHandlerPair
	{
		internal readonly List<EventHandler<ShortcutEventArgs>> Handlers = new List<EventHandler<ShortcutEventArgs>>();
		internal readonly List<EventHandler<FeedbackEventArgs>> StateHandlers = new List<EventHandler<FeedbackEventArgs>>();
		internal object State;
		/// <summary>
		/// True once the shortcut was declared or a handler attached, as opposed to a bare state.
		/// </summary>
		internal bool IsRegistered;

		public ShortcutHandlerPair(string shortcut)
		{
			Shortcut = shortcut;
			Properties = new ShortcutProperties();
		}

		public string Shortcut { get; private set; }
		public ShortcutProperties Properties { get; private set; }
		public object Minimum { get; internal set; }
		public object Maximum { get; internal set; }
		/// <summary>
		/// When set, every SetState notifies the listeners even if the value did not change.
		/// </summary>
		public bool IsForcedUpdate { get; set; }

		public object GetState()
		{
			lock (this)
			{
				return State;
			}
		}

		public void UpdateShortcutPropertieLogging(bool supportsLogging)
		{
			Properties.SupportsLogging = supportsLogging;
		}
	}
}
