using System.Collections.ObjectModel;
using Teltonika.WPF.Base;

namespace FMB.Configurator.Security
{
    /// <summary>
    /// The certificate files listed on the device, and the folder the downloaded ones are zipped
    /// into. The list is replaced whole when the device's files change, so a bound view follows.
    /// </summary>
    public class CertificateFilesModel : Model
    {
        ObservableCollection<ExistingCertFileInDevice> _certificatesInDevice;
        string _downloadedCertificateFilesSaveDir;

        public ObservableCollection<ExistingCertFileInDevice> CertificatesInDevice
        {
            get => _certificatesInDevice;
            set => SetProperty(ref _certificatesInDevice, value);
        }

        public string DownloadedCertificateFilesSaveDir
        {
            get => _downloadedCertificateFilesSaveDir;
            set => SetProperty(ref _downloadedCertificateFilesSaveDir, value);
        }
    }
}
