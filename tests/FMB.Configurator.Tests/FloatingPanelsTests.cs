/*
 * Checks that the Language and Settings panels persist their choices into ProgramSettings and
 * close themselves by sending a FloatingViewChangeEvent. The constructor subscribes a list to that
 * event and to notifications, so each test can assert what was sent and in which order. Dispose
 * unsubscribes and saves the locale back as en-US and the folders as empty, since ProgramSettings
 * is saved and outlives the test. Each test reloads the settings and opens a new view model to
 * show the values were saved, not just held in memory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configuration.Generator;
using FMB.Configurator.Container;
using FMB.Configurator.Events;
using FMB.Configurator.FloatingComponents.Components.Language;
using FMB.Configurator.FloatingComponents.Components.Settings;
using FMB.Configurator.LoadSettings;
using Teltonika.Wpf.Localization;
using UI.Core.Communication.Events.Notification;
using UI.Core.EventMessenger;
using UI.Core.Helpers.Enums;
using Unity;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// The Language and Settings panels. The floating view that opens and closes them holds the
    /// Help panel's WPF property and does not load here.
    /// </summary>
    [Collection("Global state")]
    public class FloatingPanelsTests : IDisposable
    {
        /// <summary>
        /// Settings keys that Dispose blanks and saves, so paths written by a saved Settings panel
        /// do not reach later tests.
        /// </summary>
        private static readonly string[] SavedFolders = { "DownloadedCertificatesSaveDir", "LogCaptureDumpDir", "AccCaptureDir", "PresetsDir" };
        private readonly List<object> _sent = new List<object>();

        public FloatingPanelsTests()
        {
            // GetType() is the subscriber key that Dispose uses to remove both handlers.
            Messenger.Instance.Subscribe<FloatingViewChangeEvent>(GetType(), _sent.Add);
            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), _sent.Add);
        }

        public void Dispose()
        {
            Messenger.Instance.UnSubscribe<FloatingViewChangeEvent>(GetType());
            Messenger.Instance.UnSubscribe<MessageNotificationEventArgs>(GetType());
            LanguageContext.Default.Culture = CultureInfo.GetCultureInfo("en-US");
            SecurityTests.ProgramSettings["Locale"] = "en-US";
            foreach (var folder in SavedFolders)
            {
                SecurityTests.ProgramSettings[folder] = "";
            }

            SecurityTests.ProgramSettings.Save();
        }

        [Fact]
        public void LanguageSwitchSavesTheLocale()
        {
            // Both cultures are registered so LanguageViewModel offers them; SelectedCulture is an
            // index into Languages, not a culture.
            LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo("en-US"), new LanguageDictionary());
            LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo("de-DE"), new LanguageDictionary());
            var model = new LanguageViewModel().LanguageModel;
            Assert.Equal("en-US", model.Languages[model.SelectedCulture].Culture.Name);

            model.SelectedCulture = model.Languages.IndexOf(model.Languages.Single(x => x.Culture.Name == "de-DE"));

            Assert.Equal("de-DE", LanguageContext.Default.Culture.Name);
            // Choosing a language sends exactly one event, and its None type closes the floating
            // panel.
            Assert.Equal(FloatingComponentType.None, Assert.IsType<FloatingViewChangeEvent>(Assert.Single(_sent)).ComponentType);
            SecurityTests.ProgramSettings.Reload();
            var reopened = new LanguageViewModel().LanguageModel;
            Assert.Equal("de-DE", reopened.Languages[reopened.SelectedCulture].Culture.Name);
        }

        [Fact]
        public void SettingsSaveWritesTheSettingsAndTheLoadSettings()
        {
            StartTests.Start();
            // The load settings below are keyed by version, hardware and spec id: "1.0.0",
            // "TRACKER", 2.
            DependencyFactory.Container.Resolve<IConfigurationProvider>().SetCurrentConfigurationByIdentity("tracker-1", new FwHwFeatures());
            // The main window adds the load settings of the configuration it opens, once.
            if (SettingsHelper.GetLoadFileName("1.0.0", "TRACKER", 2) == null)
            {
                SettingsHelper.InitializeLoadSettings("1.0.0", "TRACKER", 2);
            }

            var settings = new SettingsViewModel();
            settings.OnChangedInit();
            settings.SettingsModel.LogCaptureDir = "/captures";
            settings.SettingsModel.LoadDefaultConfigurationState = (int)LoadType.LoadFromFile;
            settings.SettingsModel.LoadDefaultConfigurationFilePath = "/files/device.cfg";

            settings.SaveSettings.Execute(null);

            // The success notification comes before the close event, and the indexes check that
            // order.
            Assert.Equal(NotificationType.Success, Assert.IsType<MessageNotificationEventArgs>(_sent[0]).Type);
            Assert.Equal(FloatingComponentType.None, Assert.IsType<FloatingViewChangeEvent>(_sent[1]).ComponentType);
            SecurityTests.ProgramSettings.Reload();
            // LoadDefaultConfigurationState is saved as the load type of that version, hardware
            // and spec id.
            Assert.Equal(LoadType.LoadFromFile, SettingsHelper.GetLoadType("1.0.0", "TRACKER", 2));
            var reopened = new SettingsViewModel();
            reopened.OnChangedInit();
            Assert.Equal(("/captures", "/files/device.cfg"), (reopened.SettingsModel.LogCaptureDir, reopened.SettingsModel.LoadDefaultConfigurationFilePath));
        }
    }
}
