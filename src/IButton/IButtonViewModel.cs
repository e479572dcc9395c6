/*
 * Builds the iButton configuration screen: the constructor gives the view model a fresh model, and
 * CreateControls later fills that model's controls from the loaded configuration's UI control
 * description.
 */
namespace FMB.Configurator.IButton
{
    using Configuration.Generator.Shared.XmlModels;
    using Teltonika.Functional;
    using UI.Core.Factory.Controls;
    using UI.Core.Interfaces;

    public class IButtonViewModel : ConfigurableViewModelAbstract<IbuttonConfiguration, IButtonModel>
    {
        private IButtonModel _model;

        public IButtonViewModel()
        {
            // Setting the model here lets CreateControls run right after construction without a
            // null model.
            Model = new IButtonModel();
        }

        public sealed override IButtonModel Model
        {
            get { return _model; }
            set { SetProperty(ref _model, value, "Model"); }
        }

        /// <summary>
        /// Create dynamic UI from xml provided by loaded configuration.
        /// </summary>
        /// <param name="configuration">Loaded iButton configuration.</param>
        /// <returns>Result Ok on success.</returns>
        public Result CreateControls(IbuttonConfiguration configuration)
        {
            // Each call replaces the whole control set rather than merging with earlier controls.
            Model.Controls = Generators.GenerateControls(configuration.UiControls);
            return Result.Ok();
        }
    }
}
