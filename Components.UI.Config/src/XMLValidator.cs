using System.Security;

namespace Components.UI.Config {
    public static class XMLValidator {
        /// <summary>Escapes the XML special characters (&amp; &lt; &gt; " ') of a text.</summary>
        public static string EncodeXML(string text) {
            return SecurityElement.Escape(text);
        }
    }
}
