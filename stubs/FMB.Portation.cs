// Stand-in for the FMB.Portation library: the file store that saves and zips the files the
// configurator exports.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace FMB.Portation
{
    public class FileStore
    {
        public static FileStore Instance { get; } = new FileStore();

        /// <summary>
        /// Zips the folder's files into zipPath. A password is not supported: callers give null.
        /// </summary>
        public void CompressFolder(string zipPath, string password, string folder)
        {
            if (password != null)
            {
                throw new NotSupportedException("Password-protected archives are not supported.");
            }

            ZipFile.CreateFromDirectory(folder, zipPath);
        }

        /// <summary>
        /// False when the file cannot be written.
        /// </summary>
        public bool Save(string path, StringBuilder text)
        {
            try
            {
                File.WriteAllText(path, text.ToString());
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
