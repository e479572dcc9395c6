using FMB.Configurator.Branding;
using Unity;

namespace FMB.Configurator.Container
{
    /// <summary>
    /// Holds the container the configurator resolves its services from.
    /// </summary>
    public static class DependencyFactory
    {
        public static IUnityContainer Container { get; } = new UnityContainer();

        /// <summary>
        /// Registers the services. A brand the start has already registered is kept, so the one
        /// the commands filled in is the one handed out.
        /// </summary>
        public static void SetupConfigurator()
        {
            if (!Container.IsRegistered<IApplyBrand>())
            {
                Container.RegisterSingleton<IApplyBrand, ApplyBrand>();
            }
        }
    }
}
