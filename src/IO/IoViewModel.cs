using System.Linq;
using Configuration.Generator.Shared.XmlModels;
using Teltonika.Functional;
using Teltonika.WPF.Base.Utils;
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;

namespace FMB.Configurator.IO
{
	/// <summary>
	/// The I/O page: for each I/O item that has a priority control, a label of the item's name (and
	/// units) and, after it, that control.
	/// </summary>
	[DynamicContent(typeof(IoView))]
	public class IoViewModel : ConfigurableViewModelAbstract<IoConfiguration, IoModel>
	{
		public IoViewModel()
		{
			Model = new IoModel();
		}

		public sealed override IoModel Model { get; set; }

		/// <summary>
		/// Replaces any earlier controls; it always reports success.
		/// </summary>
		public Result CreateControls(IoConfiguration configuration)
		{
			Model.Controls = Generators.GenerateControls(configuration.IoItems.Where(x => x.PriorityUiControl != null).Select(x => new UiControl
			{
				ControlType = UiControlType.Label, Label = string.IsNullOrEmpty(x.Units) ? x.Name : $"{x.Name} ({x.Units})", NestedControls = { x.PriorityUiControl }
			}));
			return Result.Ok();
		}
	}
}
