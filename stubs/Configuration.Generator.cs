// Stand-in for the Configuration.Generator library: the settings that say where the
// configuration files of each device family lie.
using System;
using System.Collections.Generic;

namespace Configuration.Generator
{
    public interface IConfigurationSettings
    {
        IList<FamilySettings> FamiliesSettings { get; }
    }

    /// <summary>
    /// One device family: its configuration files and its presets folder.
    /// </summary>
    public class FamilySettings
    {
        public New.IConfigurationSettings ConfigurationSettings { get; set; }

        public string PresetsPath { get; set; }
    }
}

namespace Configuration.Generator.New
{
    public interface IConfigurationSettings
    {
        string BasePath { get; set; }
        string BaseExtensionPath { get; set; }
        string CollectionsPath { get; set; }
        string ListsPath { get; set; }
        string HardwarePath { get; set; }
        Version ConfiguratorVersion { get; set; }
    }
}
