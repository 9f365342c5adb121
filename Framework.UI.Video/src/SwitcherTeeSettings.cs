using System;

namespace Framework.UI.Video
{
	/// <summary>
	/// The switcher's tee (source tap) settings, shared by all that record from the switcher.
	/// </summary>
	public class SwitcherTeeSettings : RootViewModel
	{
		private static readonly Lazy<SwitcherTeeSettings> _instance = new Lazy<SwitcherTeeSettings>(() => new SwitcherTeeSettings());

		public static SwitcherTeeSettings Instance
		{
			get { return _instance.Value; }
		}
	}
}
