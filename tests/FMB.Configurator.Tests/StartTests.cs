/*
 * Drives the configurator's start and main window from end to end. Each test runs the load and
 * open commands on its arguments, lets the resulting brand fill the dependency container, then
 * acts through MainWindowViewModel. Afterwards it checks the shared CurrentDevice, the resolved
 * configuration provider and the notifications caught from the Messenger. The constructor
 * registers the device and command executor with ResourceLocator before it creates the main
 * window, and Dispose drops the notification subscription so later tests do not collect messages
 * here. Start has to run before a test reads Provider, because only Start registers the brand and
 * sets up the configurator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Branding;
using FMB.Configurator.Container;
using FMB.Configurator.Dallas;
using FMB.Configurator.DeviceInternalStatuses;
using FMB.Configurator.Models;
using FMB.Configurator.Startup;
using FMB.Configurator.Startup.Commands;
using ManyConsole;
using Teltonika.Wpf.Localization;
using UI.Core;
using UI.Core.Communication.Events.Notification;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.EventMessenger;
using UI.Core.Factory.Controls;
using UI.Core.Helpers.Enums;
using Unity;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// The main window's start and wizard, with the brand the start commands fill in, the
    /// container the start sets up and the device stand-in.
    /// </summary>
    [Collection("Global state")]
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Every notification published during the test, in order; tests assert that it is empty or
        /// holds one expected message.
        /// </summary>
        private readonly List<MessageNotificationEventArgs> _messages = new List<MessageNotificationEventArgs>();
        private readonly CurrentDevice _device = new CurrentDevice();
        private readonly CommandExecutor _commandExecutor;
        private readonly MainWindowViewModel _mainWindow;

        public StartTests()
        {
            // The executor gets the same CurrentDevice object that the tests inspect after
            // connecting.
            _commandExecutor = new CommandExecutor { CurrentDevice = _device };
            // Both are registered under these names before MainWindowViewModel is created.
            ResourceLocator.Register("CurrentDevice", _device);
            ResourceLocator.Register("CommandExecutor", _commandExecutor);
            _mainWindow = new MainWindowViewModel();
            // This class's type is the subscription key, and Dispose passes the same key to
            // UnSubscribe.
            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), _messages.Add);
        }

        public void Dispose()
        {
            Messenger.Instance.UnSubscribe<MessageNotificationEventArgs>(GetType());
        }

        /// <summary>
        /// Runs the start's commands on the arguments and sets up the container with their brand.
        /// </summary>
        internal static void Start(params string[] arguments)
        {
            var applyBrand = new ApplyBrand();
            // Both commands write into the same ApplyBrand. With no arguments, the dispatch still
            // runs and the brand keeps its defaults.
            CommandDispatcher.DispatchCommand(new ConsoleCommand[] { new LoadBrandCommand(applyBrand), new OpenCfgCommand(applyBrand) }, arguments);
            applyBrand.SetConfigurationsSettings();
            // The brand is registered as IApplyBrand before SetupConfigurator runs.
            DependencyFactory.Container.RegisterInstance<IApplyBrand>(applyBrand);
            DependencyFactory.SetupConfigurator();
        }

        /// <summary>
        /// The default start registers the Brand assembly's texts. SetStartUp takes WPF's
        /// StartupEventArgs, so its two steps after the commands are called as it calls them.
        /// </summary>
        [Fact]
        public void DefaultStartRegistersTheBrandsTextsWithEnglishAsFallback()
        {
            // A fresh ApplyBrand with no commands run is the default start.
            var startUp = new StartUp(new ApplyBrand());
            // LocalizationsPaths and SetCulture are private, so they are called by reflection, and
            // the paths returned by the first are passed to the second.
            var localizationsPaths = Call(startUp, "LocalizationsPaths");
            Call(startUp, "SetCulture", localizationsPaths);

            // Expecting the English text under lt-LT means the key falls back to English.
            LanguageContext.Default.Culture = CultureInfo.GetCultureInfo("lt-LT");
            try
            {
                Assert.Equal("Settings", "label.settings".Translate());
            }
            finally
            {
                // The culture is global, so it is set back to en-US even if the assertion fails,
                // which keeps later tests' English messages.
                LanguageContext.Default.Culture = CultureInfo.GetCultureInfo("en-US");
            }
        }

        private static object Call(StartUp startUp, string method, params object[] arguments)
        {
            // The flags match only non-public instance methods; a misspelled name makes GetMethod
            // return null and the call throw.
            return typeof(StartUp).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(startUp, arguments);
        }

        /// <summary>
        /// Resolved on every access, so it reflects whatever the last Start registered.
        /// </summary>
        private static IConfigurationProvider Provider => DependencyFactory.Container.Resolve<IConfigurationProvider>();

        [Fact]
        public void OpenCommandOpensItsFileAtStart()
        {
            // A unique file name in the shared data folder keeps runs from reading each other's
            // files.
            var path = Path.Combine(TestEnvironment.DataFolder, Guid.NewGuid().ToString("N") + ".cfg");
            // Semicolon-separated fields: version, hardware version and spec id, then parameter
            // 7002 with value -30.
            File.WriteAllText(path, "Version:1.0.0;HwVersion:TRACKER;SpecId:2;7002:-30");
            // The --cfg option stores the path in the brand, and OpenStartConfiguration then opens
            // that file offline.
            Start("open", "--cfg=" + path);

            _mainWindow.OpenStartConfiguration();

            Assert.Empty(_messages);
            Assert.Equal(ConfigurationType.Offline, _device.ConfigurationType);
            var dallas = new DallasViewModel();
            // The Dallas view is built from the single DallasConfiguration among the generated
            // views, so control 7002 must show the -30 read from the file.
            dallas.CreateControls(Provider.Provide().Value.GeneratedViewsList.OfType<DallasConfiguration>().Single());
            Assert.Equal(-30, dallas.Model.Controls.FindControl(7002).GetModelValue());
        }

        [Fact]
        public void PickedVersionOpensOffline()
        {
            Start();

            // Single throws unless exactly one configuration version exists.
            _mainWindow.OpenOfflineCommand.Execute(Provider.ExistingConfigurationVersions.Single());

            Assert.Equal(ConfigurationType.Offline, _device.ConfigurationType);
            Assert.Equal("TRACKER", _device.FmType);
            Assert.Equal("1.0.0", Provider.Provide().Value.Version);
        }

        [Fact]
        public async Task PickedDeviceConnectsWithItsVersion()
        {
            Start();
            // These are the IMEI and hardware answers the executor gives while the main window
            // connects.
            _commandExecutor.Imei = "000000000000042";
            _commandExecutor.HardwareInfo = new[] { "H3" };

            await _mainWindow.ConnectCommand.ExecuteAsync();

            Assert.Empty(_messages);
            Assert.True(_commandExecutor.Connected);
            Assert.True(_device.Connected);
            Assert.Equal("000000000000042", _device.Imei);
            Assert.True(new HardwareInfoValidator().ContainsKey(0x309U));
            Assert.Equal(ConfigurationType.Device, _device.ConfigurationType);
            Assert.Equal("TRACKER", Provider.Provide().Value.HwVersion);
            Assert.True(_mainWindow.IsEnabled);
        }

        /// <summary>
        /// Two refusals: a device that does not answer, and an answering device whose hardware
        /// version OTHER:1 has no supported configuration for firmware 1.0.0.
        /// </summary>
        [Theory]
        [InlineData(false, "TRACKER:1", "The device does not answer.")]
        [InlineData(true, "OTHER:1", "The device's hardware version OTHER:1 with firmware version 1.0.0 is not supported.")]
        public async Task DeviceThatCannotBeOpenedIsRefused(bool available, string hardwareVersion, string message)
        {
            Start();
            _commandExecutor.Available = available;
            _commandExecutor.HardwareVersion = hardwareVersion;

            await _mainWindow.ConnectCommand.ExecuteAsync();

            // Assert.Single fails on no message or several, so each refusal must post exactly one
            // notification.
            Assert.Equal(message, Assert.Single(_messages).Message);
            Assert.False(_commandExecutor.Connected);
            Assert.Equal(ConfigurationType.None, _device.ConfigurationType);
            // No configuration is left current after a refusal, so Provide reports failure.
            Assert.True(Provider.Provide().IsFailure);
        }

        /// <summary>
        /// The presets dialog's question waits for the answer given in the main window.
        /// </summary>
        [Fact]
        public async Task QuestionIsAnsweredInTheMainWindow()
        {
            Start();
            // The returned task stays incomplete until the question shown in the main window is
            // answered.
            var answer = DependencyFactory.Container.Resolve<IAwaitableCallBackNotification>().Start(NotificationType.YesNo, "Delete the preset?", "Confirmation");
            Assert.Equal((NotificationType.YesNo, "Delete the preset?"), (_mainWindow.Notification.Type, _mainWindow.Notification.Message));
            Assert.False(answer.IsCompleted);

            // Yes completes the task with success and clears the main window's notification.
            _mainWindow.YesCommand.Execute(null);

            Assert.True((await answer).IsSuccess);
            Assert.Null(_mainWindow.Notification);
        }
    }
}
