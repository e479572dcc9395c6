using System.Globalization;

namespace FMB.Configurator.FloatingComponents.Components.Language
{
    public sealed class Language
    {
        private readonly string _name;
        private readonly CultureInfo _culture;

        public Language(string name, CultureInfo culture)
        {
            _name = name;
            _culture = culture;
        }

        /// <summary>
        /// Title-cases the native name using the culture's own casing rules, so each language is
        /// listed in its own script.
        /// </summary>
        public static Language Create(CultureInfo culture)
        {
            return new Language(culture.TextInfo.ToTitleCase(culture.NativeName), culture);
        }

        public string Name
        {
            get { return _name; }
        }

        public CultureInfo Culture
        {
            get { return _culture; }
        }
    }
}
