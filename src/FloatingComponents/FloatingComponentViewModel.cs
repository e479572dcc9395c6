/*
 * Decides which floating panel is open by turning three inputs into a component type and
 * translated title on FloatingComponentModel: view-change events and tooltip help requests from
 * the messenger, and configuration-type changes on the current device. Asking for the panel that
 * is already open closes it, except Help, which stays open so a new tooltip replaces its content.
 * Settings opens only once the configuration provider succeeds, and Help only when there is a help
 * object to show. The settings, language and help view models are created once in the constructor
 * and reused.
 */
using System;
using FMB.Configurator.Container;
using FMB.Configurator.Events;
using FMB.Configurator.FloatingComponents.Components.Help;
using Teltonika.Wpf.Localization;
using FMB.Configurator.FloatingComponents.Components.Info;
using FMB.Configurator.FloatingComponents.Components.Language;
using FMB.Configurator.FloatingComponents.Components.Settings;
using FMB.Configurator.Tooltip.CustomControl;
using Teltonika.WPF.Base;
using UI.Core;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.EventMessenger;
using UI.Core.Factory.Controls;
using Configuration.Generator;
using Teltonika.Functional;
using Unity;

namespace FMB.Configurator.FloatingComponents
{
    /// <summary>
    /// Floating component functions.
    /// </summary>
    public class FloatingComponentViewModel : ViewModel
    {
        private FloatingComponentModel _floatingComponentModel;
        /// <summary>
        /// The constructor subscribes to this device straight away, so it must be found when the
        /// view model is created.
        /// </summary>
        private readonly CurrentDevice _currentDevice = ResourceLocator.Find<CurrentDevice>(nameof(CurrentDevice), false);
        /// <summary>
        /// Resolved from the Unity container at construction, though it is used only when Settings
        /// is requested.
        /// </summary>
        private readonly IConfigurationProvider _configurationProvider = DependencyFactory.Container.Resolve<IConfigurationProvider>();

        public FloatingComponentViewModel()
        {
            _currentDevice.PropertyChanged += CurrentDevice_PropertyChanged;
            SettingsViewModel = new SettingsViewModel();
            LanguageViewModel = new LanguageViewModel();
            HelpViewModel = new HelpViewModel();
            // Every handler writes to this model, so a handler that ran before this line would
            // find it null.
            FloatingComponentModel = new FloatingComponentModel();
            CloseView = new RelayCommand(OnCloseView);
            Messenger.Instance.Subscribe<FloatingViewChangeEvent>(GetType(), OnViewChanged);
            Messenger.Instance.Subscribe<ToolTipEventArgs>(GetType(), OnHelpRequested);
        }

        /// <summary>
        /// Handles device property changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDevice_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of ConfigurationType matters; the ordinal compare against nameof keeps
            // the check in step with the property name.
            if (!string.Equals(e.PropertyName, nameof(CurrentDevice.ConfigurationType), StringComparison.Ordinal)) return;

            // With no configuration loaded the panel closes; the old title is not cleared.
            if (_currentDevice.ConfigurationType == ConfigurationType.None) {
                FloatingComponentModel.CurrentComponentType = FloatingComponentType.None;
            }
        }

        /// <summary>
        /// Floating component model.
        /// </summary>
        public FloatingComponentModel FloatingComponentModel
        {
            get => _floatingComponentModel;
            set => SetProperty(ref _floatingComponentModel, value);
        }

        /// <summary>
        /// Command for closing the floating view.
        /// </summary>
        public RelayCommand CloseView { get;
            private set;
        }

        /// <summary>
        /// Resets component type so floating component view would be closed.
        /// </summary>
        private void OnCloseView()
        {
            FloatingComponentModel.CurrentComponentType = FloatingComponentType.None;
        }

        /// <summary>
        /// Handles event when a request for tooltip help was made.
        /// </summary>
        /// <param name="args"></param>
        private void OnHelpRequested(ToolTipEventArgs args)
        {
            // Set before the change so the Help branch sees it; a null HelpObject still replaces
            // the current one, but then the panel type is left unchanged.
            HelpViewModel.VisibleHelpObject = args.HelpObject;
            OnViewChanged(new FloatingViewChangeEvent(FloatingComponentType.Help));
        }

        /// <summary>
        /// Handles floating view change event.
        /// </summary>
        /// <param name="args"></param>
        private void OnViewChanged(FloatingViewChangeEvent args)
        {
            // Toggle rule, e.g. Settings open and Settings requested gives None and returns; Help
            // is exempt so each tooltip refreshes the open Help panel, and None is exempt so a
            // None request falls through and clears the title.
            if (args.ComponentType == FloatingComponentModel.CurrentComponentType && FloatingComponentModel.CurrentComponentType != FloatingComponentType.None && FloatingComponentModel.CurrentComponentType != FloatingComponentType.Help)
            {
                FloatingComponentModel.CurrentComponentType = FloatingComponentType.None;
                return;
            }
            switch (args.ComponentType)
            {
                case FloatingComponentType.None:
                    FloatingComponentModel.CurrentComponentType = args.ComponentType;
                    FloatingComponentModel.CurrentFloatingComponentName = string.Empty;
                    break;
                case FloatingComponentType.Info:

                    FloatingComponentModel.CurrentComponentType = args.ComponentType;

                    FloatingComponentModel.CurrentFloatingComponentName = LanguageDictionary.Current.Translate("label.info", null, "Info");
                    break;
                case FloatingComponentType.Help:
                    // Without a help object nothing changes, so a Help request from the messenger
                    // opens the panel only after a tooltip has set one.
                    if (HelpViewModel.VisibleHelpObject != null)
                    {
                        FloatingComponentModel.CurrentComponentType = args.ComponentType;
                        FloatingComponentModel.CurrentFloatingComponentName = LanguageDictionary.Current.Translate("label.help", null, "Help");
                    }
                    break;
                case FloatingComponentType.Settings:

                    // Settings opens only if a configuration can be provided; on failure nothing
                    // changes. The panel shows the settings saved.
                    _configurationProvider.Provide().OnSuccess(_ => {
                        // Runs before the type changes, so the settings view model is
                        // reinitialised before anything bound to the type shows it.
                        SettingsViewModel.OnChangedInit();
                        FloatingComponentModel.CurrentComponentType = args.ComponentType;
                        FloatingComponentModel.CurrentFloatingComponentName = LanguageDictionary.Current.Translate("label.settings", null, "Settings");
                    });
                    break;
                case FloatingComponentType.Language:
                    FloatingComponentModel.CurrentComponentType = args.ComponentType;
                    FloatingComponentModel.CurrentFloatingComponentName = LanguageDictionary.Current.Translate("label.language", null, "Language");
                    break;
            }
        }

        /// <summary>
        /// Settings view model.
        /// </summary>
        public SettingsViewModel SettingsViewModel { get; private set; }

        /// <summary>
        /// Language view model.
        /// </summary>
        public LanguageViewModel LanguageViewModel { get; private set; }

        /// <summary>
        /// Help tooltip view model.
        /// </summary>
        public HelpViewModel HelpViewModel { get; private set; }
    }
}
