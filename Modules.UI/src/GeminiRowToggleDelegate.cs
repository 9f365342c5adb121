using System.Linq;
using Components.UI.Shortcuts;
using Delegate = Components.UI.Shortcuts.Delegate;

namespace Modules.UI
{
	/// <summary>
	///  Row toggle of the Gemini panel: one toggle button steps over all four rows (A, C, B, D), so
	///  its rows are selected one at a time, never together.
	/// </summary>
	public class GeminiRowToggleDelegate : Delegate
	{
		private readonly string[] m_Options;
		private readonly string m_RowName;

		public GeminiRowToggleDelegate(string prefix, string[] options, string rowName)
			: base(prefix, prefix + "_delegate")
		{
			Prefix = prefix;
			m_Options = options;
			m_RowName = rowName;

			Init();
		}

		public string Prefix { get; private set; }

		public override string[] Options => m_Options.Select(option => Prefix.Replace(m_RowName, option)).ToArray();

		public override string[] ExcludeFromMultiSelect => Options;

		public override string[] ClientShortcuts => new string[] { Prefix + "_row", Prefix + "_row_named_input", Prefix + "_select_color_group" };
	}
}
