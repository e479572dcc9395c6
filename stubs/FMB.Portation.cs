// Stand-in for the FMB.Portation library: the file store that saves and zips the files the
// configurator exports.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Serialization;
using Teltonika.Functional;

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

        /// <summary>
        /// Writes the object as XML. With namePath a failure names the file.
        /// </summary>
        public Result XmlSerialize<T>(T value, string path, bool namePath)
        {
            try
            {
                using (var stream = File.Create(path))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, value);
                }

                return Result.Ok();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                return Result.Fail(namePath ? $"Failed to save {path}: {ex.Message}" : ex.Message);
            }
        }

        /// <summary>
        /// Reads an object written as XML. With namePath a failure names the file.
        /// </summary>
        public Result<T> XmlDeserialize<T>(string path, bool namePath)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return Result.Ok((T)new XmlSerializer(typeof(T)).Deserialize(stream));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                return Result.Fail<T>(namePath ? $"Failed to read {path}: {ex.Message}" : ex.Message);
            }
        }
    }
}
