using Configuration.Generator.Shared.XmlModels;
using Teltonika.Functional;
using Teltonika.WPF.Base.Utils;
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;

namespace FMB.Configurator.Dallas
{
	/// <summary>
	/// The Dallas temperature sensors page; its controls come from the configuration.
	/// </summary>
	[DynamicContent(typeof(DallasView))]
	public class DallasViewModel : ConfigurableViewModelAbstract<DallasConfiguration, DallasModel>
	{
		public DallasViewModel()
		{
			Model = new DallasModel();
		}

		public sealed override DallasModel Model { get; set; }

		/// <summary>
		/// Replaces any earlier controls; it always reports success.
		/// </summary>
		public Result CreateControls(DallasConfiguration configuration)
		{
			Model.Controls = Generators.GenerateControls(configuration.UiControls);
			return Result.Ok();
		}
	}
}
