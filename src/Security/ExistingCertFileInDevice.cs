/*
 * Represents one certificate file found on the device as a bindable model. It carries an id, a
 * short name and a full name, a path, a download type, and a check flag that a list can toggle.
 * Every setter goes through the base SetProperty.
 */
using Teltonika.WPF.Base;
using UI.Core.Helpers.Enums.FileManagement;

namespace FMB.Configurator.Security
{
    public class ExistingCertFileInDevice : Model
    {
        int _id;
        string _simplifiedName;
        string _actualName;
        public string _fullPath;
        FileManagementRequestParameterDownloadValue _type;
        bool _isChecked;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string SimplifiedName
        {
            get => _simplifiedName;
            set => SetProperty(ref _simplifiedName, value);
        }

        public string ActualName
        {
            get => _actualName;
            set => SetProperty(ref _actualName, value);
        }

        /// <summary>
        /// Built from ActualName and SimplifiedName; for example, "root.pem" and "CA" give
        /// "root.pem (CA)". Nothing in this class raises a change notice for DisplayName itself.
        /// </summary>
        public string DisplayName => $"{ActualName} ({SimplifiedName})";

        public string FullPath
        {
            get => _fullPath;
            set => SetProperty(ref _fullPath, value);
        }

        public FileManagementRequestParameterDownloadValue Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        /// <summary>
        /// Each value goes through its property setter, and IsChecked is not set here, so it starts
        /// false.
        /// </summary>
        public ExistingCertFileInDevice(int id, string simplifiedName,string actualName, string fullPath, FileManagementRequestParameterDownloadValue type)
        {
            Id = id;
            SimplifiedName = simplifiedName;
            ActualName = actualName;
            FullPath = fullPath;
            Type = type;
        }
    }
}
