/*
 * Builds the application's menu from the configuration the provider returns, yielding one MenuItem
 * per section whose view model built its controls successfully. GenerateConfiguration is an
 * iterator, so nothing runs until the caller enumerates it. The closing steps that assign rules,
 * commit pending property changes and unregister unbound messages run only once the whole sequence
 * has been read. A failed provider result yields an empty sequence and skips those steps as well.
 * The connected device's configuration type and features decide which fixed items appear and
 * whether they are visible.
 */
using FMB.Configurator.Bluetooth;
using FMB.Configurator.Bluetooth40;
using FMB.Configurator.Container;
using FMB.Configurator.Dallas;
using FMB.Configurator.DataAcquisition;
using FMB.Configurator.Generated;
using FMB.Configurator.Geofencing;
using FMB.Configurator.IButton;
using FMB.Configurator.IButtonLogScenario;
using FMB.Configurator.IO;
using FMB.Configurator.Rs232Rs485;
using FMB.Configurator.Security;
using FMB.Configurator.SecurityOffline;
using UI.Core;
using UI.Core.MVVM;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using System.Collections.Generic;
using System.Windows;
using UI.Core.Conventions;
using UI.Core.Controls;
using UI.Core.Controls.Dependencies;
using UI.Core.Factory;
using UI.Core.Shared.Core;
using Unity;
using Unity.Resolution;
using UI.Core.Device;
using UI.Core.EventMessenger;

namespace FMB.Configurator.Menu
{
    public sealed class MenuGenerator
    {
        /// <summary>
        /// The device and both services are looked up when the generator is constructed, so they
        /// must already be registered at that point.
        /// </summary>
        private readonly CurrentDevice _currentDevice = ResourceLocator.Find<CurrentDevice>("CurrentDevice");

        private readonly IConfigurationProvider _configurationProvider =
            DependencyFactory.Container.Resolve<IConfigurationProvider>();
        
        private readonly IVisibilityDependence _visibilityDependence = DependencyFactory.Container.Resolve<IVisibilityDependence>();

        /// <summary>
        /// Item order is fixed: status first, then security when it applies, then the configured
        /// sections sorted by id.
        /// </summary>
        public IEnumerable<MenuItem> GenerateConfiguration()
        {
            var result = _configurationProvider.Provide();
            if (result.IsFailure)
            {
                yield break;
            }

            var config = result.Value;
            // The status item is always yielded, but it is visible only for a connected device
            // whose features report statuses; otherwise it is collapsed.
            var statusesItem = new MenuItem("Status", new DeviceInternalStatuses.DeviceInternalStatusesViewModel(), _currentDevice.ConfigurationType == ConfigurationType.Device && _currentDevice.DeviceFeatures.Statuses() ? Visibility.Visible : Visibility.Collapsed, DependOn.Hardware);
            yield return statusesItem;
            // A connected device gets the online security page. Without one, security is built
            // offline from the configuration keyword, and no security item appears when that
            // keyword is null or its controls fail to build.
            if (_currentDevice.ConfigurationType == ConfigurationType.Device)
            {
                // Inside this branch the condition is already true, so the item is always visible.
                var securityItem = new MenuItem("Security", new SecurityViewModel(), _currentDevice.ConfigurationType == ConfigurationType.Device ? Visibility.Visible : Visibility.Collapsed, DependOn.Hardware);
                yield return securityItem;
            }
            // If we don't have connection to device we can't read configuration
            else if (config.Keyword != null)
            {
                var offlineSecurityViewModel = new OfflineSecurityViewModel();
                var securityCreateResult = offlineSecurityViewModel.CreateControls(config.Keyword);
                if (securityCreateResult.IsSuccess)
                {
                    var securityItem = new MenuItem("Security", offlineSecurityViewModel);
                    yield return securityItem;
                }
            }

            var configViewList = config.GeneratedViewsList;
            // Sorting happens in place, so the list held by the configuration is reordered as
            // well. Ids in ascending order give the menu order, e.g. ids 5, 2, 9 become 2, 5, 9.
            configViewList.Sort((a, b) => a.Id.CompareTo(b.Id));
            // Each view is tested against the known configuration types in the order below, and
            // only the first matching branch runs. A view whose controls fail to build gets no
            // menu item.
            foreach (ViewConfigurationBase view in configViewList)
            {
                if (view is IbuttonLogScenarioConfiguration ibuttonlogScenarioConfiguration)
                {
                    // This view model comes from the container, with its commandExecutor and
                    // currentDevice constructor arguments overridden by the shared instances from
                    // the resource locator.
                    var ibuttonLogScenarioViewModel = DependencyFactory.Container.Resolve<IbuttonLogScenarioViewModel>(
                        new ParameterOverride("commandExecutor", ResourceLocator.Find<CommandExecutor>("CommandExecutor")),
                        new ParameterOverride("currentDevice", ResourceLocator.Find<CurrentDevice>("CurrentDevice")));
                    var createResult = ibuttonLogScenarioViewModel.CreateControls(ibuttonlogScenarioConfiguration);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, ibuttonLogScenarioViewModel);
                        // Each item is passed to the visibility service together with the
                        // configuration it came from, before the item is yielded.
                        _visibilityDependence.OnMenuItem(ibuttonlogScenarioConfiguration, item);
                        yield return item;
                    }
                }
                else if (view is GeofencingConfiguration geofencingConfiguration)
                {
                    var geoFencingVM = new GeofencingViewModel();
                    var createResult = geoFencingVM.CreateControls(geofencingConfiguration);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, geoFencingVM);
                        _visibilityDependence.OnMenuItem(geofencingConfiguration, item);
                        yield return item;
                    }
                }
                else if (view is BluetoothConfiguration bluetoothConfiguration)
                {
                    var bluetoothVm = new BluetoothViewModel();
                    var createResult = bluetoothVm.CreateControls(bluetoothConfiguration);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, bluetoothVm);
                        _visibilityDependence.OnMenuItem(bluetoothConfiguration, item);
                        yield return item;
                    }
                }
                else if (view is Bluetooth40Configuration bluetooth40Configuration)
                {
                    var bluetooth40Vm = new Bluetooth40ViewModel();
                    var createResult = bluetooth40Vm.CreateControls(bluetooth40Configuration);
                    if (createResult.IsSuccess)
                    {
                        // This section is visible in offline mode, or on a device whose features
                        // include Feature.Fw; otherwise it is collapsed.
                        var item = new MenuItem(
                            view.Name, 
                            bluetooth40Vm,
                            _currentDevice.ConfigurationType == ConfigurationType.Offline || _currentDevice.FwHwFeatures.HasFeature(Feature.Fw)
                                ? Visibility.Visible
                                : Visibility.Collapsed, 
                            DependOn.Hardware);
                        _visibilityDependence.OnMenuItem(bluetooth40Configuration, item);
                        yield return item;
                    }
                }
                else if (view is IoConfiguration ioConfiguration)
                {
                    var ioVm = new IoViewModel();
                    var createResult = ioVm.CreateControls(ioConfiguration);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, ioVm);
                        _visibilityDependence.OnMenuItem(ioConfiguration, item);
                        yield return item;
                    }
                }
                else if (view is DallasConfiguration dallasConfiguration)
                {
                    var dallasVm = new DallasViewModel();
                    var createResult = dallasVm.CreateControls(dallasConfiguration);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, dallasVm);
                        _visibilityDependence.OnMenuItem(dallasConfiguration, item);
                        yield return item;
                    }
                }
                else if (view is Rs232Rs485Configuration rs232)
                {
                    var rsVm = new Rs232Rs485ViewModel();
                    var createResult = rsVm.CreateControls(rs232);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, rsVm);
                        _visibilityDependence.OnMenuItem(rs232, item);
                        yield return item;
                    }
                }
                else if (view is DataAcquisitionConfiguration dataAcquisitionConfiguration)
                {
                    var dataAcquisitionVm = new DataAcquisitionViewModel();
                    var createResult = dataAcquisitionVm.CreateControls(dataAcquisitionConfiguration);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, dataAcquisitionVm);
                        _visibilityDependence.OnMenuItem(dataAcquisitionConfiguration, item);
                        yield return item;
                    }
                }
                else if (view is IbuttonConfiguration ibuttonConfiguration)
                {
                    var iButtonVm = new IButtonViewModel();
                    var createResult = iButtonVm.CreateControls(ibuttonConfiguration);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, iButtonVm);
                        _visibilityDependence.OnMenuItem(ibuttonConfiguration, item);
                        yield return item;
                    }
                }
                else
                {
                    // Any view not matched above is treated as a plain ViewConfiguration that also
                    // implements IVisibilityConfiguration. A view of any other type would throw
                    // InvalidCastException at these casts.
                    var generated = new GeneratedViewModel();
                    var createResult = generated.CreateControls((ViewConfiguration)view);
                    if (createResult.IsSuccess)
                    {
                        var item = new MenuItem(view.Name, generated);
                        _visibilityDependence.OnMenuItem((IVisibilityConfiguration)view, item);
                        yield return item;
                    }
                }
            }

            // Let's assign rules only when everything is fully constructed
            PropertyVault.Default.AssignRules(config.RulesConfiguration.Rules);
            // Commit all pending changed so that dependencies are populated when binding security
            PropertyVault.Default.CommitAll();
            // Unregister all unbinded messaegs so that memory leak and ghost messages are prevented
            Messenger.Instance.UnRegisterUnbinded();
        }
    }
}
