using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Configuration.Generator;
using Settings = FMB.Configurator.Properties.Settings;

namespace FMB.Configurator.Branding
{
    /// <summary>
    /// The brand built into the configurator: configurations beside the program, localizations and
    /// presets in the embedded Brand assembly, until a load command points at folders on disk.
    /// </summary>
    public class ApplyBrand : IApplyBrand
    {
        public ApplyBrand()
        {
            Initialize();
        }

        public string BrandFacebook { get; private set; }
        public string BrandInstagram { get; private set; }
        public string BrandYoutube { get; private set; }
        public string BrandLinkedIn { get; private set; }
        public string BrandTitle { get; private set; }
        public string BrandTwitter { get; private set; }
        public string BrandWeb { get; private set; }
        public string BrandCrowd { get; private set; }
        public string BrandWiki { get; private set; }
        public string ConfigurationsPath { get; set; }
        public string PresetsSettingsPath { get; set; }
        public bool LoadedFromAssembly { get; set; }
        public string LocalizationsPath { get; set; }
        public string ConfigurationFilePath { get; set; }
        public IList<FamilySettings> FamiliesSettings { get; } = new List<FamilySettings>();

        /// <summary>
        /// Sets the brand's defaults. The presets folder is the one the presets dialog reads.
        /// </summary>
        public void Initialize()
        {
            BrandTitle = "Configurator";
            ConfigurationsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurations");
            LocalizationsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Localization");
            PresetsSettingsPath = string.IsNullOrEmpty(Settings.Default.PresetsDir)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Presets")
                : Settings.Default.PresetsDir;
            LoadedFromAssembly = true;
        }

        /// <summary>
        /// The presets are resources of the Brand assembly; each is saved under the part of its
        /// name that follows "Presets.".
        /// </summary>
        public void ExtractPresets(IEnumerable<string> presetsLocations)
        {
            Directory.CreateDirectory(PresetsSettingsPath);
            var assembly = Assembly.Load("Brand");
            foreach (var resourceName in presetsLocations)
            {
                var fileName = resourceName.Substring(resourceName.IndexOf("Presets.", StringComparison.Ordinal) + "Presets.".Length);
                using (var resource = assembly.GetManifestResourceStream(resourceName))
                using (var file = File.Create(Path.Combine(PresetsSettingsPath, fileName)))
                {
                    resource.CopyTo(file);
                }
            }
        }

        public void CopyPresets(IEnumerable<string> presetsPaths)
        {
            Directory.CreateDirectory(PresetsSettingsPath);
            foreach (var presetPath in presetsPaths)
            {
                File.Copy(presetPath, Path.Combine(PresetsSettingsPath, Path.GetFileName(presetPath)), true);
            }
        }

        /// <summary>
        /// One family, whose configuration files and presets lie in the configurations folder as
        /// StandardConfigurationSettings lays them out beside the program.
        /// </summary>
        public void SetConfigurationsSettings()
        {
            FamiliesSettings.Clear();
            FamiliesSettings.Add(new FamilySettings
            {
                ConfigurationSettings = new StandardConfigurationSettings
                {
                    BasePath = Path.Combine(ConfigurationsPath, "Base.xml"),
                    BaseExtensionPath = Path.Combine(ConfigurationsPath, "BaseExtension.xml"),
                    CollectionsPath = Path.Combine(ConfigurationsPath, "Collections.xml"),
                    ListsPath = Path.Combine(ConfigurationsPath, "Lists.xml"),
                    HardwarePath = Path.Combine(ConfigurationsPath, "Hardware.xml")
                },
                PresetsPath = Path.Combine(ConfigurationsPath, "Presets")
            });
        }
    }
}
