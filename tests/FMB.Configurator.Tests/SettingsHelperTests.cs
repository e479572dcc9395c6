/*
 * Checks that SettingsHelper keeps load settings apart for each version, device name and number,
 * so that one set of updates shows only under that exact key.
 */
using System;
using FMB.Configurator.LoadSettings;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which matters here because
    /// SettingsHelper is used through static members.
    /// </summary>
    [Collection("Global state")]
    public class SettingsHelperTests
    {
        [Fact]
        public void LoadSettingsAreKeptPerConfiguration()
        {
            // A fresh GUID as the version keeps this key apart from settings left by other tests.
            var version = Guid.NewGuid().ToString("N");
            // Before InitializeLoadSettings the getters report NotSet and null rather than
            // throwing.
            Assert.Equal(LoadType.NotSet, SettingsHelper.GetLoadType(version, "DEV1", 5));
            Assert.Null(SettingsHelper.GetLoadFileName(version, "DEV1", 5));

            SettingsHelper.InitializeLoadSettings(version, "DEV1", 5);
            SettingsHelper.UpdateLoadType(version, "DEV1", 5, (int)LoadType.LoadFromFile);
            SettingsHelper.UpdateLoadFilePath(version, "DEV1", 5, "/files/device.cfg");

            Assert.Equal(LoadType.LoadFromFile, SettingsHelper.GetLoadType(version, "DEV1", 5));
            Assert.Equal("/files/device.cfg", SettingsHelper.GetLoadFileName(version, "DEV1", 5));
            // Same version and name but number 6 still reads NotSet, so the number is part of the
            // key.
            Assert.Equal(LoadType.NotSet, SettingsHelper.GetLoadType(version, "DEV1", 6));
        }
    }
}
