// Stand-in for the Configuration.Generator library: the settings that say where the
// configuration files of each device family lie, the provider of the current configuration and
// the configuration's model.
using System;
using System.Collections.Generic;
using System.Linq;
using Teltonika.Functional;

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

    /// <summary>
    /// Gives the configuration the program works with.
    /// </summary>
    public interface IConfigurationProvider
    {
        Result<GeneratedConfiguration> Provide();
    }

    /// <summary>
    /// A configuration: its views, each a page of the program.
    /// </summary>
    public class GeneratedConfiguration
    {
        public List<Shared.XmlModels.ViewConfigurationBase> GeneratedViewsList { get; set; } = new List<Shared.XmlModels.ViewConfigurationBase>();
    }

    /// <summary>
    /// The numbered features of a device's firmware and hardware.
    /// </summary>
    public class FwHwFeatures
    {
        public FwHwFeatures(params int[] features)
        {
            Features = features.ToList();
        }

        public List<int> Features { get; }

        public bool HasFeature(int feature)
        {
            return Features.Contains(feature);
        }
    }

    /// <summary>
    /// A device's hardware version, and the alias it is shown under.
    /// </summary>
    public class HardwareVersion
    {
        public string Version { get; set; }

        public string Alias { get; set; }
    }
}

namespace Configuration.Generator.Shared.XmlModels
{
    /// <summary>
    /// One view of a configuration, shown as one page.
    /// </summary>
    public class ViewConfigurationBase
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The description of one control: the parameter it edits.
    /// </summary>
    public class UiControl
    {
        public int ParameterId { get; set; }
    }

    /// <summary>
    /// A view of I/O items; ExternalData items come from external devices, sorted by the
    /// hexadecimal CommandMask.
    /// </summary>
    public class IoConfiguration : ViewConfigurationBase
    {
        public List<IoItem> IoItems { get; set; } = new List<IoItem>();

        public bool ExternalData { get; set; }

        public string CommandMask { get; set; }
    }

    public class IoItem
    {
        public int IoId { get; set; }

        public string Name { get; set; }

        public string Units { get; set; }

        public UiControl PriorityUiControl { get; set; }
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
