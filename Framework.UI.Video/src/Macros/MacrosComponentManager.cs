using System.Collections.Generic;
using Components.UI.Macros;

namespace Framework.UI.Video.Macros
{
	/// <summary>
	/// Keeps the macro events of one kind (audio mixer, DDR, ...) and plays the macro an event
	/// names when it fires. It registers itself with the macro configuration, which lists the
	/// managers that use a macro.
	/// </summary>
	public class MacrosComponentManager : IMacroManagerComponent
	{
		private List<IMacroEventComponent> m_MacroEvents = new List<IMacroEventComponent>();

		public MacrosComponentManager(string name)
		{
			Name = name;
			GloballyEnabled = true;
			ConfigurationManager.RegisterComponentManager(this);
		}

		/// <summary>
		/// Lock taken by callers that read or write GloballyEnabled from several threads.
		/// </summary>
		public object SyncContext { get; } = new object();

		public string Name { get; private set; }

		public bool GloballyEnabled { get; set; }

		public IList<IMacroEventComponent> MacroEvents
		{
			get
			{
				lock (SyncContext)
				{
					return m_MacroEvents.ToArray();
				}
			}
		}

		public void RemoveAllEvents()
		{
			lock (SyncContext)
			{
				m_MacroEvents.Clear();
			}
		}

		public void RegisterEvent(IMacroEventComponent eventComponent)
		{
			lock (SyncContext)
			{
				if (!m_MacroEvents.Contains(eventComponent))
				{
					m_MacroEvents.Add(eventComponent);
				}
			}
		}

		public bool UnregisterEvent(IMacroEventComponent eventComponent)
		{
			lock (SyncContext)
			{
				return m_MacroEvents.Remove(eventComponent);
			}
		}

		/// <summary>
		/// Plays the macro whose ID the event holds. Nothing runs while the manager is switched
		/// off or the event is disabled.
		/// </summary>
		public bool TriggerEvent(IMacroEventComponent eventComponent, string sender, bool isLogged = true)
		{
			if (eventComponent == null || !GloballyEnabled || !eventComponent.IsEnabled)
			{
				return false;
			}
			ConfigurationManager.PlayByID(eventComponent.ID, null, isLogged);
			return true;
		}
	}
}
