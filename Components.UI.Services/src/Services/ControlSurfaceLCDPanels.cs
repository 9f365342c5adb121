using System.Collections.Generic;
using System.Linq;
using Components.UI.Shortcuts;

namespace Components.UI.Services.Services
{
	using Shortcuts = Components.UI.Shortcuts.Shortcuts;

	/// <summary>
	/// The texts of a control surface's LCD panels, strips (1 based) by panels (0 based). A
	/// panel's text goes to the surface as the state of the shortcut named by formatting the
	/// name format with the strip and the panel, e.g. panel2_row0_gemini.
	/// </summary>
	public class ControlSurfaceLCDPanels
	{
		private readonly int _strips;
		private readonly int _panels;
		private readonly string _nameFormat;
		private string[,] _texts;

		public ControlSurfaceLCDPanels(int strips, int panelsPerStrip, string nameFormat)
		{
			_strips = strips;
			_panels = panelsPerStrip;
			_nameFormat = nameFormat;
			Init();
		}

		/// <summary>
		/// Clears every text without sending anything.
		/// </summary>
		public void Init()
		{
			_texts = new string[_strips, _panels];
			for (int strip = 0; strip < _strips; strip++)
				for (int panel = 0; panel < _panels; panel++)
					_texts[strip, panel] = "";
		}

		/// <summary>
		/// Clears every text and sends the blank panels.
		/// </summary>
		public void BlankAllLCDs()
		{
			Init();
			SendLCDStateForAll();
		}

		/// <summary>
		/// Out-of-range strips or panels are ignored.
		/// </summary>
		public void FillByStripAndPanel(int strip, int panel, string text)
		{
			if (strip < 1 || strip > _strips || panel < 0 || panel >= _panels)
				return;
			_texts[strip - 1, panel] = text ?? "";
		}

		/// <summary>
		/// A panel shows the names of the eight keys beneath it, each in a cell of ten characters
		/// (80 characters a panel).
		/// </summary>
		private const int NamesPerPanel = 8, NameWidth = 10;

		/// <summary>
		/// Names 8p to 8p+7 go to panel p of the strip, each padded or cut to its cell; cells past
		/// the list are blank.
		/// </summary>
		public void FillByStripFromList(int strip, List<string> texts)
		{
			for (int panel = 0; panel < _panels; panel++)
				FillByStripAndPanel(strip, panel, string.Concat(Enumerable.Range(panel * NamesPerPanel, NamesPerPanel)
					.Select(i => ((texts != null && i < texts.Count ? texts[i] : null) ?? "").PadRight(NameWidth).Substring(0, NameWidth))));
		}

		/// <summary>
		/// Every strip shows the same list.
		/// </summary>
		public void FillAllPanelsFromList(List<string> texts)
		{
			for (int strip = 1; strip <= _strips; strip++)
				FillByStripFromList(strip, texts);
		}

		public void SendLCDStateForStrip(int strip)
		{
			if (strip < 1 || strip > _strips)
				return;
			for (int panel = 0; panel < _panels; panel++)
				Shortcuts.GetShortcuts().SetAndSendState(string.Format(_nameFormat, strip, panel), _texts[strip - 1, panel]);
		}

		public void SendLCDStateForAll()
		{
			for (int strip = 1; strip <= _strips; strip++)
				SendLCDStateForStrip(strip);
		}
	}
}
