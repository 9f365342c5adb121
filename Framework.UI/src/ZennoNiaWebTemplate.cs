using System.Collections.Generic;
using System.IO;

namespace Framework.UI
{
    /// <summary>
    /// A text template (an HTML page) read from a file; each %key% in it is replaced by the value
    /// the replacement dictionary gives for key when the result is written out.
    /// </summary>
    public class ZennoNiaWebTemplate
    {
        private readonly string m_template;
        private Dictionary<string, string> m_replacements = new Dictionary<string, string>();

        public ZennoNiaWebTemplate(string templatePath)
        {
            m_template = File.ReadAllText(templatePath);
        }

        public void SetReplacementDictionary(Dictionary<string, string> replacements)
        {
            m_replacements = replacements;
        }

        public void OutputToFile(string filePath)
        {
            string text = m_template;
            foreach (var pair in m_replacements)
                text = text.Replace("%" + pair.Key + "%", pair.Value ?? string.Empty);
            File.WriteAllText(filePath, text);
        }
    }
}
