/*
 * Holds the logged-in ids as a dictionary keyed by their one-based position in the device reply,
 * starting empty instead of null.
 */
using System.Collections.Generic;
using UI.Core.Interfaces;

namespace FMB.Configurator.IButtonLogScenario
{
    public class IbuttonLogScenarioModel : ConfigurableModelAbstract
    {
        private Dictionary<int, ulong> _logInIds;

        public IbuttonLogScenarioModel()
        {
            LogInIds = new Dictionary<int, ulong>();
        }

        public Dictionary<int, ulong> LogInIds
        {
            get { return _logInIds; }
            set { SetProperty(ref _logInIds, value); }
        }
    }
}
