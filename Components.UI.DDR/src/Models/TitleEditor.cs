using System.IO;
using System.Windows;
using System.Xml.Linq;
using Components.UI.CG;

namespace Components.UI.DDR.Models
{
    /// <summary>
    /// Opens the program's title editor on a title clip (.cgxml2) of a player. The main window
    /// handles Commands.TitleEditOpen with this editor and the clip as its parameter.
    /// </summary>
    public class TitleEditor : ITitleHost
    {
        private readonly DDRModel _ddr;
        private readonly string _shortcutsPrefix;

        public TitleEditor(DDRModel ddr, string shortcutsPrefix)
        {
            _ddr = ddr;
            _shortcutsPrefix = shortcutsPrefix;
        }

        public void Edit(PresetModel preset, ClipModel clip)
        {
            Commands.TitleEditOpen.Execute(new object[] { this, clip }, Application.Current.MainWindow);
        }

        /// <summary>
        /// The file a title points to (its "filename" attribute, as in link files); empty when the
        /// title is missing, unreadable or points nowhere.
        /// </summary>
        public static string GetCgxmlTargetFile(string cgxml)
        {
            if (string.IsNullOrEmpty(cgxml) || !File.Exists(cgxml))
                return string.Empty;

            try
            {
                var filename = XElement.Load(cgxml).Attribute("filename");
                return filename == null ? string.Empty : filename.Value;
            }
            catch (System.Xml.XmlException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies a title into the session, so edits to the copy leave the original alone.
        /// </summary>
        public static void CopyTitleToSession(string source, string destination)
        {
            File.Copy(source, destination, true);
        }
    }
}
