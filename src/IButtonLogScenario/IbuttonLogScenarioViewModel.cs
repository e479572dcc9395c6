/*
 * Drives the logged-in id list section. OnInit decides from two device feature flags whether the
 * list is shown, and HaveInfiniteTask follows that decision. InfiniteScan then polls the device
 * for logged-in ids and replaces the model's dictionary each round until cancelled. CreateControls
 * fills the model's controls from the configuration's UI control descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Geofencing;
using log4net;
using Teltonika.Functional;
using UI.Core;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.Interfaces;
using UI.Core.Factory.Controls;
using System.Threading;

namespace FMB.Configurator.IButtonLogScenario
{
    public class IbuttonLogScenarioViewModel : ConfigurableViewModelAbstract<IbuttonLogScenarioConfiguration, IbuttonLogScenarioModel>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IbuttonLogScenarioViewModel));
        private readonly ICommunication _commandExecutor;
        private readonly CurrentDevice _currentDevice;
        private bool _isLoggedIdListVisible;

        public override IbuttonLogScenarioModel Model { get; set; }

        /// <summary>
        /// Signals that InfiniteScan should run as a long-lived loop until cancelled, once OnInit
        /// has found both features that show the list.
        /// </summary>
        public override bool HaveInfiniteTask => IsLoggedIdListVisible;

        public bool IsLoggedIdListVisible
        {
            get { return _isLoggedIdListVisible; }
            set { SetProperty(ref _isLoggedIdListVisible, value); }
        }

        /// <summary>
        /// The wait in milliseconds between polls, used after both successful and failed fetches;
        /// 5000 means one fetch roughly every five seconds plus the fetch time.
        /// </summary>
        public int ScanInterval { get; set; } = 5000;

        public IbuttonLogScenarioViewModel(ICommunication commandExecutor, CurrentDevice currentDevice)
        {
            _commandExecutor = commandExecutor;
            _currentDevice = currentDevice;
            Model = new IbuttonLogScenarioModel();
        }

        /// <summary>
        /// The list is shown only when the status protocol reports LogInList and the
        /// firmware/hardware features include feature 3. If either is missing, three warnings
        /// record both flags and their raw values, and the list is hidden.
        /// </summary>
        public override void OnInit()
        {
            bool statusProtocolHaveLogInList = _currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.LogInList);
            bool configurationAllowsToken = _currentDevice.FwHwFeatures.HasFeature(3);

            if (!configurationAllowsToken || !statusProtocolHaveLogInList)
            {
                Log.Warn($"Device has a {nameof(IbuttonLogScenarioConfiguration)} but doesnt have a one of the features. Id list visibility disabled.");
                Log.Warn($"Status protocol feature {StatusProtocolFeatures.LogInList} - {statusProtocolHaveLogInList}; Cfg feature (3) - {configurationAllowsToken}.");
                Log.Warn($"Status protocol value: {_currentDevice.StatusProtocolFeatures}, Hardware feature value: {string.Join(", ", _currentDevice.FwHwFeatures.Features)}");

                IsLoggedIdListVisible = false;
                return;
            }

            IsLoggedIdListVisible = true;
        }

        /// <summary>
        /// A failed fetch is logged and retried after the same delay rather than ending the loop.
        /// Cancellation during Task.Delay ends the method with a TaskCanceledException instead of a
        /// normal loop exit, since the token is passed to it.
        /// </summary>
        public override async Task InfiniteScan(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var response = await _commandExecutor.GetLoginIds(cancellationToken);

                if (response.IsFailure)
                {
                    Log.Warn("Could not fetch LogIn ids. " + response.Error);
                    await Task.Delay(ScanInterval, cancellationToken).ConfigureAwait(false);
                    continue;
                }

                // Ids are keyed by 1-based position in reply order, e.g. ids [A, B, C] become
                // {1:A, 2:B, 3:C}; an empty reply yields an empty dictionary that still replaces
                // the old one.
                var ids = response.Value.ToList();
                var dictionary = new Dictionary<int, ulong>();

                for (int i = 0; i < ids.Count; i++)
                {
                    dictionary.Add(i + 1, ids[i]);
                }

                // The whole dictionary is swapped rather than edited, because a plain Dictionary
                // raises no change events and only the property setter notifies bindings.
                Model.LogInIds = dictionary;

                Log.Info($"Delaying LogInIds scan for {ScanInterval} ms.");
                await Task.Delay(ScanInterval, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns Ok whenever control generation does not throw.
        /// </summary>
        public Result CreateControls(IbuttonLogScenarioConfiguration configuration)
        {
            Model.Controls = Generators.GenerateControls(configuration.UiControls);
            return Result.Ok();
        }
    }
}
