/*
 * Empty configurable model that holds the iButton view model's generated controls.
 */
namespace FMB.Configurator.IButton
{
    using UI.Core.Interfaces;

    public class IButtonModel : ConfigurableModelAbstract
    {
        public IButtonModel()
        {
        }
    }
}
