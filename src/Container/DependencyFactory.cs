using FMB.Configurator.Branding;
using Unity;

namespace FMB.Configurator.Container
{
    /// <summary>
    /// Holds the container the configurator resolves its services from.
    /// </summary>
    public static class DependencyFactory
    {
        /// <summary>
        /// One container for the whole process, created when the class is first used.
        /// </summary>
        public static IUnityContainer Container { get; } = new UnityContainer();

        /// <summary>
        /// Registers the services. A brand the start has already registered is kept, so the one
        /// the commands filled in is the one handed out.
        /// </summary>
        public static void SetupConfigurator()
        {
            if (!Container.IsRegistered<IApplyBrand>())
            {
                // A singleton, so every resolve shares the brand whose paths the configuration
                // provider reads.
                Container.RegisterSingleton<IApplyBrand, ApplyBrand>();
            }

            // RegisterType without a lifetime gives a new instance on every resolve.
            Container.RegisterType<DeviceInternalStatuses.ResponseMappers.Interfaces.IStatusMapper, DeviceInternalStatuses.ResponseMappers.StatusMapper>();
            Container.RegisterType<DeviceInternalStatuses.ResponseMappers.Interfaces.IInternalStatusesMapper, DeviceInternalStatuses.ResponseMappers.InternalStatusesMapper>();
            Container.RegisterType<DeviceInternalStatuses.ResponseMappers.Interfaces.IDoutsMapper, DeviceInternalStatuses.ResponseMappers.DoutsMapper>();
            Container.RegisterType<DeviceInternalStatuses.ResponseMappers.Interfaces.ISocketsMapper, DeviceInternalStatuses.ResponseMappers.SocketsMapper>();
            Container.RegisterType<DeviceInternalStatuses.ResponseMappers.Interfaces.IBeaconsMapper, DeviceInternalStatuses.ResponseMappers.BeaconsMapper>();
            Container.RegisterType<DeviceInternalStatuses.Beacons.IBeaconParser, DeviceInternalStatuses.Beacons.BeaconParser>();
            Container.RegisterType<DeviceInternalStatuses.ResponseMappers.Interfaces.IIoStatusesMapper, DeviceInternalStatuses.ResponseMappers.IoStatusesMapper>();
            Container.RegisterType<DeviceInternalStatuses.IIoStatusesTypeValidator, DeviceInternalStatuses.IoStatusesTypeValidator>();
            // Built on first resolve from the first family's settings, so FamiliesSettings must be
            // filled by then; with no family the index throws. As a singleton, it does not see
            // later changes to the families.
            Container.RegisterFactory<Configuration.Generator.IConfigurationProvider>(x => new Configuration.Generator.ConfigurationProvider(x.Resolve<IApplyBrand>().FamiliesSettings[0].ConfigurationSettings), FactoryLifetime.Singleton);
            Container.RegisterType<Startup.IOpenConfiguration, Startup.OpenConfiguration>();
            Container.RegisterType<DynamicTable.Presets.IPresetManager, DynamicTable.Presets.PresetManager>();
            // A singleton, so every resolve returns the same notification object.
            Container.RegisterSingleton<UI.Core.Communication.Events.Notification.IAwaitableCallBackNotification, UI.Core.Communication.Events.Notification.AwaitableCallBackNotification>();
            Container.RegisterType<UI.Core.Controls.Dependencies.IVisibilityDependence, UI.Core.Controls.Dependencies.VisibilityDependence>();
        }
    }
}
