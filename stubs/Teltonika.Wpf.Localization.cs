// Stand-in for the vendor Wpf.Localization library: the dictionaries registered per culture,
// the fallback dictionary, and the culture the program shows.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Teltonika.Wpf.Localization
{
    /// <summary>
    /// Translates a key through the current culture's dictionary, then the fallback dictionary,
    /// then the given default.
    /// </summary>
    public class LanguageDictionary
    {
        private static readonly Dictionary<CultureInfo, LanguageDictionary> Dictionaries =
            new Dictionary<CultureInfo, LanguageDictionary>();

        private static LanguageDictionary _fallback;

        protected readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

        public static LanguageDictionary Current =>
            Dictionaries.TryGetValue(LanguageContext.Default.Culture, out var dictionary)
                ? dictionary
                : _fallback ?? new LanguageDictionary();

        public static IEnumerable<CultureInfo> AvailableCultures => Dictionaries.Keys;

        public static void RegisterDictionary(CultureInfo culture, LanguageDictionary dictionary)
        {
            Dictionaries[culture] = dictionary;
        }

        public static void RegisterFallbackDictionary(LanguageDictionary dictionary)
        {
            _fallback = dictionary;
        }

        public string Translate(string key, object[] parameters = null, string defaultValue = null)
        {
            if (!Texts.TryGetValue(key, out var value)
                && (_fallback == null || !_fallback.Texts.TryGetValue(key, out value)))
            {
                value = defaultValue;
            }

            return value != null && parameters != null ? string.Format(value, parameters) : value;
        }

        /// <summary>
        /// The key's text, else the default, made into a T by its constructor of the text and the
        /// parameters; null when there is neither.
        /// </summary>
        public T Translate<T>(string key, string defaultValue, object[] parameters) where T : class
        {
            var text = Translate(key, parameters, defaultValue);
            return text == null ? null : (T)Activator.CreateInstance(typeof(T), text, parameters);
        }
    }

    public class LanguageContext
    {
        public static LanguageContext Default { get; } = new LanguageContext();

        public CultureInfo Culture { get; set; } = CultureInfo.GetCultureInfo("en-US");
    }

    public static class TranslateExtensions
    {
        /// <summary>
        /// The key's text, or null when no dictionary holds the key.
        /// </summary>
        public static string Translate(this string key)
        {
            return LanguageDictionary.Current.Translate(key);
        }
    }
}
