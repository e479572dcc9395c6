/*
 * Holds GSM status entries keyed by id and the socket rows, and offers four commands that reset
 * the device's sent and received data and SMS counters. Each command calls the matching
 * IInternalStatus method on the shared command executor. A failure is shown as a notification. On
 * success the matching dictionary entry is zeroed locally and a change is raised for the whole
 * dictionary, without re-reading values from the device.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using UI.Core;
using UI.Core.Communication;
using UI.Core.Communication.Events.Notification;
using UI.Core.EventMessenger;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Gsm
{
    public class GsmViewModel : ViewModel
    {
        private Dictionary<uint, InternalStatus> _internalStatuses;

        private ICollection<SocketsModelBase> _sockets;
        /// <summary>
        /// Resolved by name from ResourceLocator once per instance; the handlers cast it to
        /// IInternalStatus, so the resolved object must implement that interface.
        /// </summary>
        private readonly ICommunication _commandExecutor = ResourceLocator.Find<CommandExecutor>(nameof(CommandExecutor));

        public Dictionary<uint, InternalStatus> InternalStatuses
        {
            get => _internalStatuses;
            set => SetProperty(ref _internalStatuses, value);
        }

        public ICollection<SocketsModelBase> Sockets
        {
            get => _sockets;
            set => SetProperty(ref _sockets, value);
        }

        public AsyncCommand ResetSentData { get; }
        public AsyncCommand ResetReceivedData { get; }
        public AsyncCommand ResetReceivedSms { get; }
        public AsyncCommand ResetSentSms { get; }

        public GsmViewModel()
        {
            ResetSentData = new AsyncCommand(OnResetSentData);
            ResetReceivedData = new AsyncCommand(OnResetReceivedData);
            ResetSentSms = new AsyncCommand(OnResetSentSms);
            ResetReceivedSms = new AsyncCommand(OnResetReceivedSms);
        }

        private async Task OnResetSentData(System.Threading.CancellationToken token)
        {
            // InternalStatuses must be assigned and must hold key 544 before a success arrives, or
            // the update below throws.
            var result = await ((IInternalStatus)_commandExecutor).OnResetSentData(token);
            if (result.IsFailure)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
            }
            else
            {
                InternalStatuses[544u].Value = 0;
                // Setting Value leaves the dictionary reference unchanged, so the property change
                // is raised by hand to make bindings on InternalStatuses re-read it.
                OnPropertyChanged(nameof(InternalStatuses));
            }
        }

        /// <summary>
        /// Same pattern as for sent data; the keys are 545, 546 and 547 for received data, sent SMS
        /// and received SMS.
        /// </summary>
        private async Task OnResetReceivedData(System.Threading.CancellationToken token)
        {
            var result = await ((IInternalStatus)_commandExecutor).OnResetReceivedData(token);
            if (result.IsFailure)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
            }
            else
            {
                InternalStatuses[545u].Value = 0;
                OnPropertyChanged(nameof(InternalStatuses));
            }
        }

        private async Task OnResetSentSms(System.Threading.CancellationToken token)
        {
            var result = await ((IInternalStatus)_commandExecutor).OnResetSentSms(token);
            if (result.IsFailure)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
            }
            else
            {
                InternalStatuses[546u].Value = 0;
                OnPropertyChanged(nameof(InternalStatuses));
            }
        }

        private async Task OnResetReceivedSms(System.Threading.CancellationToken token)
        {
            var result = await ((IInternalStatus)_commandExecutor).OnResetReceivedSms(token);
            if (result.IsFailure)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
            }
            else
            {
                InternalStatuses[547u].Value = 0;
                OnPropertyChanged(nameof(InternalStatuses));
            }
        }
    }
}
