using System;
using System.Collections.Generic;

namespace Components.UI.Services.Interfaces.Services
{
	/// <summary>
	/// Where the program's modules publish the services they implement and find the others'.
	/// </summary>
	public static class ServiceResolver
	{
		private static readonly Dictionary<Type, object> ms_services = new Dictionary<Type, object>();
		private static readonly Dictionary<Type, List<Delegate>> ms_notifiers = new Dictionary<Type, List<Delegate>>();

		/// <summary>
		/// Publishes service as the T, replacing any earlier one, and hands it to T's notifiers.
		/// </summary>
		public static void Register<T>(T service)
		{
			Delegate[] notifiers;
			lock (ms_services)
			{
				ms_services[typeof(T)] = service;
				List<Delegate> list;
				notifiers = ms_notifiers.TryGetValue(typeof(T), out list) ? list.ToArray() : new Delegate[0];
			}
			foreach (Action<T> notifier in notifiers)
			{
				notifier(service);
			}
		}

		/// <summary>
		/// The T published last, or null (default) while none is.
		/// </summary>
		public static T ResolveService<T>()
		{
			lock (ms_services)
			{
				object service;
				return ms_services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
			}
		}

		/// <summary>
		/// Calls notifier with the T now if one is published, and again with each T published later.
		/// </summary>
		public static void AddServiceNotifier<T>(Action<T> notifier)
		{
			object service;
			bool present;
			lock (ms_services)
			{
				List<Delegate> list;
				if (!ms_notifiers.TryGetValue(typeof(T), out list))
				{
					ms_notifiers[typeof(T)] = list = new List<Delegate>();
				}
				list.Add(notifier);
				present = ms_services.TryGetValue(typeof(T), out service);
			}
			if (present)
			{
				notifier((T)service);
			}
		}
	}
}
