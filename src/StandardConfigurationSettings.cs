/*
 * Supplies default configurator settings: five XML file paths in a Configurations folder under the
 * application's base directory, plus the running program's version, each overridable through its
 * setter.
 */
using Configuration.Generator.New;
using System;
using System.IO;
using System.Reflection;

namespace FMB.Configurator
{
    public class StandardConfigurationSettings : IConfigurationSettings
    {
        /// <summary>
        /// Paths are resolved against the application base directory rather than the current
        /// working directory.
        /// </summary>
        public string BasePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurations", "Base.xml");
        public string BaseExtensionPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurations", "BaseExtension.xml");
        public string CollectionsPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurations", "Collections.xml");
        public string ListsPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurations", "Lists.xml");
        public string HardwarePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurations", "Hardware.xml");
        /// <summary>
        /// Read from the process's startup assembly, not necessarily the one containing this class.
        /// </summary>
        public Version ConfiguratorVersion { get; set; } = Assembly.GetEntryAssembly().GetName().Version;
    }
}
