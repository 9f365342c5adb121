/*
 * A base class for macro event triggers. It registers with a shared manager on construction and
 * unregisters in its finalizer. Execute fires the macro through the manager unless the trigger is
 * disabled or the last run was too recent. In that case, a dispatcher timer calls Execute again
 * later.
 */
using Components.UI.Macros;
using FrameWork.Debug.CLR;
using Framework.UI.Video.Macros;
using System;
using System.Windows.Threading;

namespace Framework.UI.Video.Events
{
	public abstract class BaseEventTrigger : Framework.UI.Video.Macros.IMacroEventTrigger, IMacroEventComponent
	{
		private DispatcherTimer m_DelayEvent;

		private DateTime m_LastEventTime = DateTime.MinValue;

		protected MacrosComponentManager InstanceManager;

		public Guid ID { get; set; }

		public string Name { get; set; }

		public bool IsEnabled { get; set; }

		public bool IsGloballyEnabled
		{
			get
			{
				bool result = false;
				if (InstanceManager != null)
				{
					lock (InstanceManager.SyncContext)
					{
						result = InstanceManager.GloballyEnabled;
					}
				}
				return result;
			}
			set
			{
				// Writes to the manager shared by every trigger of the same subclass.
				if (value != IsGloballyEnabled && InstanceManager != null)
				{
					lock (InstanceManager.SyncContext)
					{
						InstanceManager.GloballyEnabled = value;
					}
				}
			}
		}

		public int MinimumDelayBetweenTriggers { get; set; }

		protected BaseEventTrigger(MacrosComponentManager manager)
		{
			ID = Guid.Empty;
			IsEnabled = true;
			// The clock starts at construction, so an Execute within the delay of creation is
			// deferred.
			m_LastEventTime = DateTime.Now;
			InstanceManager = manager;
			if (InstanceManager != null)
			{
				InstanceManager.RegisterEvent(this);
			}
		}

		~BaseEventTrigger()
		{
			if (InstanceManager != null)
			{
				InstanceManager.UnregisterEvent(this);
			}
		}

		public bool Execute()
		{
			// An ID left as Guid.Empty blocks execution.
			if (!IsGloballyEnabled || !IsEnabled || ID == Guid.Empty || InstanceManager == null)
			{
				ClearTimer();
				return false;
			}
			// Clearing any pending timer keeps at most one deferred run.
			ClearTimer();
			bool result = false;
			string eventName = string.IsNullOrEmpty(Name) ? "Event" : Name;
			TimeSpan sinceLastEvent = DateTime.Now.Subtract(m_LastEventTime);
			TimeSpan minimumDelay = TimeSpan.FromMilliseconds(MinimumDelayBetweenTriggers);
			// For example, with a 500 ms delay and a last run 200 ms ago, the timer waits the full
			// 500 ms, not 300 ms. On the tick, 700 ms have passed and the trigger runs.
			if (MinimumDelayBetweenTriggers == 0 || sinceLastEvent >= minimumDelay)
			{
				DebugOut.FrameworkDebugOutput($"Running {eventName}", "MEVENT");
				result = InstanceManager.TriggerEvent(this, "macros", false);
				m_LastEventTime = DateTime.Now;
			}
			else
			{
				DebugOut.FrameworkDebugOutput($"Delaying {eventName}", "MEVENT");
				// The timer ticks on the dispatcher of the thread that called Execute.
				m_DelayEvent = new DispatcherTimer(DispatcherPriority.Normal)
				{
					Interval = minimumDelay
				};
				m_DelayEvent.Tick += ProcessDelayEvent;
				m_DelayEvent.Start();
			}
			return result;
		}

		private void ProcessDelayEvent(object sender, EventArgs e)
		{
			string eventName = string.IsNullOrEmpty(Name) ? "Event" : Name;
			DebugOut.FrameworkDebugOutput($"Triggered From {eventName} Delay", "MEVENT");
			Execute();
		}

		private void ClearTimer()
		{
			if (m_DelayEvent != null)
			{
				m_DelayEvent.Stop();
				m_DelayEvent = null;
			}
		}
	}
}
