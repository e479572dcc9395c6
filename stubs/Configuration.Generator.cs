// Stand-in for the Configuration.Generator library: the settings that say where the
// configuration files of each device family lie, the provider of the current configuration, the
// configuration's model and the presets' model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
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

        /// <summary>
        /// The configuration versions the configuration files describe.
        /// </summary>
        IEnumerable<ExistingConfigurationVersion> ExistingConfigurationVersions { get; }

        /// <summary>
        /// Makes the version of the identity the one Provide gives.
        /// </summary>
        Result SetCurrentConfigurationByIdentity(string identity, FwHwFeatures fwHwFeatures);
    }

    /// <summary>
    /// A configuration: its views, each a page of the program.
    /// </summary>
    public class GeneratedConfiguration
    {
        public List<Shared.XmlModels.ViewConfigurationBase> GeneratedViewsList { get; set; } = new List<Shared.XmlModels.ViewConfigurationBase>();

        /// <summary>
        /// The keyword parameter, where the configuration has one.
        /// </summary>
        public Shared.XmlModels.Keyword Keyword { get; set; }

        /// <summary>
        /// The software version, hardware version header and spec id the configuration is for.
        /// </summary>
        public string Version { get; set; }

        public string HwVersion { get; set; }

        public int SpecId { get; set; }

        public Shared.XmlModels.RulesConfiguration RulesConfiguration { get; set; } = new Shared.XmlModels.RulesConfiguration();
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

        public HardwareVersion()
        {
        }

        public HardwareVersion(string version)
        {
            Version = version;
        }

        /// <summary>
        /// The part of the version before its first colon, or the whole version.
        /// </summary>
        public string Header => Version?.Split(':')[0];
    }

    /// <summary>
    /// A configuration version the configurator can open: its hardware, software version, spec
    /// key and device type, and the identity it is selected by.
    /// </summary>
    public class ExistingConfigurationVersion
    {
        public string Identity { get; set; }

        public HardwareVersion HardwareVersion { get; set; }

        public string SoftwareVersion { get; set; }

        public Spec.SimpleKey Key { get; set; }

        public string FmType { get; set; }
    }

    /// <summary>
    /// The content of one configuration file. Each of the five files holds some of it: Hardware.xml
    /// the versions, Base.xml the keyword and the views, Collections.xml the rules; BaseExtension.xml
    /// and Lists.xml add to them.
    /// </summary>
    [XmlRoot("Configuration")]
    public class ConfigurationFile
    {
        public List<ExistingConfigurationVersion> Versions { get; set; } = new List<ExistingConfigurationVersion>();

        public Shared.XmlModels.Keyword Keyword { get; set; }

        [XmlArrayItem(typeof(Shared.XmlModels.ViewConfiguration))]
        [XmlArrayItem(typeof(Shared.XmlModels.IoConfiguration))]
        [XmlArrayItem(typeof(Shared.XmlModels.IbuttonConfiguration))]
        [XmlArrayItem(typeof(Shared.XmlModels.IbuttonLogScenarioConfiguration))]
        [XmlArrayItem(typeof(Shared.XmlModels.Rs232Rs485Configuration))]
        [XmlArrayItem(typeof(Shared.XmlModels.DallasConfiguration))]
        [XmlArrayItem(typeof(Shared.XmlModels.BluetoothConfiguration))]
        [XmlArrayItem(typeof(Shared.XmlModels.Bluetooth40Configuration))]
        [XmlArrayItem(typeof(Shared.XmlModels.DataAcquisitionConfiguration))]
        [XmlArrayItem(typeof(Shared.XmlModels.GeofencingConfiguration))]
        public List<Shared.XmlModels.ViewConfigurationBase> Views { get; set; } = new List<Shared.XmlModels.ViewConfigurationBase>();

        public List<Shared.XmlModels.Rule> Rules { get; set; } = new List<Shared.XmlModels.Rule>();
    }

    /// <summary>
    /// Reads the configuration files the settings name, at its creation, and gives the
    /// configuration of the version selected. The configuration is the same whatever the
    /// device's features.
    /// </summary>
    public class ConfigurationProvider : IConfigurationProvider
    {
        private readonly List<ConfigurationFile> _files;
        private GeneratedConfiguration _current;

        public ConfigurationProvider(New.IConfigurationSettings settings)
        {
            var serializer = new XmlSerializer(typeof(ConfigurationFile));
            _files = new[] { settings.HardwarePath, settings.BasePath, settings.BaseExtensionPath, settings.CollectionsPath, settings.ListsPath }
                .Select(path =>
                {
                    using (var stream = File.OpenRead(path))
                    {
                        return (ConfigurationFile)serializer.Deserialize(stream);
                    }
                })
                .ToList();
        }

        public IEnumerable<ExistingConfigurationVersion> ExistingConfigurationVersions => _files.SelectMany(x => x.Versions);

        public Result<GeneratedConfiguration> Provide()
        {
            return _current == null ? Result.Fail<GeneratedConfiguration>("No configuration is selected.") : Result.Ok(_current);
        }

        public Result SetCurrentConfigurationByIdentity(string identity, FwHwFeatures fwHwFeatures)
        {
            var version = ExistingConfigurationVersions.FirstOrDefault(x => x.Identity == identity);
            if (version == null)
            {
                return Result.Fail($"No configuration version has the identity {identity}.");
            }

            _current = new GeneratedConfiguration
            {
                GeneratedViewsList = _files.SelectMany(x => x.Views).ToList(),
                Keyword = _files.Select(x => x.Keyword).FirstOrDefault(x => x != null),
                Version = version.SoftwareVersion,
                HwVersion = version.HardwareVersion.Header,
                SpecId = version.Key?.SpecId ?? 0,
                RulesConfiguration = new Shared.XmlModels.RulesConfiguration { Rules = _files.SelectMany(x => x.Rules).ToList() }
            };
            return Result.Ok();
        }
    }
}

namespace Configuration.Generator.Shared.XmlModels
{
    /// <summary>
    /// The parameter that holds the device's keyword.
    /// </summary>
    public class Keyword
    {
        public int ParameterId { get; set; }
    }

    /// <summary>
    /// One view of a configuration, shown as one page.
    /// </summary>
    public class ViewConfigurationBase : IVisibilityConfiguration
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool DeviceDependent { get; set; }
    }

    /// <summary>
    /// The description of one control: the parameter it edits.
    /// </summary>
    public class UiControl
    {
        public int ParameterId { get; set; }

        public string Label { get; set; }

        public UiControlType ControlType { get; set; }

        /// <summary>
        /// The value the control starts with and returns to on a reset, as text.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// The range a numeric value must keep; a value outside it is an error.
        /// </summary>
        public double? Min { get; set; }

        public double? Max { get; set; }

        /// <summary>
        /// Controls grouped under this one; the factory places them after it.
        /// </summary>
        public List<UiControl> NestedControls { get; set; } = new List<UiControl>();

        /// <summary>
        /// The Bluetooth connection the control belongs to, and the service or characteristic it
        /// holds; a control of a connection with neither holds the connection's address.
        /// </summary>
        public int Connection { get; set; }

        public string Service { get; set; }

        public string Characteristic { get; set; }

        /// <summary>
        /// The parameter whose value shows, hides, enables or disables this control; each rule
        /// lists, comma-separated, the values that trigger it.
        /// </summary>
        public int VisibilityDependOnId { get; set; }

        public string VisibilityDependOnValues { get; set; }

        public string InvisibilityDependOnValues { get; set; }

        public string EnableOnValues { get; set; }

        public string DisableOnValues { get; set; }
    }

    /// <summary>
    /// The description of a table: its rows of cells, each a label or a control, whose values
    /// are saved and loaded as presets of the preset id.
    /// </summary>
    public class TableUiControl : UiControl
    {
        public int PresetId { get; set; }

        [XmlArrayItem("Row")]
        public List<TableUiRow> Rows { get; set; } = new List<TableUiRow>();
    }

    /// <summary>
    /// A table's row: its cells in order, a label cell as its text, a control as its description.
    /// </summary>
    public class TableUiRow
    {
        [XmlElement("Label", typeof(string))]
        [XmlElement("UiControl", typeof(UiControl))]
        public List<object> Cells { get; set; } = new List<object>();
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

    /// <summary>
    /// The kinds of control the factory builds.
    /// </summary>
    public enum UiControlType
    {
        TextBox,
        IntegerUpDown,
        DoubleUpDown,
        StateSwitch,
        ComboBox,
        Label
    }

    /// <summary>
    /// A view whose menu item the menu's visibility rules may show or hide.
    /// </summary>
    public interface IVisibilityConfiguration
    {
        /// <summary>
        /// The view's page needs a connected device.
        /// </summary>
        bool DeviceDependent { get; }
    }

    /// <summary>
    /// A page of generated controls, laid out in the given orientation. The orientation is kept,
    /// and read from XML, as its number (0 horizontal, 1 vertical), so the class loads where WPF
    /// does not.
    /// </summary>
    public class ViewConfiguration : ViewConfigurationBase
    {
        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.Controls.Orientation Orientation
        {
            get => (System.Windows.Controls.Orientation)OrientationValue;
            set => OrientationValue = (int)value;
        }

        [System.Xml.Serialization.XmlElement("Orientation")]
        public int OrientationValue { get; set; }

        [XmlArrayItem(typeof(UiControl))]
        [XmlArrayItem(typeof(TableUiControl))]
        public List<UiControl> UiControls { get; set; } = new List<UiControl>();
    }

    public class IbuttonConfiguration : ViewConfigurationBase
    {
        public List<UiControl> UiControls { get; set; } = new List<UiControl>();
    }

    public class IbuttonLogScenarioConfiguration : ViewConfigurationBase
    {
        public List<UiControl> UiControls { get; set; } = new List<UiControl>();
    }

    public class Rs232Rs485Configuration : ViewConfigurationBase
    {
        public List<UiControl> UiControls { get; set; } = new List<UiControl>();
    }

    public class DallasConfiguration : ViewConfigurationBase
    {
        public List<UiControl> UiControls { get; set; } = new List<UiControl>();
    }

    public class BluetoothConfiguration : ViewConfigurationBase
    {
        public List<UiControl> UiControls { get; set; } = new List<UiControl>();
    }

    /// <summary>
    /// Bluetooth LE connections: each control's Connection, Service and Characteristic tie it to
    /// one connection.
    /// </summary>
    public class Bluetooth40Configuration : ViewConfigurationBase
    {
        public List<UiControl> UiControls { get; set; } = new List<UiControl>();
    }

    /// <summary>
    /// The data acquisition tables: one control per setting, network (home, roaming, unknown) and
    /// state (on stop, moving), and the page's other controls.
    /// </summary>
    public class DataAcquisitionConfiguration : ViewConfigurationBase
    {
        public List<UiControl> UiControls { get; set; } = new List<UiControl>();

        public UiControl HomeMinPeriodOnStopUiControl { get; set; }
        public UiControl RoamingMinPeriodOnStopUiControl { get; set; }
        public UiControl UnknownMinPeriodOnStopUiControl { get; set; }
        public UiControl HomeMinSavedRecordsOnStopUiControl { get; set; }
        public UiControl RoamingMinSavedRecordsOnStopUiControl { get; set; }
        public UiControl UnknownMinSavedRecordsOnStopUiControl { get; set; }
        public UiControl HomeSendPeriodOnStopUiControl { get; set; }
        public UiControl RoamingSendPeriodOnStopUiControl { get; set; }
        public UiControl UnknownSendPeriodOnStopUiControl { get; set; }
        public UiControl HomeMinPeriodMovingControl { get; set; }
        public UiControl RoamingMinPeriodMovingControl { get; set; }
        public UiControl UnknownMinPeriodMovingControl { get; set; }
        public UiControl HomeMinDistanceMovingUiControl { get; set; }
        public UiControl RoamingMinDistanceMovingUiControl { get; set; }
        public UiControl UnknownMinDistanceMovingUiControl { get; set; }
        public UiControl HomeMinAngleMovingUiControl { get; set; }
        public UiControl RoamingMinAngleMovingUiControl { get; set; }
        public UiControl UnknownMinAngleMovingUiControl { get; set; }
        public UiControl HomeMinSpeedDeltaMovingUiControl { get; set; }
        public UiControl RoamingMinSpeedDeltaMovingUiControl { get; set; }
        public UiControl UnknownMinSpeedDeltaMovingUiControl { get; set; }
        public UiControl HomeMinSavedRecordsMovingUiControl { get; set; }
        public UiControl RoamingMinSavedRecordsMovingUiControl { get; set; }
        public UiControl UnknownMinSavedRecordsMovingUiControl { get; set; }
        public UiControl HomeSendPeriodMovingUiControl { get; set; }
        public UiControl RoamingSendPeriodMovingUiControl { get; set; }
        public UiControl UnknownSendPeriodMovingUiControl { get; set; }
    }

    /// <summary>
    /// The geofencing page: the output control, the devices' polygon version and the zones.
    /// </summary>
    public class GeofencingConfiguration : ViewConfigurationBase
    {
        public UiControl OutputUiControl { get; set; }

        public int PolygonVersion { get; set; }

        public List<GeozoneConfiguration> Zones { get; set; } = new List<GeozoneConfiguration>();
    }

    /// <summary>
    /// One zone's controls; X holds latitude and Y longitude, X1/Y1 is the ellipse centre.
    /// </summary>
    public class GeozoneConfiguration
    {
        public UiControl PriorityUiControl { get; set; }
        public UiControl EventTypeUiControl { get; set; }
        public UiControl EventOnlyUiControl { get; set; }
        public UiControl FrameBorderUiControl { get; set; }
        public UiControl OverspeedingUiControl { get; set; }
        public UiControl ShapeTypeUiControl { get; set; }
        public UiControl RadiusUiControl { get; set; }
        public UiControl X1UiControl { get; set; }
        public UiControl Y1UiControl { get; set; }
        public UiControl X2UiControl { get; set; }
        public UiControl Y2UiControl { get; set; }
        public UiControl MaxAllowedSpeedUiControl { get; set; }
        public UiControl SendSmsToUiControl { get; set; }
        public UiControl SmsTextUiControl { get; set; }
        public UiControl DelayUiControl { get; set; }

        public List<PolygonPointConfiguration> PolygonPoints { get; set; } = new List<PolygonPointConfiguration>();
    }

    /// <summary>
    /// One polygon vertex: Y holds latitude and X longitude.
    /// </summary>
    public class PolygonPointConfiguration
    {
        public UiControl XUiControl { get; set; }

        public UiControl YUiControl { get; set; }
    }

    /// <summary>
    /// The rules between parameters that the vault assigns once a configuration's controls exist.
    /// </summary>
    public class RulesConfiguration
    {
        public List<Rule> Rules { get; set; } = new List<Rule>();
    }

    /// <summary>
    /// One rule between parameters; what it holds is what PropertyVault.AssignRules reads.
    /// </summary>
    public class Rule
    {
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

namespace Configuration.Generator.Spec
{
    /// <summary>
    /// The spec a configuration version is for.
    /// </summary>
    public class SimpleKey
    {
        public SimpleKey()
        {
        }

        public SimpleKey(int specId)
        {
            SpecId = specId;
        }

        public int SpecId { get; set; }
    }
}

namespace Configuration.Generator.Shared.XmlModels.Presets
{
    /// <summary>
    /// The saved values of a table of the preset id, cell by cell, and the parameter changes that
    /// loading it asks to confirm.
    /// </summary>
    public class Preset
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<Cell> Cells { get; set; } = new List<Cell>();

        public PresetChanges Changes { get; set; }
    }

    public class Cell
    {
        public int Row { get; set; }

        public int Column { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The message that asks to confirm the parameters' new values.
    /// </summary>
    public class PresetChanges
    {
        public string Message { get; set; }

        public List<PresetParameterToChange> Parameters { get; set; } = new List<PresetParameterToChange>();
    }

    public class PresetParameterToChange
    {
        public int Id { get; set; }

        public string ToValue { get; set; }
    }
}
