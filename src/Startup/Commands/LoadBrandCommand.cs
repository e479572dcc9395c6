/*
 * Defines the load command, whose required config and localization options give folder paths for
 * brand data. Run stores them on IApplyBrand and clears LoadedFromAssembly, so StartUp then reads
 * localizations from that folder instead of the Brand assembly.
 */
using FMB.Configurator.Branding;
using ManyConsole;

namespace FMB.Configurator.Startup.Commands
{
    public class LoadBrandCommand : ConsoleCommand
    {
        private readonly IApplyBrand _applyBrand;

        public LoadBrandCommand(IApplyBrand applyBrand)
        {
            _applyBrand = applyBrand;
            IsCommand("load", "");

            HasRequiredOption("config=", null, x => ConfigPath = x);
            HasRequiredOption("localization=", null, x => LocalizationPath = x);
        }

        private string ConfigPath { get; set; }

        private string LocalizationPath { get; set; }

        public override int Run(string[] remainingArguments)
        {
            _applyBrand.ConfigurationsPath = ConfigPath;
            _applyBrand.LocalizationsPath = LocalizationPath;
            _applyBrand.LoadedFromAssembly = false;

            return 0;
        }
    }
}
