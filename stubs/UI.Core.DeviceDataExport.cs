// Stand-in for UI.Core.DeviceDataExport: where the data captured from a device is gathered
// (OutputDirectory, named after the device and the time) and zipped (ZipPath beside it).
using System;
using System.IO;

namespace UI.Core.DeviceDataExport
{
    public abstract class DataExport
    {
        protected DataExport(string kind, string fmType, string imei, string directory)
        {
            Name = $"{kind}_{fmType}_{imei}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}";
            OutputDirectory = Path.Combine(directory, Name);
            ZipPath = OutputDirectory + ".zip";
            CfgPath = Path.Combine(OutputDirectory, Name + ".cfg");
        }

        protected string Name { get; }

        public string OutputDirectory { get; }

        public string ZipPath { get; }

        /// <summary>
        /// The device's configuration, stored beside the captured data.
        /// </summary>
        public string CfgPath { get; }
    }

    public class LogExport : DataExport
    {
        public LogExport(string fmType, string imei, string directory)
            : base("Log", fmType, imei, directory)
        {
            LogPath = Path.Combine(OutputDirectory, Name + ".log");
        }

        public string LogPath { get; }
    }

    public class DumpExport : DataExport
    {
        public DumpExport(string fmType, string imei, string directory)
            : base("Dump", fmType, imei, directory)
        {
        }
    }

    public class CertificateFilesExport : DataExport
    {
        public CertificateFilesExport(string fmType, string imei, string directory)
            : base("Certificates", fmType, imei, directory)
        {
        }
    }
}
