using System.Collections.Generic;
using System.Collections.ObjectModel;
using Configuration.Generator;
using Teltonika.WPF.Base;

namespace FMB.Configurator.ConfiguratorWizard
{
    /// <summary>
    /// Object ja aprasanti kategorija(grupe, tipa), i kuria prikeliami offline kalibravimai.
    /// </summary>
    public class OfflineConfigurationGroup : Model
    {
        /// <summary>
        /// Kategorijos, tipo pavadinimas.
        /// </summary>
        private string _type;

        /// <summary>
        /// Tiesioginis nuskaitytu offline kalibravimu saraso prijungimas.
        /// </summary>
        private ObservableCollection<ExistingConfigurationVersion> _offlineCollection;

        /// <summary>
        /// Kategorijos tipo pavadinimas.
        /// </summary>
        public string Type
        {
            // Display name of the group; compared case-insensitively with "home" by the group
            // template selector.
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        /// <summary>
        /// Offline kalibravimu saraso, kurie atitinka pasirinkta tipu/kategorija, atvaizdavimas.
        /// </summary>
        public ObservableCollection<ExistingConfigurationVersion> OfflineCollection
        {
            get { return _offlineCollection; }
            set { SetProperty(ref _offlineCollection, value); }
        }

        /// <summary>
        /// Konstruktorius, kuris uzpildo tipa ir tiesioginio offline saraso reiksmes.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="offlineCollection"></param>
        public OfflineConfigurationGroup(string type, IEnumerable<ExistingConfigurationVersion> offlineCollection)
        {
            // Setting through the properties raises change notifications, so bindings see the
            // initial values.
            Type = type;
            // The source is copied into a new collection, so later changes to the passed sequence
            // are not reflected; a null sequence throws here.
            OfflineCollection = new ObservableCollection<ExistingConfigurationVersion>(offlineCollection);
        }
    }
}
