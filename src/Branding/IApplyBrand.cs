/*
 * Describes brand settings: read-only brand title and link strings, writable paths for
 * configurations, presets and localizations, and a flag for assembly-loaded content. It also
 * declares operations to initialize, extract or copy presets and apply configuration settings.
 */
using Configuration.Generator;
using System.Collections.Generic;

namespace FMB.Configurator.Branding
{
    public interface IApplyBrand : IConfigurationSettings
    {
        string BrandFacebook { get; }
        string BrandInstagram { get; }
        string BrandYoutube { get; }
        string BrandLinkedIn { get; }
        string BrandTitle { get; }
        string BrandTwitter { get; }
        string BrandWeb { get; }
        string BrandCrowd { get; }
        string BrandWiki { get; }
        string ConfigurationsPath { get; set; }
        string PresetsSettingsPath { get; set; }
        bool LoadedFromAssembly { get; set; }
        string LocalizationsPath { get; set; }

        void Initialize();

        void ExtractPresets(IEnumerable<string> presetsLocations);

        void CopyPresets(IEnumerable<string> presetsPaths);

        string ConfigurationFilePath { get; set; }

        void SetConfigurationsSettings();
    }
}
