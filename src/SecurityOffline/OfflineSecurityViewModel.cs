/*
 * View model for the offline keyword page. CreateControls builds a string dynamic property for the
 * keyword's parameter id, places it in the model and registers it in the shared PropertyVault.
 */
using Configuration.Generator.Shared.XmlModels;
using JetBrains.Annotations;
using Teltonika.Functional;
using UI.Core.Factory;
using UI.Core.Factory.DynamicProperties;
using UI.Core.Interfaces;

namespace FMB.Configurator.SecurityOffline
{
	public class OfflineSecurityViewModel : ConfigurableViewModelAbstract<Keyword, OfflineKeywordModel>
	{

		private OfflineKeywordModel _model;

		public OfflineSecurityViewModel()
		{
			Model = new OfflineKeywordModel();
		}


		public Result CreateControls(Keyword keyword)
		{
			// A new item is created on each call and replaces the default one in the model. Its
			// property is given the keyword's ParameterId as its Id.
			var keywordTrackItem = new KeywordTrackItem
			{
				Keyword = new StringDynamicProperty(160)
				{
					Id = keyword.ParameterId

				}

			};

			Model.KeywordTrackItem = keywordTrackItem;
			// The property is also added to PropertyVault.Default, so the value is reachable there
			// as well as through the model.
			PropertyVault.Default.Add(keywordTrackItem.Keyword);



			return Result.Ok();
		}


		public override sealed OfflineKeywordModel Model
		{
			get => _model;
			set => SetProperty(ref _model, value);
		}

	}
}
