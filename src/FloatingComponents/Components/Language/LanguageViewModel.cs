using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Teltonika.WPF.Base;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.FloatingComponents.Components.Language
{
    using Settings = FMB.Configurator.Properties.Settings;

    public class LanguageViewModel : ViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private LanguageModel _languageModel;
        public LanguageModel LanguageModel
        {
            get { return _languageModel; }
            set { SetProperty(ref _languageModel, value, () => LanguageModel); }
        }

        public LanguageViewModel()
        {
            LanguageModel = new LanguageModel();

            // The list order follows AvailableCultures, and SelectedCulture indexes into it.
            foreach (var availableCulture in LanguageDictionary.AvailableCultures)
            {
                LanguageModel.Languages.Add(Language.Create(availableCulture));
            }

            string userCulture;
            try
            {
// ReSharper disable once UnusedVariable
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                userCulture = Settings.Default.Locale;
            }
                // if the config file is corrupted (get deleted), the program would crash. We protected against that
            catch (ConfigurationErrorsException e)
            {
                var filename = e.Filename;
                Log.Error("Cannot open config file", e);
                // The bad file is logged in full and then deleted, so Reload falls back to default
                // settings.
                if (File.Exists(filename))
                {
                    Log.ErrorFormat("Config file {0} content:\n{1}", filename, File.ReadAllText(filename));
                    File.Delete(filename);
                    Log.Error("Config file deleted");
                    Settings.Default.Reload();
                    Log.Debug("User configuration reloaded");
                }
                else
                {
                    Log.ErrorFormat("Config file {0} does not exist", filename);
                }

                userCulture = "en-US";
                Log.DebugFormat("Using default culture {0}", userCulture);
            }

            // The match is ordinal and case-sensitive on the culture name, e.g. "en-US". If
            // nothing matches, no culture is applied and SelectedCulture stays 0.
            var defaultLanguage = LanguageModel.Languages.FirstOrDefault(x => string.Equals(x.Culture.Name, userCulture, StringComparison.Ordinal));
            if (defaultLanguage != null)
            {
                // Applied and saved here directly because the SelectedCulture setter does nothing
                // when the index is already 0.
                LanguageContext.Default.Culture = defaultLanguage.Culture;
                Settings.Default.Locale = defaultLanguage.Culture.Name;
                Settings.Default.Save();

                // For a nonzero index the setter also sends the close-view event during
                // construction.
                LanguageModel.SelectedCulture = LanguageModel.Languages.IndexOf(defaultLanguage);
            }
        }
    }
}
