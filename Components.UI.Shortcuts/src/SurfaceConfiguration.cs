using System.Collections.Generic;

namespace Components.UI.Shortcuts
{
	/// <summary>
	/// The control surfaces the running product supports, as read from its configuration.
	/// </summary>
	public static class SurfaceConfiguration
	{
		private static List<string> ms_supportedSurfaces;

		public static bool AreAllSurfacesSupported { get; set; }

		public static void SetSupportedSurfaces(List<string> surfaces)
		{
			ms_supportedSurfaces = surfaces;
		}

		/// <summary>
		/// Null until SetSupportedSurfaces has run.
		/// </summary>
		public static List<string> GetSupportedSurfaces()
		{
			return ms_supportedSurfaces;
		}
	}

	/// <summary>
	/// Names shown to the user for surfaces whose internal name differs.
	/// </summary>
	public static class SurfaceLookupTable
	{
		private static readonly Dictionary<string, string> ms_humanReadable = new Dictionary<string, string>();

		public static void SetHumanReadable(string name, string humanReadable)
		{
			lock (ms_humanReadable)
			{
				ms_humanReadable[name] = humanReadable;
			}
		}
	}
}
