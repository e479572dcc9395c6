/*
 * Checks that each configurator page's view model builds its controls from a configuration and
 * reacts to edits and to data polled from the device. One shared control list feeds the iButton,
 * Dallas and Bluetooth pages, which must all produce the same flattened controls. The IO and data
 * acquisition pages are checked for labels, row names and validation. The iButton log scenario and
 * RS232/RS485 pages start a background poll with OnChangedInit and stop it with OnChangeCleanup,
 * and the tests change the CommandExecutor's answers while that poll runs. The class is in the
 * "Global state" collection because ResourceLocator registrations are process-wide, and xUnit does
 * not run tests of one collection in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.AssignableSensors.CustomControl;
using FMB.Configurator.Bluetooth;
using FMB.Configurator.Dallas;
using FMB.Configurator.DataAcquisition;
using FMB.Configurator.IButton;
using FMB.Configurator.IButtonLogScenario;
using FMB.Configurator.IO;
using FMB.Configurator.Rs232Rs485;
using UI.Core;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.Factory.Controls;
using UI.Core.Helpers.Enums;
using Xunit;

namespace FMB.Configurator.Tests
{
    [Collection("Global state")]
    public class PagesTests
    {
        /// <summary>
        /// Checks the condition every 10 ms, up to 500 times, so it gives up after about five
        /// seconds without throwing. The caller's next assertion then reports the failure.
        /// </summary>
        internal static async Task WaitUntil(Func<bool> condition)
        {
            for (var i = 0; i < 500 && !condition(); i++)
            {
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// Five top-level entries, one of them a label that nests a DoubleUpDown, so a page that
        /// flattens nesting yields six controls. Parameter 5 has no DefaultValue, which shows how a
        /// missing default reads back.
        /// </summary>
        private static List<UiControl> UiControls()
        {
            return new List<UiControl>
            {
                new UiControl { ParameterId = 1, ControlType = UiControlType.TextBox, DefaultValue = "server" },
                new UiControl { ParameterId = 2, ControlType = UiControlType.IntegerUpDown, DefaultValue = "5" },
                new UiControl
                {
                    ControlType = UiControlType.Label, Label = "Limits",
                    NestedControls = { new UiControl { ParameterId = 3, ControlType = UiControlType.DoubleUpDown, DefaultValue = "1.5" } }
                },
                new UiControl { ParameterId = 4, ControlType = UiControlType.StateSwitch, DefaultValue = "1" },
                new UiControl { ParameterId = 5, ControlType = UiControlType.ComboBox }
            };
        }

        [Fact]
        public void PagesAreBuiltFromTheirConfiguration()
        {
            var iButton = new IButtonViewModel();
            iButton.CreateControls(new IbuttonConfiguration { UiControls = UiControls() });
            var dallas = new DallasViewModel();
            dallas.CreateControls(new DallasConfiguration { UiControls = UiControls() });
            var bluetooth = new BluetoothViewModel();
            bluetooth.CreateControls(new BluetoothConfiguration { UiControls = UiControls() });

            // The same expectations hold for all three pages, which shows they build controls in
            // the same way.
            foreach (var controls in new[] { iButton.Model.Controls, dallas.Model.Controls, bluetooth.Model.Controls })
            {
                // The nested DoubleUpDown comes right after its Label, so nested controls are
                // placed in line after their parent rather than at the end.
                Assert.Equal(new[] { typeof(TextBoxControl), typeof(IntegerUpDownControl), typeof(LabelControl), typeof(DoubleUpDownControl), typeof(StateSwitchControl), typeof(ComboBoxControl) },
                    controls.Select(x => x.GetType()));
                Assert.Equal("Limits", controls[2].Label);
                // Defaults come back as typed values: "5" as int 5, "1.5" as double 1.5, and the
                // StateSwitch "1" as int 1. The ComboBox with no default reads 0. FindControl
                // looks controls up by parameter id, including the nested one.
                Assert.Equal(new object[] { "server", 5, 1.5, 1, 0 }, new[] { 1, 2, 3, 4, 5 }.Select(x => controls.FindControl(x).GetModelValue()));
            }
        }

        [Fact]
        public void IoPageShowsTheNameAndPriorityControlOfEachItemThatHasOne()
        {
            var viewModel = new IoViewModel();
            viewModel.CreateControls(new IoConfiguration
            {
                IoItems =
                {
                    new IoItem { IoId = 239, Name = "Ignition", PriorityUiControl = new UiControl { ParameterId = 50000, ControlType = UiControlType.StateSwitch, DefaultValue = "1" } },
                    new IoItem { IoId = 240, Name = "Movement" },
                    new IoItem { IoId = 66, Name = "External voltage", Units = "mV", PriorityUiControl = new UiControl { ParameterId = 50010, ControlType = UiControlType.StateSwitch } }
                }
            });

            var controls = viewModel.Model.Controls;
            // Only the two items with a PriorityUiControl appear, each as a name row and then an
            // unlabeled control. "Movement" has no such control and produces nothing. Units are
            // added in parentheses after the name.
            Assert.Equal(new[] { "Ignition", null, "External voltage (mV)", null }, controls.Select(x => x.Label));
            // The control after each name row carries the parameter id of that item's priority
            // control.
            Assert.Equal(new[] { 50000, 50010 }, new[] { controls[1], controls[3] }.Select(x => x.Property.Id));
            Assert.Equal(1, controls[1].GetModelValue());
        }

        /// <summary>
        /// CreateControls wires each cell's visibility rules through WPF's Visibility, so the cell is
        /// placed in its row here as CreateControls places it.
        /// </summary>
        [Fact]
        public void DataAcquisitionCellOutOfItsRangeKeepsTheUserOnThePage()
        {
            var viewModel = new DataAcquisitionViewModel();
            // The valid range is 0 to 2592000 and the default of 120 lies inside it, so the view
            // model starts without errors.
            var cell = IntegerUpDownControl.Create(new UiControl { ParameterId = 53003, DefaultValue = "120", Min = 0, Max = 2592000 });
            viewModel.Model.MovingItemCollection.Add(new DataAcquisitionItem { Roaming = cell });
            Assert.False(viewModel.HasErrors);

            // -1 is below Min 0. The view model's HasErrors turns true, which shows that it
            // gathers the errors of the cells in its moving rows.
            cell.UpdateValue(-1);

            Assert.True(viewModel.HasErrors);
        }

        [Fact]
        public void DataAcquisitionMovingRowsAreNamedForTheirSettings()
        {
            var viewModel = new DataAcquisitionViewModel();
            // The configuration passed is empty, yet six named rows are expected, so these rows
            // and their names do not come from the configuration's content.
            viewModel.CreateControls(new DataAcquisitionConfiguration());

            Assert.Equal(new[] { "Min. period", "Min. distance", "Min. angle", "Min. speed delta", "Min. saved records", "Send period" },
                viewModel.Model.MovingItemCollection.Select(x => x.RowName.Label));
        }

        /// <summary>
        /// The device reports the LogInList status feature together with the given
        /// firmware/hardware feature numbers, and these decide whether scanning runs. Feature 3
        /// lets it scan and feature 2 does not. ScanInterval 10 keeps the poll fast enough for
        /// WaitUntil.
        /// </summary>
        private static IbuttonLogScenarioViewModel LogScenario(CommandExecutor executor, params int[] features)
        {
            var device = new CurrentDevice { StatusProtocolFeatures = StatusProtocolFeatures.LogInList, FwHwFeatures = new FwHwFeatures(features) };
            return new IbuttonLogScenarioViewModel(executor, device) { ScanInterval = 10 };
        }

        [Fact]
        public async Task LogScenarioScanPublishesTheLoggedIdsNumberedFromOne()
        {
            var viewModel = LogScenario(new CommandExecutor { LoginIds = new List<ulong> { 0x1A2B, 0x3C4D } }, 3);

            viewModel.OnChangedInit();
            await WaitUntil(() => viewModel.Model.LogInIds.Count == 2);
            // The poll is stopped before asserting, so it cannot change the dictionary during the
            // checks.
            viewModel.OnChangeCleanup();

            Assert.True(viewModel.IsLoggedIdListVisible);
            // Ids are keyed from 1 in the order the executor returns them, for example 0x1A2B
            // under 1 and 0x3C4D under 2.
            Assert.Equal(new Dictionary<int, ulong> { [1] = 0x1A2B, [2] = 0x3C4D }, viewModel.Model.LogInIds);
        }

        [Fact]
        public async Task LogScenarioWithoutTheHardwareFeatureDoesNotScan()
        {
            var viewModel = LogScenario(new CommandExecutor { LoginIds = new List<ulong> { 0x1A2B } }, 2);

            viewModel.OnChangedInit();
            // There is no event to wait for here, because the expected result is that nothing
            // happens. A fixed delay gives a running scan time to show up.
            await Task.Delay(200);
            viewModel.OnChangeCleanup();

            Assert.False(viewModel.IsLoggedIdListVisible);
            Assert.Empty(viewModel.Model.LogInIds);
        }

        [Fact]
        public async Task LogScenarioRetriesAFailedRequest()
        {
            var executor = new CommandExecutor { LoginIds = null };
            var viewModel = LogScenario(executor, 3);

            viewModel.OnChangedInit();
            await Task.Delay(100);
            executor.LoginIds = new List<ulong> { 7 };
            await WaitUntil(() => viewModel.Model.LogInIds.Count == 1);
            viewModel.OnChangeCleanup();

            Assert.Equal(7UL, viewModel.Model.LogInIds[1]);
        }

        /// <summary>
        /// Registers the current device, the executor and the shared sensor collection under the
        /// names the view model resolves. The view model is built only after all three
        /// registrations.
        /// </summary>
        private static (CommandExecutor, AssignableSensorsCollection, Rs232Rs485ViewModel) Rs232Rs485()
        {
            var executor = new CommandExecutor();
            var sensors = new AssignableSensorsCollection();
            ResourceLocator.Register("CurrentDevice", new CurrentDevice { ConfigurationType = ConfigurationType.Device });
            ResourceLocator.Register("CommandExecutor", executor);
            ResourceLocator.Register("AssignableSensorsCollection", sensors);
            return (executor, sensors, new Rs232Rs485ViewModel());
        }

        private static IEnumerable<string> Ids(AssignableSensorsCollection sensors)
        {
            return sensors.AssignableSensors.Select(x => x.Id);
        }

        [Fact]
        public async Task Rs232Rs485ScanKeepsTheSharedSensorListInStepWithTheDevice()
        {
            var (executor, sensors, viewModel) = Rs232Rs485();
            // The device reports 17 twice, but the collection holds it once. "-1" and "0" lead the
            // list whatever the device reports.
            executor.SensorsIds[SensorType.LlsFuel] = new byte[] { 3, 17, 17, 40 };

            viewModel.OnChangedInit();
            await WaitUntil(() => Ids(sensors).Contains("40"));
            Assert.Equal(new[] { "-1", "0", "3", "17", "40" }, Ids(sensors));

            // 40 is chosen in a control, so it stays while the device no longer reports it.
            sensors.AssignableSensors.Single(x => x.Id == "40").IsSelectable = false;
            // The device now reports only 17. 3 is dropped, while 40 stays because it was marked
            // unselectable.
            executor.SensorsIds[SensorType.LlsFuel] = new byte[] { 17 };
            await WaitUntil(() => !Ids(sensors).Contains("3"));
            viewModel.OnChangeCleanup();
            // This change comes after OnChangeCleanup. After 2.5 s, 9 must not appear, which
            // proves that cleanup stopped the poll.
            executor.SensorsIds[SensorType.LlsFuel] = new byte[] { 9 };
            await Task.Delay(2500);

            Assert.Equal(new[] { "-1", "0", "17", "40" }, Ids(sensors));
            Assert.True(sensors.AssignableSensors.Single(x => x.Id == "17").IsVisible);
        }

        [Fact]
        public async Task Rs232Rs485FailedReadLeavesTheListAndIsRetried()
        {
            var (executor, sensors, viewModel) = Rs232Rs485();
            // 3 is listed before the scan starts, and no LlsFuel ids are set, so the read fails
            // (see the test name).
            sensors.AssignableSensors.Add(new AssignableSensor("3", true, true));

            viewModel.OnChangedInit();
            await Task.Delay(1500);
            // After 1.5 s of failed reads the list is unchanged, so a failure does not clear it.
            Assert.Equal(new[] { "-1", "0", "3" }, Ids(sensors));

            // Once the device answers, a retried read replaces 3 with 4.
            executor.SensorsIds[SensorType.LlsFuel] = new byte[] { 4 };
            await WaitUntil(() => !Ids(sensors).Contains("3"));
            viewModel.OnChangeCleanup();

            Assert.Equal(new[] { "-1", "0", "4" }, Ids(sensors));
        }
    }
}
