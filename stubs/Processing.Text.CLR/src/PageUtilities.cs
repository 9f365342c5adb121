// Stand-in for Processing.Text.CLR.PageUtilities, the engine's title page exporter. The stand-in
// exports a title as its lnkxml file: it copies the page description to the destination.
using System.IO;

namespace Processing.Text.CLR
{
    public static class PageUtilities
    {
        public static bool Export(string lnkXml, string destFileName, string assetPath)
        {
            if (string.IsNullOrEmpty(lnkXml) || !File.Exists(lnkXml) || string.IsNullOrEmpty(destFileName))
                return false;
            File.Copy(lnkXml, destFileName, true);
            return true;
        }
    }
}
