/*
 * Adds no members, so it holds only what ConfigurableModelAbstract provides.
 */
using UI.Core.Interfaces;

namespace FMB.Configurator.Dallas
{
	public class DallasModel : ConfigurableModelAbstract
	{
	}
}
