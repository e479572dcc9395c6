/*
 * Reboots the connected device when the page is initialised, then reports the outcome through the
 * OnReboot event. The steps run in a fixed order: send reboot, disconnect, wait DelayAfterReboot
 * seconds, then reconnect. The first failure stops the sequence, raises a failure notification and
 * reports Failed. When KeywordIsSet is true, reconnection is skipped and Success is reported both
 * to OnReboot subscribers and to the messenger.
 */
using JetBrains.Annotations;
using System;
using System.Threading;
using System.Threading.Tasks;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using Teltonika.WPF.Base.Tools;
using UI.Core;
using UI.Core.Communication.Events;
using UI.Core.Communication.Events.Notification;
using UI.Core.Conventions;
using UI.Core.EventMessenger;


namespace FMB.Configurator.Reboot
{
	public sealed class RebootViewModel : ViewModel
	{
		private readonly ICommunication _commandExecutor;

		/// <summary>
		/// The value is in seconds and is used with TimeSpan.FromSeconds after disconnecting,
		/// before any reconnect attempt.
		/// </summary>
		private const int DelayAfterReboot = 15;

		/// <summary>
		/// This is write-only from outside. It decides whether the sequence ends after the delay or
		/// reconnects.
		/// </summary>
		public bool KeywordIsSet { private get; set; }

		public event EventHandler<RebootEventArgs> OnReboot = delegate { };

		public RebootViewModel()
		{
			_commandExecutor = ResourceLocator.Find<CommandExecutor>("CommandExecutor");
		}

		public override async void OnChangedInit()
		{
			var cts = new CancellationTokenSource();

			Result rebootResult = await _commandExecutor.OnRebootAsyncCommand(cts.Token);

			if (rebootResult.IsFailure)
			{
				Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Failed to reboot, please try again."));
				OnReboot(this, new RebootEventArgs(DeviceRebootState.Failed));
				return;
			}

			// The link is disconnected before waiting so that the reconnect after the delay starts
			// from a closed connection.
			Result disconnectResult = await _commandExecutor.OnDisconnectAsyncCommand(cts.Token);

			if (disconnectResult.IsFailure)
			{
				Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Failed to disconnect, please try again."));
				OnReboot(this, new RebootEventArgs(DeviceRebootState.Failed));
				return;
			}

			await Task.Delay(TimeSpan.FromSeconds(DelayAfterReboot), cts.Token);

			if (KeywordIsSet)
			{
				OnReboot(this, new RebootEventArgs(DeviceRebootState.Success));
				Messenger.Instance.Send(new RebootEventArgs(DeviceRebootState.Success));

				return;
			}

			// The reconnect outcome is mapped to Connected on success, or to a notification and
			// Failed on failure.
			await _commandExecutor.OnConnectAsyncCommand(cts.Token, true).OnSuccess(() =>
			{
				OnReboot(this, new RebootEventArgs(DeviceRebootState.Connected));
			}).OnFailure(() =>
			{
				Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Failed to connect, please try again."));
				OnReboot(this, new RebootEventArgs(DeviceRebootState.Failed));

			});



		}

	}
}
