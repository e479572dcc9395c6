/*
 * Tests the Security page's SIM PIN, keyword and certificate operations, and the offline keyword
 * page. Each test gets a new CommandExecutor with SIM 1 working and PIN "1234". It is registered
 * in ResourceLocator with a CurrentDevice reporting the FileManagement feature and with a
 * ViewModelLocator. Tests set the executor's state before Open, so the page's first poll reads it,
 * then run the async commands and check both the executor and the page's models. Dispose stops the
 * poll of a page opened with Open. ProgramSettings reaches the program's settings through
 * reflection and is also used by PresetsTests.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Security;
using FMB.Configurator.SecurityOffline;
using UI.Core;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.Factory;
using UI.Core.Helpers;
using UI.Core.Helpers.Enums.FileManagement;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// The Security page against the device stand-in. A successful PIN operation waits the
    /// page's own second before it reads the SIMs again.
    /// </summary>
    [Collection("Global state")]
    public class SecurityTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test starts from this fresh executor.
        /// </summary>
        private readonly CommandExecutor _device = new CommandExecutor();
        /// <summary>
        /// Set by Open so that Dispose can stop the page's poll. It stays null in tests that never
        /// open the page.
        /// </summary>
        private SecurityViewModel _viewModel;

        public SecurityTests()
        {
            _device.Sim1.Status = SimStatus.Working;
            _device.Sim1.Pin = "1234";
            ResourceLocator.Register("CommandExecutor", _device);
            ResourceLocator.Register("CurrentDevice", new CurrentDevice { FmType = "TRK", Imei = "350000000000001", StatusProtocolFeatures = StatusProtocolFeatures.FileManagement });
            ResourceLocator.Register("ViewModelLocator", new ViewModelLocator());
        }

        public void Dispose()
        {
            _viewModel?.OnChangeCleanup();
        }

        /// <summary>
        /// The program's settings, whose class is internal to it.
        /// </summary>
        internal static ApplicationSettingsBase ProgramSettings =>
            (ApplicationSettingsBase)typeof(ViewModelLocator).Assembly.GetType("FMB.Configurator.Properties.Settings").GetProperty("Default").GetValue(null);

        /// <summary>
        /// Shows the page: its first poll reads the SIMs, the keyword and the files at once.
        /// </summary>
        private SecurityViewModel Open()
        {
            _viewModel = new SecurityViewModel();
            _viewModel.OnChangedInit();
            return _viewModel;
        }

        /// <summary>
        /// Asks a keyword column for its error whenever it changes, as the view's bindings do.
        /// </summary>
        private static KeywordModel ValidatedLikeTheView(KeywordModel model)
        {
            // The four keyword fields whose indexer is read after each change. RemoveKeyword is
            // not among them.
            var columns = new[] { nameof(KeywordModel.SetKeywordText), nameof(KeywordModel.SetKeywordTextRepeat), nameof(KeywordModel.ChangeOldKeyword), nameof(KeywordModel.ChangeNewKeyword) };
            model.PropertyChanged += (sender, e) =>
            {
                if (columns.Contains(e.PropertyName))
                {
                    // The discard only triggers the indexer's validation; the error text itself is
                    // not needed.
                    _ = model[e.PropertyName];
                }
            };
            return model;
        }

        [Fact]
        public async Task EnterPinUnlocksTheActiveSim()
        {
            // Set before Open so the first poll sees a SIM waiting for its PIN.
            _device.Sim1.Status = SimStatus.PinNeed;
            var viewModel = Open();
            viewModel.CurrentSimPinModel.EnterPin = "1234";

            Assert.True(viewModel.EnterPinAsyncCommand.CanExecute(null));
            await viewModel.EnterPinAsyncCommand.ExecuteAsync();

            Assert.Same(SimStatus.Working, _device.Sim1.Status);
            Assert.Same(SimStatus.Working, viewModel.Sim1Model.SimStatus);
            Assert.True(viewModel.Sim1Model.ShowSuccess);
            // A successful PIN entry also enables the main view model.
            Assert.True(ResourceLocator.Find<ViewModelLocator>("ViewModelLocator").MainViewModel.IsEnabled);
        }

        [Fact]
        public async Task EnablePinProtectionLocksTheSim()
        {
            var viewModel = Open();
            viewModel.CurrentSimPinModel.EnablePin = "1234";

            await viewModel.EnablePinProtectionAsyncCommand.ExecuteAsync();

            Assert.True(_device.Sim1.LockEnabled);
            Assert.True(viewModel.Sim1Model.SimLockEnabled);
            // The entered PIN is cleared after a successful operation.
            Assert.Equal(string.Empty, viewModel.Sim1Model.EnablePin);
        }

        [Fact]
        public async Task DisablePinProtectionUnlocksTheSim()
        {
            _device.Sim1.LockEnabled = true;
            var viewModel = Open();
            viewModel.CurrentSimPinModel.DisablePin = "1234";

            await viewModel.DisablePinProtectionAsyncCommand.ExecuteAsync();

            Assert.False(_device.Sim1.LockEnabled);
            Assert.False(viewModel.Sim1Model.SimLockEnabled);
        }

        [Fact]
        public async Task ChangePinGivesTheSimTheNewPin()
        {
            var viewModel = Open();
            viewModel.CurrentSimPinModel.ChangePin1 = "1234";
            viewModel.CurrentSimPinModel.ChangePin2 = "4321";

            Assert.True(viewModel.ChangePinAsyncCommand.CanExecute(null));
            await viewModel.ChangePinAsyncCommand.ExecuteAsync();

            Assert.Equal("4321", _device.Sim1.Pin);
            Assert.True(viewModel.Sim1Model.ShowSuccess);
        }

        [Fact]
        public async Task ToggleActiveSimMakesTheOtherSimCurrent()
        {
            _device.Sim2.Status = SimStatus.Working;
            var viewModel = Open();

            await viewModel.ToggleActiveSimAsyncCommand.ExecuteAsync();

            // ActiveSim counts from zero, so 1 is SIM 2. The success message is shown on the SIM 1
            // model.
            Assert.Equal(1, _device.ActiveSim);
            Assert.Same(viewModel.Sim2Model, viewModel.CurrentSimPinModel);
            Assert.True(viewModel.Sim2Model.Active);
            Assert.False(viewModel.Sim1Model.Active);
            Assert.True(viewModel.Sim1Model.ShowSuccess);
            Assert.NotNull(viewModel.Sim1Model.Message);
        }

        [Fact]
        public async Task WrongPinIsRefusedAndThePinCommandsStayDisabledAtTheLastRetry()
        {
            var viewModel = Open();
            var sim = viewModel.Sim1Model;

            // Each wrong PIN lowers the retries, first to 2 and then to 1, on both the executor
            // and the model.
            for (var retryLeft = 2; retryLeft > 0; retryLeft--)
            {
                sim.EnablePin = "0000";
                Assert.True(viewModel.EnablePinProtectionAsyncCommand.CanExecute(null));
                await viewModel.EnablePinProtectionAsyncCommand.ExecuteAsync();

                Assert.False(_device.Sim1.LockEnabled);
                Assert.Equal(retryLeft, _device.Sim1.RetryLeft);
                Assert.Equal(retryLeft, sim.RetryLeft);
                Assert.True(sim.ShowError);
            }

            // At one retry left, every PIN command stays disabled even with the correct PIN.
            sim.EnterPin = sim.EnablePin = sim.DisablePin = sim.ChangePin1 = sim.ChangePin2 = "1234";
            Assert.False(viewModel.EnterPinAsyncCommand.CanExecute(null));
            Assert.False(viewModel.EnablePinProtectionAsyncCommand.CanExecute(null));
            Assert.False(viewModel.DisablePinProtectionAsyncCommand.CanExecute(null));
            Assert.False(viewModel.ChangePinAsyncCommand.CanExecute(null));
            Assert.Equal("1 attempt left", sim[nameof(SimPinModel.EnablePin)]);
        }

        [Fact]
        public void PinRulesCheckTheSimBeforeTheEntry()
        {
            // A new SimPinModel is not active. The checks below show the order of the rules:
            // activity first, then retries, then SIM status, then the entry's format.
            var sim = new SimPinModel(1) { EnablePin = "1234", EnterPin = "1234" };
            Assert.Equal("SIM is not active", sim[nameof(SimPinModel.EnablePin)]);

            sim.Active = true;
            sim.RetryLeft = 1;
            Assert.Equal("1 attempt left", sim[nameof(SimPinModel.EnablePin)]);

            sim.RetryLeft = 3;
            sim.SimStatus = SimStatus.PinNeed;
            Assert.Equal("SIM not ready", sim[nameof(SimPinModel.EnablePin)]);
            // While the SIM needs its PIN, only EnterPin is accepted.
            Assert.Null(sim[nameof(SimPinModel.EnterPin)]);

            sim.SimStatus = SimStatus.Working;
            Assert.Null(sim[nameof(SimPinModel.EnablePin)]);
            sim.EnablePin = "12a4";
            Assert.Equal("Only numbers are allowed", sim[nameof(SimPinModel.EnablePin)]);
            sim.EnablePin = "123";
            Assert.Equal("PIN too short", sim[nameof(SimPinModel.EnablePin)]);
            // An empty entry gives no error.
            sim.EnablePin = "";
            Assert.Null(sim[nameof(SimPinModel.EnablePin)]);
        }

        [Fact]
        public async Task SetKeywordSetsTheMatchingEntries()
        {
            var viewModel = Open();
            var keyword = ValidatedLikeTheView(viewModel.KeywordModel);

            keyword.SetKeywordText = "abcd";
            // With only the first entry typed the command is disabled, and a matching repeat
            // enables it.
            Assert.False(viewModel.SetKeywordAsyncCommand.CanExecute(null));
            keyword.SetKeywordTextRepeat = "abcd";
            Assert.True(viewModel.SetKeywordAsyncCommand.CanExecute(null));
            await viewModel.SetKeywordAsyncCommand.ExecuteAsync();

            Assert.Equal("abcd", _device.Keyword);
            Assert.True(keyword.ShowSuccess);
            Assert.True(keyword.IsSecured);
            // After success the keyword counts as set and the typed text is cleared.
            Assert.Equal(string.Empty, keyword.SetKeywordText);
        }

        [Fact]
        public async Task ChangeKeywordReplacesTheOldOne()
        {
            _device.Keyword = "abcd";
            var viewModel = Open();
            var keyword = ValidatedLikeTheView(viewModel.KeywordModel);
            // The keyword was set before Open, so the first poll already marks it as secured.
            Assert.True(keyword.IsSecured);

            keyword.ChangeOldKeyword = "abcd";
            keyword.ChangeNewKeyword = "wxyz";
            Assert.True(viewModel.ChangeKeywordAsyncCommand.CanExecute(null));
            await viewModel.ChangeKeywordAsyncCommand.ExecuteAsync();

            Assert.Equal("wxyz", _device.Keyword);
            Assert.True(keyword.ShowSuccess);
        }

        [Fact]
        public async Task RemoveKeywordRemovesAVerifiedKeyword()
        {
            _device.Keyword = "abcd";
            var viewModel = Open();
            viewModel.KeywordModel.RemoveKeyword = "abcd";

            Assert.True(viewModel.RemoveKeywordAsyncCommand.CanExecute(null));
            await viewModel.RemoveKeywordAsyncCommand.ExecuteAsync();

            Assert.Null(_device.Keyword);
            Assert.True(viewModel.KeywordModel.ShowSuccess);
            Assert.False(viewModel.KeywordModel.IsSecured);
        }

        [Fact]
        public async Task WrongKeywordIsRefusedAndCountsARetryDown()
        {
            _device.Keyword = "abcd";
            var viewModel = Open();
            var keyword = viewModel.KeywordModel;

            keyword.ChangeOldKeyword = "zzzz";
            keyword.ChangeNewKeyword = "wxyz";
            await viewModel.ChangeKeywordAsyncCommand.ExecuteAsync();
            Assert.Equal("abcd", _device.Keyword);
            Assert.True(keyword.ShowError);
            // A wrong old keyword leaves the device keyword as it was and lowers the retries to 2.
            Assert.Equal(2, keyword.RetryLeft);

            keyword.RemoveKeyword = "zzzz";
            await viewModel.RemoveKeywordAsyncCommand.ExecuteAsync();
            Assert.Equal("abcd", _device.Keyword);
            Assert.Equal("Failed to remove keyword", keyword.Message);
            // A wrong remove lowers the executor's count again to 1, so change and remove share
            // one retry count.
            Assert.Equal(1, _device.KeywordRetryLeft);
        }

        [Fact]
        public void KeywordRulesRefuseShortOrNonAlphanumericOrMismatchedEntries()
        {
            var keyword = ValidatedLikeTheView(new KeywordModel());

            keyword.SetKeywordText = "ab1";
            // "ab1" has 3 characters and is too short, while the 4-character "ab-1" passes the
            // length check and fails only on its hyphen.
            Assert.Equal("Keyword too short", keyword[nameof(KeywordModel.SetKeywordText)]);
            keyword.SetKeywordText = "ab-1";
            Assert.Equal("Keyword can be letters and digits only", keyword[nameof(KeywordModel.SetKeywordText)]);
            keyword.SetKeywordText = "abcd";
            keyword.SetKeywordTextRepeat = "abce";
            Assert.Equal("Entered keywords do not match", keyword[nameof(KeywordModel.SetKeywordTextRepeat)]);
            Assert.False(keyword.SetKeywordValid);
        }

        [Fact]
        public void ChangeKeywordIsEnabledWhicheverKeywordIsTypedFirst()
        {
            var viewModel = Open();
            var keyword = ValidatedLikeTheView(viewModel.KeywordModel);

            keyword.ChangeNewKeyword = "wxyz";
            // The new keyword typed first reports the old one as missing. Typing the old one
            // afterwards still enables the command.
            Assert.Equal("Old keyword is missing", keyword[nameof(KeywordModel.ChangeNewKeyword)]);
            keyword.ChangeOldKeyword = "abcd";

            Assert.True(viewModel.ChangeKeywordAsyncCommand.CanExecute(null));
        }

        [Fact]
        public void CertificatesOnTheDeviceAreListed()
        {
            _device.CertificateFiles.Add(new CertificateFileState { Path = "/cert/root.pem", Type = FileManagementRequestParameterDownloadValue.CaCertificate });

            var files = Open().CertificateFilesModel.CertificatesInDevice;

            // The display name is the file name followed by its certificate type in parentheses.
            Assert.Equal("root.pem (CA certificate)", Assert.Single(files).DisplayName);
            Assert.Equal("/cert/root.pem", files[0].FullPath);
        }

        [Fact]
        public async Task DownloadZipsTheCheckedCertificates()
        {
            var saveDir = Path.Combine(TestEnvironment.DataFolder, Guid.NewGuid().ToString("N"));
            // Downloads go to a new folder per test through the program setting.
            ProgramSettings["DownloadedCertificatesSaveDir"] = saveDir;
            _device.CertificateFiles.Add(new CertificateFileState { Path = "/cert/root.pem", Content = new byte[] { 1, 2 } });
            _device.CertificateFiles.Add(new CertificateFileState { Path = "/cert/device.key", Content = new byte[] { 3 } });
            var viewModel = Open();
            // The command is disabled until a certificate is checked.
            Assert.False(viewModel.DownloadCertificateFilesAsyncCommand.CanExecute(null));

            viewModel.CertificateFilesModel.CertificatesInDevice[1].IsChecked = true;
            await viewModel.DownloadCertificateFilesAsyncCommand.ExecuteAsync();

            // Only the zip is left in the folder, with no subfolder, and it holds only the checked
            // device.key.
            Assert.Empty(Directory.GetDirectories(saveDir));
            using (var zip = ZipFile.OpenRead(Assert.Single(Directory.GetFiles(saveDir, "*.zip"))))
            {
                Assert.Equal("device.key", Assert.Single(zip.Entries).Name);
            }
        }

        [Fact]
        public async Task DeleteRemovesTheCheckedCertificates()
        {
            _device.CertificateFiles.Add(new CertificateFileState { Path = "/cert/root.pem" });
            _device.CertificateFiles.Add(new CertificateFileState { Path = "/cert/device.key" });
            var viewModel = Open();

            viewModel.CertificateFilesModel.CertificatesInDevice[0].IsChecked = true;
            await viewModel.DeleteCertificateFilesAsyncCommand.ExecuteAsync();

            // Only the checked first entry is deleted, on the executor and in the page's list.
            Assert.Equal("/cert/device.key", Assert.Single(_device.CertificateFiles).Path);
            Assert.Equal("/cert/device.key", Assert.Single(viewModel.CertificateFilesModel.CertificatesInDevice).FullPath);
        }

        [Fact]
        public void OfflineKeywordIsKeptInTheVault()
        {
            var viewModel = new OfflineSecurityViewModel();

            Assert.True(viewModel.CreateControls(new Keyword { ParameterId = 60001 }).IsSuccess);
            // A vault update for parameter 60001 reaches the offline page's keyword model.
            PropertyVault.Default.UpdateVault(new Dictionary<int, object> { { 60001, "abcd" } });

            Assert.Equal("abcd", viewModel.Model.KeywordTrackItem.Keyword.Value);
        }
    }
}
