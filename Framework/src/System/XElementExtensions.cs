using System.Xml.Linq;

namespace System {
    public static class XElementExtensions {
        public static bool HasAttribute(this XElement element, XName name) {
            return (element.Attribute(name) != null);
        }

        public static bool HasElement(this XElement element, XName name) {
            return (element.Element(name) != null);
        }
    }
}
