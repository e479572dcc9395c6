/*
 * Builds a view's content from a ViewConfiguration: CreateControls copies the orientation and
 * replaces the model's control list with controls generated from the configured UI controls.
 */
using System.Windows.Controls;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using Teltonika.Functional;
using Teltonika.WPF.Base.Utils;
using UI.Core.Conventions;
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;

namespace FMB.Configurator.Generated
{
    [DynamicContent(typeof(GeneratedView))]
    public class GeneratedViewModel : ConfigurableViewModelAbstract<ViewConfiguration, GeneratedModel>
    {
        private Orientation _orientation;
        public Orientation Orientation
        {
            get => _orientation;
            set => SetProperty(ref _orientation, value);
        }
        public GeneratedViewModel()
		{
			Model = new GeneratedModel();
		}
        /// <summary>
        /// Never returns a failed Result; anything GenerateControls throws propagates to the
        /// caller.
        /// </summary>
        public Result CreateControls(ViewConfiguration viewConfiguration)
        {
            Orientation = viewConfiguration.Orientation; 
            Model.Controls = Generators.GenerateControls(viewConfiguration.UiControls);

            return Result.Ok();
        }
        
        /// <summary>
        /// Sealed, so the constructor's assignment always reaches this auto-property.
        /// </summary>
        public sealed override GeneratedModel Model { get; set; }
	}
}
