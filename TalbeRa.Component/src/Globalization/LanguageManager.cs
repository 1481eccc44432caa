using System.IO;
using System.Xml.Linq;

namespace TalbeRa.Globalization
{
    /// <summary>
    /// Texts of one language, read from an XML file with one element per key:
    /// &lt;language&gt;&lt;all&gt;All&lt;/all&gt;&lt;/language&gt;.
    /// </summary>
    public class LanguageManager
    {
        private XElement _Root;

        /// <summary>
        /// A missing file or a null path gives the default texts only.
        /// </summary>
        public LanguageManager(string path)
        {
            if (path != null && File.Exists(path))
            {
                _Root = XDocument.Load(path).Root;
            }
        }

        /// <summary>
        /// The element of the key, or a new one holding the default text.
        /// </summary>
        public XElement GetElement(string key, string defaultText)
        {
            XElement element = _Root != null ? _Root.Element(key) : null;
            return element ?? new XElement(key, defaultText);
        }
    }
}
