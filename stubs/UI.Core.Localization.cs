// Stand-in for the UI.Core.Localization namespace: a language dictionary read from a key/value
// XML file, <Texts><Text Key="key">value</Text></Texts>, on disk or in the Brand assembly.
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Teltonika.Wpf.Localization;

namespace UI.Core.Localization
{
    public class XmlLanguageDictionary : LanguageDictionary
    {
        /// <summary>
        /// With fromAssembly the path is the name of a resource of the Brand assembly.
        /// </summary>
        public XmlLanguageDictionary(CultureInfo culture, string path, bool fromAssembly)
        {
            using (var stream = fromAssembly
                       ? Assembly.Load("Brand").GetManifestResourceStream(path)
                       : File.OpenRead(path))
            {
                foreach (var text in XDocument.Load(stream).Root.Elements("Text"))
                {
                    Texts[(string)text.Attribute("Key")] = text.Value;
                }
            }
        }
    }
}
