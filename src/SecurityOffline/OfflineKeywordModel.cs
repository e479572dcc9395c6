/*
 * Model for the offline security page. It holds one KeywordTrackItem, whose Keyword dynamic
 * property carries the keyword value, and replacing either one notifies bound views through
 * SetProperty.
 */
using Configuration.Generator.Shared.XmlModels;
using JetBrains.Annotations;
using Teltonika.WPF.Base;
using UI.Core.Factory;
using UI.Core.Factory.DynamicProperties;
using UI.Core.Interfaces;


namespace FMB.Configurator.SecurityOffline
{
	public class OfflineKeywordModel : ConfigurableModelAbstract
	{
		private KeywordTrackItem _keywordTrackItem;

		public OfflineKeywordModel()
		{
			// A default item exists before CreateControls supplies one with a real property, so
			// bindings have a non-null target.
			KeywordTrackItem = new KeywordTrackItem();
		}

		public KeywordTrackItem KeywordTrackItem
		{
			get => _keywordTrackItem;
			set => SetProperty(ref _keywordTrackItem, value);
		}

	}

	public class KeywordTrackItem : Model
	{
		private StringDynamicProperty _keyword;

		public StringDynamicProperty Keyword
		{
			get => _keyword;
			set => SetProperty(ref _keyword, value);
		}

	
	}


}
