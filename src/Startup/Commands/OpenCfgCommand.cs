/*
 * Defines the open command, whose required cfg option names a configuration file. Run hands that
 * path to IApplyBrand as ConfigurationFilePath and returns 0.
 */
using FMB.Configurator.Branding;
using ManyConsole;

namespace FMB.Configurator.Startup.Commands
{
    public class OpenCfgCommand : ConsoleCommand
    {
        private readonly IApplyBrand _applyBrand;

        public OpenCfgCommand(IApplyBrand applyBrand)
        {
            _applyBrand = applyBrand;
            IsCommand("open", "");

            HasRequiredOption("cfg=", null, x => CfgPath = x);
        }

        private string CfgPath { get; set; }

        public override int Run(string[] remainingArguments)
        {
            _applyBrand.ConfigurationFilePath = CfgPath;

            return 0;
        }
    }
}
