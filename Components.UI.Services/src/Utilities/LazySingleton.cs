using System;

namespace Components.UI.Controls.Utilities
{
	/// <summary>
	/// One instance of T, made on first use.
	/// </summary>
	public class LazySingleton<T> where T : new()
	{
		private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

		public static T Instance
		{
			get { return _instance.Value; }
		}
	}
}
