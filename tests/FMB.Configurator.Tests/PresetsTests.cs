/*
 * Tests the presets dialog against the shipped configuration. The constructor points the
 * PresetsDir setting at a per-test folder and starts the program through StartTests.Start. It
 * selects the single configuration version, generates the System page's controls and finds the
 * page's table and its speed cell. Tests open the dialog through the table's preset commands,
 * after which the PresetsViewModel built in the constructor shows it. Questions asked during load
 * or delete are answered through the AwaitableCallBackNotification from the container. Messenger
 * notifications are collected, so outcomes are checked through the last notification's type.
 * Dispose unsubscribes and resets the setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using Configuration.Generator.Shared.XmlModels.Presets;
using FMB.Configurator.Container;
using FMB.Configurator.DynamicTable.Presets;
using FMB.Portation;
using UI.Core.Communication.Events.Notification;
using UI.Core.EventMessenger;
using UI.Core.Factory.Controls;
using UI.Core.Helpers.Enums;
using Unity;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// The presets dialog on the table of the shipped configuration's System page, whose first
    /// row is a label and the speed and duration controls, with presets of id 1.
    /// </summary>
    [Collection("Global state")]
    public class PresetsTests : IDisposable
    {
        /// <summary>
        /// A new GUID folder per test instance, and xUnit creates one instance per test, so each
        /// test starts with no preset files. The folder is created only when WritePreset runs.
        /// </summary>
        private readonly string _presetsDir = Path.Combine(TestEnvironment.DataFolder, Guid.NewGuid().ToString("N"));
        private readonly List<MessageNotificationEventArgs> _messages = new List<MessageNotificationEventArgs>();
        private readonly IList<ControlBase> _controls;
        private readonly TableControl _table;
        private readonly ControlBase _speed;
        private readonly PresetsViewModel _viewModel;
        /// <summary>
        /// Holds the concrete type so that tests can read Message and call Answer.
        /// </summary>
        private readonly AwaitableCallBackNotification _question;

        public PresetsTests()
        {
            // PresetsDir is a program setting reached through SecurityTests.ProgramSettings.
            // Pointing it at the per-test folder keeps preset files of different tests apart.
            SecurityTests.ProgramSettings["PresetsDir"] = _presetsDir;
            StartTests.Start();
            var provider = DependencyFactory.Container.Resolve<IConfigurationProvider>();
            // Single throws unless exactly one configuration version exists. The FwHwFeatures
            // passed carries no features.
            provider.SetCurrentConfigurationByIdentity(provider.ExistingConfigurationVersions.Single().Identity, new FwHwFeatures());
            // The System page is the only ViewConfiguration among the generated views. Single
            // fails if there is none or more than one.
            var systemPage = provider.Provide().Value.GeneratedViewsList.OfType<ViewConfiguration>().Single();
            _controls = Generators.GenerateControls(systemPage.UiControls);
            _table = _controls.OfType<TableControl>().Single();
            // Row 0, column 1 of the table is the speed cell. The cast is needed because TableData
            // rows hold plain objects.
            _speed = (ControlBase)_table.TableData.Rows[0][1];
            _viewModel = new PresetsViewModel();
            _question = (AwaitableCallBackNotification)DependencyFactory.Container.Resolve<IAwaitableCallBackNotification>();
            // Subscribes keyed by this class's type, so Dispose can remove exactly this
            // subscription.
            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), _messages.Add);
        }

        public void Dispose()
        {
            Messenger.Instance.UnSubscribe<MessageNotificationEventArgs>(GetType());
            SecurityTests.ProgramSettings["PresetsDir"] = "";
        }

        private string PresetPath(string name) => Path.Combine(_presetsDir, name + ".xml");

        /// <summary>
        /// Writes a preset whose only cell is row 0, column 1, the speed cell, with optional
        /// parameter changes. Its id must be 1 to match this table, as the listing test shows with
        /// id 2.
        /// </summary>
        private void WritePreset(string name, int id, string speed, PresetChanges changes = null)
        {
            Directory.CreateDirectory(_presetsDir);
            FileStore.Instance.XmlSerialize(new Preset { Id = id, Cells = { new Cell { Row = 0, Column = 1, Value = speed } }, Changes = changes }, PresetPath(name), false);
        }

        private void Open(PresetNotification type)
        {
            (type == PresetNotification.Save ? _table.SavePresetCommand : _table.LoadPresetCommand).Execute(null);
        }

        /// <summary>
        /// Without a synchronization context the command resumes as soon as the question is answered.
        /// </summary>
        private static void Execute(ICommand command, object parameter = null)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            command.Execute(parameter);
        }

        /// <summary>
        /// The page's controls as GeneratedViewModel.CreateControls generates them, read as the
        /// page reads them before it is left.
        /// </summary>
        [Fact]
        public void ATableCellOutOfItsRangeKeepsTheUserOnTheSystemPage()
        {
            // 301 gives an error and 300 does not, so 300 is the top of the speed cell's range.
            // The error is found through the page's control list.
            _speed.UpdateValue(301);
            Assert.Contains(_controls, x => x.HasErrors);

            _speed.UpdateValue(300);
            Assert.DoesNotContain(_controls, x => x.HasErrors);
        }

        [Fact]
        public void NotificationOpensTheDialogWithTheMatchingPresets()
        {
            WritePreset("fast", 1, "9");
            WritePreset("other", 2, "1");

            Open(PresetNotification.Load);
            Assert.True(_viewModel.Model.Visible);
            Assert.Equal(PresetNotification.Load, _viewModel.Model.ViewType);
            // Only "fast" carries id 1. "other", with id 2, is left out of the list.
            Assert.Equal("fast", Assert.Single(_viewModel.Model.ListOfMatchingPresets).Name);

            // The Save command reuses the same dialog and switches its ViewType.
            Open(PresetNotification.Save);
            Assert.True(_viewModel.Model.Visible);
            Assert.Equal(PresetNotification.Save, _viewModel.Model.ViewType);
        }

        [Fact]
        public void LoadWithNoMatchingPresetStaysClosed()
        {
            WritePreset("other", 2, "1");

            Open(PresetNotification.Load);

            // With no matching preset, Load leaves the dialog closed and sends a Failure
            // notification.
            Assert.False(_viewModel.Model.Visible);
            Assert.Equal(NotificationType.Failure, _messages.Last().Type);
        }

        [Fact]
        public void SaveWritesTheTableCellsToTheNamedFile()
        {
            Open(PresetNotification.Save);
            // The speed is changed after the dialog opens, so saving reads the cells at save time.
            _speed.UpdateValue(9);
            _viewModel.Model.NewPresetName = "mine";

            _viewModel.SaveCommand.Execute(null);

            var preset = FileStore.Instance.XmlDeserialize<Preset>(PresetPath("mine"), false).Value;
            Assert.Equal(1, preset.Id);
            // All four table cells are saved with their row and column. Only (0, 1) shows the
            // edited 9, while the other three keep their shipped values.
            Assert.Equal(new[] { (0, 1, "9"), (0, 2, "10"), (1, 1, "110"), (1, 2, "10") }, preset.Cells.Select(cell => (cell.Row, cell.Column, cell.Value)));
            Assert.Equal(NotificationType.Success, _messages.Last().Type);
        }

        [Fact]
        public void SaveRefusesAnEmptyOrExistingName()
        {
            WritePreset("taken", 1, "1");
            Open(PresetNotification.Save);

            // A whitespace-only name is refused with a Failure notification.
            _viewModel.Model.NewPresetName = " ";
            _viewModel.SaveCommand.Execute(null);
            Assert.Equal(NotificationType.Failure, _messages.Last().Type);

            _viewModel.Model.NewPresetName = "taken";
            _viewModel.SaveCommand.Execute(null);
            Assert.Equal(NotificationType.Failure, _messages.Last().Type);
            // A name that is already taken is refused. The existing file keeps its value "1", and
            // no second file is written.
            Assert.Equal("1", FileStore.Instance.XmlDeserialize<Preset>(PresetPath("taken"), false).Value.Cells[0].Value);
            Assert.Single(Directory.GetFiles(_presetsDir));
        }

        [Fact]
        public void LoadAppliesTheCellsOnceTheChangesAreConfirmed()
        {
            // A control for parameter 61002, starting at 1, that is not in the table. The preset's
            // changes target it by id.
            var limit = new IntegerUpDownControl(new UiControl { ParameterId = 61002, DefaultValue = "1" });
            WritePreset("fast", 1, "12", new PresetChanges { Message = "Raise the limit?", Parameters = { new PresetParameterToChange { Id = 61002, ToValue = "3" } } });
            Open(PresetNotification.Load);
            _viewModel.Model.SelectedPreset = _viewModel.Model.ListOfMatchingPresets[0];

            Execute(_viewModel.LoadCommand);
            Assert.Equal("Raise the limit?", _question.Message);
            // Execute has stopped at the confirmation question, so the speed cell still holds its
            // shipped 50.
            Assert.Equal(50, _speed.GetModelValue());

            _question.Answer(true);
            // Answering true applies the preset cell, 12, and the parameter change, 61002 becoming
            // 3.
            Assert.Equal(12, _speed.GetModelValue());
            Assert.Equal(3, limit.GetModelValue());
        }

        [Fact]
        public void DeclinedChangesLeaveTheTableAsItWas()
        {
            WritePreset("fast", 1, "12", new PresetChanges { Message = "Raise the limit?", Parameters = { new PresetParameterToChange { Id = 61002, ToValue = "3" } } });
            Open(PresetNotification.Load);
            _viewModel.Model.SelectedPreset = _viewModel.Model.ListOfMatchingPresets[0];

            Execute(_viewModel.LoadCommand);
            _question.Answer(false);

            // Answering false leaves the speed at 50 and closes the dialog.
            Assert.Equal(50, _speed.GetModelValue());
            Assert.False(_viewModel.Model.Visible);
        }

        [Fact]
        public void DeleteRemovesThePresetFileOnceConfirmed()
        {
            WritePreset("old", 1, "1");
            Open(PresetNotification.Load);

            Execute(_viewModel.DeleteCommand, _viewModel.Model.ListOfMatchingPresets[0]);
            // The file is still there while the deletion waits for confirmation.
            Assert.True(File.Exists(PresetPath("old")));

            _question.Answer(true);
            Assert.False(File.Exists(PresetPath("old")));
        }

        [Fact]
        public void PresetManagerKeepsTheFirstChangeOfAParameter()
        {
            var manager = new PresetManager();

            // A null list gives false.
            Assert.False(manager.TryGetParametersChanges(null, out _));
            Assert.True(manager.TryGetParametersChanges(new List<PresetParameterToChange>
            {
                new PresetParameterToChange { Id = 1, ToValue = "a" },
                new PresetParameterToChange { Id = 1, ToValue = "b" }
            }, out var changes));
            // Two changes for id 1 leave one entry, which keeps the first value "a".
            Assert.Equal("a", Assert.Single(changes).Value);
        }
    }
}
