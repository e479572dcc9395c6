using UI.Core.Interfaces;

namespace FMB.Configurator.IO
{
	/// <summary>
	/// No members of its own; the controls are the I/O items' names and priority controls.
	/// </summary>
	public class IoModel : ConfigurableModelAbstract
	{
	}
}
