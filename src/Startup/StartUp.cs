/*
 * Prepares the application at launch. It reads the command line into IApplyBrand, applies brand
 * settings, sets up dependencies and registers a language dictionary for each localization file.
 * SetStartUp runs SetCommands before SetCulture because the load command can change
 * LocalizationsPath and LoadedFromAssembly, which LocalizationsPaths reads. Gathering the
 * localization paths also extracts or copies preset files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Configuration.Generator;
using FMB.Configurator.Branding;
using FMB.Configurator.Container;
using FMB.Configurator.Startup.Commands;
using ManyConsole;
using Teltonika.Wpf.Localization;
using UI.Core.Localization;

namespace FMB.Configurator.Startup
{
    public class StartUp
    {
        private readonly IApplyBrand _applyBrand;

        public StartUp(IApplyBrand applyBrand)
        {
            _applyBrand = applyBrand;
        }

        public void SetStartUp(StartupEventArgs e = null)
        {
            SetCommands(e);
            SetCulture(LocalizationsPaths());
        }

        private void SetCommands(StartupEventArgs e)
        {
            // With no event args or no arguments, only the settings and dependency setup below
            // run. A first argument ending in .cfg that names an existing file is taken as the
            // file to open. Anything else is parsed as load or open commands.
            if (e != null && e.Args.Length > 0)
            {
                if (Path.GetExtension(e.Args[0]) == ".cfg"
                    && File.Exists(e.Args[0]))
                {
                    _applyBrand.ConfigurationFilePath = e.Args[0];
                }
                else
                {
                    CommandDispatcher.DispatchCommand(new ConsoleCommand[]
                    {
                        new LoadBrandCommand(_applyBrand),
                        new OpenCfgCommand(_applyBrand)
                    }, e.Args);
                }
            }

            _applyBrand.SetConfigurationsSettings();
            DependencyFactory.SetupConfigurator();
        }

        private void SetCulture(IEnumerable<string> localizationsPaths)
        {
            foreach (var localization in localizationsPaths)
            {
                try
                {
                    // The culture name is the five characters before the last four, so
                    // "Brand.Localization.en-US.xml" yields "en-US". A name that is not a culture
                    // throws CultureNotFoundException, and that file is skipped.
                    var cultureInfo = CultureInfo.GetCultureInfo(localization.Substring(localization.Length - 9, 5));
                    LanguageDictionary.RegisterDictionary(cultureInfo,
                        new XmlLanguageDictionary(cultureInfo, localization, _applyBrand.LoadedFromAssembly));
                    // en-US is also registered as the fallback dictionary, using a separate
                    // instance.
                    if (cultureInfo.Equals(CultureInfo.GetCultureInfo("en-US")))
                    {
                        LanguageDictionary.RegisterFallbackDictionary(new XmlLanguageDictionary(cultureInfo,
                            localization, _applyBrand.LoadedFromAssembly));
                    }
                }
                catch (CultureNotFoundException)
                {
                }
            }
        }

        private IEnumerable<string> LocalizationsPaths()
        {
            string[] localizationsPaths;
            // From the assembly, localization resources are those whose names start with
            // "Brand.Localization.", and presets are any resource whose name contains "Presets.".
            // Otherwise all .xml files under LocalizationsPath are searched recursively, and each
            // family's presets folder is scanned at its top level only, if it exists.
            if (_applyBrand.LoadedFromAssembly)
            {
                var assembly = Assembly.Load("Brand");
                var resourceNames = assembly.GetManifestResourceNames();

                localizationsPaths = resourceNames.Where(x => x.StartsWith("Brand.Localization.")).ToArray();
                var presets = resourceNames.Where(x => x.Contains("Presets.")).ToList();
                if (presets.Count != 0)
                {
                    _applyBrand.ExtractPresets(presets);
                }
            }
            else
            {
                localizationsPaths = Directory.GetFiles(_applyBrand.LocalizationsPath, "*.xml",
                    SearchOption.AllDirectories);

                foreach (var familySettings in _applyBrand.FamiliesSettings)
                {
                    if (!Directory.Exists(familySettings.PresetsPath))
                    {
                        continue;
                    }

                    var presets = Directory.GetFiles(familySettings.PresetsPath, "*.xml").ToList();
                    if (presets.Count != 0)
                    {
                        _applyBrand.CopyPresets(presets);
                    }
                }
            }

            return localizationsPaths;
        }
    }
}
