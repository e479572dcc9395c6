// Stand-in for the UI.Core.Localization namespace: a language dictionary read from a key/value
// XML file, <Texts><Text Key="key">value</Text></Texts>, on disk or in the Brand assembly, and
// the tooltips and help texts made from translations.
using System.Globalization;
using System.IO;
using System.Linq;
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

    /// <summary>
    /// Something with a tooltip: the key of its translation, the text used when there is none,
    /// and the parameters of the text.
    /// </summary>
    public interface ILocalizable
    {
        string TooltipLocalizationKey { get; }

        string UnlocalizedValue { get; }

        string[] Params { get; }
    }

    /// <summary>
    /// A tooltip made from a translation: its first line is the header, the rest the body. The
    /// first parameter is the id shown; the help object carries the same text to the Help panel.
    /// </summary>
    public class ToolTipObject
    {
        public ToolTipObject(string text, object[] parameters)
        {
            var lines = text.Split(new[] { '\n' }, 2);
            ToolTipHeader = lines[0];
            ToolTipBody = lines.Length > 1 ? lines[1] : string.Empty;
            Id = parameters?.FirstOrDefault()?.ToString();
            HelpObject = new HelpObject { Header = ToolTipHeader, Body = ToolTipBody };
        }

        public string ToolTipHeader { get; }

        public string ToolTipBody { get; }

        public string Id { get; }

        public bool Parameterless => Id == null;

        public bool InfoAvailable => ToolTipHeader.Length > 0;

        public bool HaveDescription => ToolTipBody.Length > 0;

        public HelpObject HelpObject { get; }
    }

    /// <summary>
    /// What the Help panel shows.
    /// </summary>
    public class HelpObject
    {
        public string Header { get; set; }

        public string Body { get; set; }
    }
}
