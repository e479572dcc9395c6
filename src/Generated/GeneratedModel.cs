/*
 * Concrete model for generated views; adds nothing to ConfigurableModelAbstract.
 */
using Configuration.Generator.Shared.XmlModels;
using UI.Core.Interfaces;

namespace FMB.Configurator.Generated
{
    public class GeneratedModel : ConfigurableModelAbstract
    {
    }
}
