using Components.UI.Macros;
using Framework.UI.Video.WebServer;

namespace Framework.UI.Video.Macros
{
	/// <summary>
	/// Publishes the macro tree the macro configuration builds as the web server's "macros" page.
	/// </summary>
	public class MacrosWebInterface : IMacroWebInterface
	{
		private static MacrosWebInterface m_Instance;

		private PageDictionary m_PageDictionary = new PageDictionary();

		public string PageName
		{
			get { return "macros"; }
		}

		/// <summary>
		/// Registers the one web interface; later calls do nothing.
		/// </summary>
		public static void Initialize()
		{
			if (m_Instance == null)
			{
				m_Instance = new MacrosWebInterface();
				ConfigurationManager.RegisterWebInterface(m_Instance);
			}
		}

		public void UpdatePage(string xmlString)
		{
			m_PageDictionary.UpdatePage(PageName, xmlString);
		}
	}
}
