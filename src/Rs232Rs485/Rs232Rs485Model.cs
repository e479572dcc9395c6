/*
 * Model for the RS232/RS485 page. It adds nothing to ConfigurableModelAbstract.
 */
using Configuration.Generator.Shared.XmlModels;
using UI.Core.Interfaces;

namespace FMB.Configurator.Rs232Rs485
{
	public class Rs232Rs485Model : ConfigurableModelAbstract
	{


	}
}
