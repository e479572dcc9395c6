using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// Points the user's local data folder, where the settings and the log files go, at a folder
    /// of this run.
    /// </summary>
    internal static class TestEnvironment
    {
        public static string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "fmb-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Initialize()
        {
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
        }
    }
}
