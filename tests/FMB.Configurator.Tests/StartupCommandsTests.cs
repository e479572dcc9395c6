/*
 * Checks how CommandDispatcher chooses and runs the load and open start commands, each of which
 * writes into an ApplyBrand. Load points the brand at folders on disk, and open stores a
 * configuration file path. Command names match without regard to case, and a lone command runs
 * without being named. An unknown command or a missing required option ends in
 * ConsoleHelpAsException.
 */
using System.IO;
using FMB.Configurator.Branding;
using FMB.Configurator.Startup.Commands;
using ManyConsole;
using Xunit;

namespace FMB.Configurator.Tests
{
    public class StartupCommandsTests
    {
        /// <summary>
        /// Each call gets a fresh ApplyBrand, so these tests share no brand state.
        /// </summary>
        private static ApplyBrand Dispatch(params string[] arguments)
        {
            var applyBrand = new ApplyBrand();
            CommandDispatcher.DispatchCommand(new ConsoleCommand[]
            {
                new LoadBrandCommand(applyBrand),
                new OpenCfgCommand(applyBrand)
            }, arguments);
            return applyBrand;
        }

        [Fact]
        public void LoadPointsTheBrandAtDiskFolders()
        {
            var applyBrand = Dispatch("load", "--config=/brand/config", "--localization=/brand/texts");
            // Turns the two folders into one family whose presets, base and hardware paths all lie
            // under the config folder.
            applyBrand.SetConfigurationsSettings();

            // Loading from disk turns LoadedFromAssembly off, while open alone leaves it true.
            Assert.False(applyBrand.LoadedFromAssembly);
            Assert.Equal("/brand/texts", applyBrand.LocalizationsPath);
            var family = Assert.Single(applyBrand.FamiliesSettings);
            Assert.Equal(Path.Combine("/brand/config", "Presets"), family.PresetsPath);
            Assert.Equal(Path.Combine("/brand/config", "Base.xml"), family.ConfigurationSettings.BasePath);
            Assert.Equal(Path.Combine("/brand/config", "Hardware.xml"), family.ConfigurationSettings.HardwarePath);
        }

        [Fact]
        public void OpenMatchesItsNameWithoutRegardToCase()
        {
            var applyBrand = Dispatch("OPEN", "--cfg=/files/device.cfg");

            Assert.Equal("/files/device.cfg", applyBrand.ConfigurationFilePath);
            Assert.True(applyBrand.LoadedFromAssembly);
        }

        [Fact]
        public void LoneCommandTakesItsOptionsFromTheArguments()
        {
            var applyBrand = new ApplyBrand();
            // With a single command, the arguments start with its option and no command name.
            CommandDispatcher.DispatchCommand(new ConsoleCommand[] { new OpenCfgCommand(applyBrand) }, new[] { "--cfg=/files/device.cfg" });

            Assert.Equal("/files/device.cfg", applyBrand.ConfigurationFilePath);
        }

        [Fact]
        public void UnknownCommandIsRefused()
        {
            // No command is named save, so dispatch throws instead of returning.
            Assert.Throws<ConsoleHelpAsException>(() => Dispatch("save", "--cfg=/files/device.cfg"));
        }

        [Fact]
        public void MissingRequiredOptionIsNamed()
        {
            // --localization is left out, and the exception message names that option.
            var exception = Assert.Throws<ConsoleHelpAsException>(() => Dispatch("load", "--config=/brand/config"));

            Assert.Contains("localization", exception.Message);
        }
    }
}
