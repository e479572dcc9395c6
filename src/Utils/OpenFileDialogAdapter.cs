/*
 * Wraps an OpenFileDialog so that the main window view model is disabled while the dialog is
 * shown. Create builds the dialog from a start folder and a filter, and finds the view model
 * through the ViewModelLocator resource. ShowDialog disables the view model, shows the dialog and
 * then starts re-enabling it.
 */
using System;
using System.Threading.Tasks;
using FMB.Configurator.Models;
using Microsoft.Win32;
using UI.Core;

namespace FMB.Configurator.Utils
{
    public sealed class OpenFileDialogAdapter
    {
        private readonly OpenFileDialog _openFileDialog;
        private readonly MainWindowViewModel _mainWindowViewModel;

        private OpenFileDialogAdapter(OpenFileDialog openFileDialog, MainWindowViewModel mainWindowViewModel)
        {
            _openFileDialog = openFileDialog;
            _mainWindowViewModel = mainWindowViewModel;
        }

        public static OpenFileDialogAdapter Create(string initialDirectory, string filter)
        {
            return new OpenFileDialogAdapter(new OpenFileDialog
            {
                InitialDirectory = initialDirectory,
                Filter = filter
            }, ResourceLocator.Find<ViewModelLocator>(nameof(ViewModelLocator), false).MainViewModel);
        }

        public bool? ShowDialog()
        {
            OnBeforeShow();
            var result = _openFileDialog.ShowDialog();
            OnAfterShow();

            return result;
        }

        public string FileName => _openFileDialog.FileName;

        private void OnBeforeShow()
        {
            _mainWindowViewModel.IsEnabled = false;
        }

        /// <summary>
        /// ShowDialog does not await this async void method and returns at once. IsEnabled becomes
        /// true in a continuation about 200 ms later.
        /// </summary>
        private async void OnAfterShow()
        {
            await Task.Delay(200)
                .ContinueWith(_ => _mainWindowViewModel.IsEnabled = true);
        }
    }
}
