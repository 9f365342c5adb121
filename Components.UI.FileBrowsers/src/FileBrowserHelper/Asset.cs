/*
 * Mutable data holder for one asset; the in and out points are nullable doubles, so null means no
 * value is set.
 */
namespace Components.UI.FileBrowsers.FileBrowserHelper
{
    public class Asset
    {
        public string Name { get; set; }

        public string Filename { get; set; }

        public double? InPoint { get; set; }

        public double? OutPoint { get; set; }

        public string Comment { get; set; }

        public string CustomType { get; set; }
    }
}
