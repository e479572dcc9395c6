using System.Reflection;
using System.Windows;
using FMB.Configurator.AssignableSensors.CustomControl;
using FMB.Configurator.Branding;
using FMB.Configurator.Container;
using FMB.Configurator.Logging;
using FMB.Configurator.Startup;
using log4net;
using log4net.Config;
using ManyConsole;
using UI.Core;
using UI.Core.Device;
using Unity;

namespace FMB.Configurator
{
    /// <summary>
    /// The start: logging, the brand and its commands, the container and the localizations, the
    /// shared resources and the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()));

            // The brand the commands fill in is the one the container hands out.
            var applyBrand = new ApplyBrand();
            DependencyFactory.Container.RegisterInstance<IApplyBrand>(applyBrand);
            var startUp = new StartUp(applyBrand);
            try
            {
                startUp.SetStartUp(e);
            }
            catch (ConsoleHelpAsException exception)
            {
                // A mistyped command is told to the user; the program then starts without one.
                MessageBox.Show(exception.Message);
                startUp.SetStartUp();
            }
            LogCleanup.Perform();

            // The shared resources, before anything looks them up; the device is the stand-in.
            var currentDevice = new CurrentDevice();
            ResourceLocator.Register("CurrentDevice", currentDevice);
            ResourceLocator.Register("CommandExecutor", new CommandExecutor { CurrentDevice = currentDevice });
            ResourceLocator.Register("AssignableSensorsCollection", new AssignableSensorsCollection());
            ResourceLocator.Register("ViewModelLocator", new ViewModelLocator());
            new MainWindow().Show();
        }
    }
}
