/*
 * Holds the PIN state of one SIM, chosen by the number passed to the constructor. It covers
 * status, retries left, the active and lock flags, a result message, and the text of the enter,
 * enable, disable and change PIN fields. Through IDataErrorInfo, the indexer sends each PIN field
 * to GetErrorMessage, which checks the SIM state first and the typed text second, and keeps the
 * last message in Error. Reset returns every property except Sim to its default, including the
 * typed PINs.
 */
using System.ComponentModel;
using UI.Core.Helpers;

namespace FMB.Configurator.Security
{
    using Teltonika.WPF.Base;

    public class SimPinModel : Model, IDataErrorInfo
    {
        int _sim;
        bool _showError;
        bool _showSuccess;
        string _message;
        SimStatus _simStatus;
        string _enterPin;
        string _enablePin;
        string _disablePin;
        string _changePin1;
        string _changePin2;
        int _retryLeft;
        bool _active;
        bool _simLockEnabled;

        public SimPinModel(int sim)
        {
            Sim = sim;
        }

        public int Sim
        {
            get => _sim;
            set => SetProperty(ref _sim, value);
        }

        public bool ShowError
        {
            get => _showError;
            set => SetProperty(ref _showError, value);
        }

        public bool ShowSuccess
        {
            get => _showSuccess;
            set => SetProperty(ref _showSuccess, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public SimStatus SimStatus
        {
            get => _simStatus;
            set => SetProperty(ref _simStatus, value);
        }

        public string EnterPin
        {
            get => _enterPin;
            set => SetProperty(ref _enterPin, value);
        }

        public string EnablePin
        {
            get => _enablePin;
            set => SetProperty(ref _enablePin, value);
        }

        public string DisablePin
        {
            get => _disablePin;
            set => SetProperty(ref _disablePin, value);
        }

        public string ChangePin1
        {
            get => _changePin1;
            set => SetProperty(ref _changePin1, value);
        }

        public string ChangePin2
        {
            get => _changePin2;
            set => SetProperty(ref _changePin2, value);
        }

        public int RetryLeft
        {
            get => _retryLeft;
            set => SetProperty(ref _retryLeft, value);
        }

        public bool Active
        {
            get => _active;
            set => SetProperty(ref _active, value);
        }

        public bool SimLockEnabled
        {
            get => _simLockEnabled;
            set => SetProperty(ref _simLockEnabled, value);
        }

        public void Reset()
        {
            SimStatus = null;
            EnablePin = null;
            EnterPin = null;
            DisablePin = null;
            ChangePin1 = null;
            ChangePin2 = null;
            RetryLeft = 0;
            Active = false;
            ShowError = false;
            ShowSuccess = false;
            Message = null;
            SimLockEnabled = false;
        }

        /// <summary>
        /// Any other name, Sim included, gets no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(EnterPin):
                        return GetErrorMessage(columnName, EnterPin);
                    case nameof(EnablePin):
                        return GetErrorMessage(columnName, EnablePin);
                    case nameof(DisablePin):
                        return GetErrorMessage(columnName, DisablePin);
                    case nameof(ChangePin1):
                        return GetErrorMessage(columnName, ChangePin1);
                    case nameof(ChangePin2):
                        return GetErrorMessage(columnName, ChangePin2);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure wins: empty text, inactive SIM,
        /// too few retries, status, format, then length. For example, with Active true, RetryLeft 3
        /// and status Working, "12a4" gives "Only numbers are allowed" and "123" gives "PIN too
        /// short".
        /// </summary>
        private string GetErrorMessage(string columnName, string columnValue)
        {
            if (string.IsNullOrEmpty(columnValue))
            {
                Error = null;
                return Error;
            }

            if (!Active)
            {
                Error = "SIM is not active";
                return Error;
            }

            // RetryLeft 0 and 1 both show "1 attempt left". After Reset, RetryLeft is 0, so every
            // non-empty field fails here until the count is set again.
            if (RetryLeft < 2)
            {
                Error = "1 attempt left";
                return Error;
            }

            // Every PIN field except EnterPin also needs SimStatus to be SimStatus.Working.
            if (!string.Equals(columnName, nameof(EnterPin), System.StringComparison.Ordinal) && SimStatus != SimStatus.Working)
            {
                Error = "SIM not ready";
                return Error;
            }

            int check;
            // Digits only: no sign or whitespace, e.g. "-123" is refused, and digit strings beyond
            // the int range, e.g. "99999999999", are refused too.
            if (!int.TryParse(columnValue, System.Globalization.NumberStyles.None, null, out check))
            {
                Error = "Only numbers are allowed";
                return Error;
            }

            // Length counts characters, so "0000" passes and "012" fails. No maximum length is
            // checked here.
            if (columnValue.Length < 4)
            {
                Error = "PIN too short";
                return Error;
            }

            return null;
        }

        /// <summary>
        /// Holds the last message from GetErrorMessage for any field, or null after an empty field.
        /// A non-empty field that passes every check leaves it as it was.
        /// </summary>
        public string Error { get; private set; }
    }
}
