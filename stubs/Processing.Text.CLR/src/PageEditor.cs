// Stand-in for Processing.Text.CLR.PageEditor, the engine's title renderer. The stand-in has no title
// renderer: rendering reports failure (false / no image), which the callers already handle.
using System.Windows.Media;

namespace Processing.Text.CLR
{
    public static class PageEditor
    {
        public static bool RenderPng(string lnkXml, string pngPath, int xres, int yres)
        {
            return false;
        }

        public static ImageSource RenderLnkXml(string lnkXml, int xres, int yres)
        {
            return null;
        }
    }
}
