using System.Collections.ObjectModel;
using FMB.Configurator.Events;
using Teltonika.WPF.Base;
using Teltonika.Wpf.Localization;
using UI.Core.EventMessenger;

namespace FMB.Configurator.FloatingComponents.Components.Language
{
    using Settings = FMB.Configurator.Properties.Settings;

    public sealed class LanguageModel : Model
    {
        private ObservableCollection<Language> _languages;
        private int _index;

        public LanguageModel()
        {
            Languages = new ObservableCollection<Language>();
        }

        public ObservableCollection<Language> Languages
        {
            get { return _languages; }
            set { SetProperty(ref _languages, value, () => Languages); }
        }

        /// <summary>
        /// Index into Languages. A value outside that range throws after _index has already been
        /// updated.
        /// </summary>
        public int SelectedCulture
        {
            get { return _index; }
            set
            {
                // Re-selecting the current index is a no-op. This skips the culture switch, the
                // settings write and the view close. The field starts at 0.
                if (_index == value)
                {
                    return;
                }
                _index = value;

                var selectedLanguage = Languages[_index];
                // Changing is raised before the culture switch and Changed after the save, so
                // Changed listeners see the new culture already applied and persisted.
                OnPropertyChanging(() => SelectedCulture);
                LanguageContext.Default.Culture = selectedLanguage.Culture;
                Settings.Default.Locale = selectedLanguage.Culture.Name;
                Settings.Default.Save();
                OnPropertyChanged(() => SelectedCulture);

                // Picking a language closes the floating view.
                Messenger.Instance.Send(new FloatingViewChangeEvent(FloatingComponentType.None));
            }
        }
    }
}
