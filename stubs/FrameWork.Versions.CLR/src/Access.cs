// Stand-in for FrameWork.Versions.CLR.Access, the product settings store of the engine. Settings are
// read from an XML file: the path in the environment variable FRAMEWORK_SETTINGS, else settings.xml
// beside the program. A key is a path below the root element ("/product/name", or "av_test" without
// the leading "/"); an absent key or file reads as "".
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using FrameWork.Versions.Base.CLR;

namespace FrameWork.Versions.CLR
{
    public static class Access
    {
        private static readonly Lazy<XElement> ms_root = new Lazy<XElement>(Load);

        private static XElement Load()
        {
            string path = Environment.GetEnvironmentVariable("FRAMEWORK_SETTINGS");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml");
            return File.Exists(path) ? XElement.Load(path) : new XElement("settings");
        }

        public static string Setting(string key)
        {
            XElement element = ms_root.Value.XPathSelectElement("./" + key.TrimStart('/'));
            return element == null ? "" : element.Value;
        }

        /// <summary>The folder named under /paths (e.g. "system"), else the program's folder.</summary>
        public static string SettingPath(string name)
        {
            string path = Setting("/paths/" + name);
            return path.Length != 0 ? path : AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string ProductName()
        {
            return Setting("/product/name");
        }

        /// <summary>The member named by /product/type; the first member when it names none.</summary>
        public static ProductType ProductType()
        {
            ProductType type;
            return Enum.TryParse(Setting("/product/type"), out type) ? type : default(ProductType);
        }
    }
}
