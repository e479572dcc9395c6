// Stand-in for the FMB.Portation library: the file store that saves and zips the files the
// configurator exports, and reads the configuration files it opens.
using System;
using System.Collections.Generic;
using System.Globalization;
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

        /// <summary>
        /// Reads a .cfg file: semicolon-separated id:value pairs, where the ids Version, HwVersion
        /// and SpecId carry the header and every other id is a parameter's number. With namePath
        /// a failure names the file.
        /// </summary>
        public Result<ConfigurationPortation> SemiColonSeparatedDeserialize(string path, bool namePath)
        {
            try
            {
                var configuration = new ConfigurationPortation();
                foreach (var pair in File.ReadAllText(path).Trim().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = pair.Split(new[] { ':' }, 2);
                    if (parts.Length < 2)
                    {
                        throw new FormatException($"\"{pair}\" is no id:value pair.");
                    }

                    switch (parts[0])
                    {
                        case nameof(ConfigurationPortation.Version):
                            configuration.Version = parts[1];
                            break;
                        case nameof(ConfigurationPortation.HwVersion):
                            configuration.HwVersion = parts[1];
                            break;
                        case nameof(ConfigurationPortation.SpecId):
                            configuration.SpecId = int.Parse(parts[1], CultureInfo.InvariantCulture);
                            break;
                        default:
                            configuration.Parameters.Add(new ConfigurationParameter { Id = int.Parse(parts[0], CultureInfo.InvariantCulture), Value = parts[1] });
                            break;
                    }
                }

                return Result.Ok(configuration);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is FormatException || ex is OverflowException)
            {
                return Result.Fail<ConfigurationPortation>(namePath ? $"Failed to read {path}: {ex.Message}" : ex.Message);
            }
        }
    }

    /// <summary>
    /// A configuration file's content: the version, hardware version header, spec id and device
    /// type it was saved for, and the parameters' values.
    /// </summary>
    public class ConfigurationPortation
    {
        public string Version { get; set; }

        public string HwVersion { get; set; }

        public int SpecId { get; set; }

        public string FmType { get; set; }

        public List<ConfigurationParameter> Parameters { get; set; } = new List<ConfigurationParameter>();
    }

    public class ConfigurationParameter
    {
        [XmlAttribute]
        public int Id { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
