/*
 * Loads the test host's log4net configuration and checks the log cleanup and the pattern
 * converters the configurator adds. The first test expects the log folder under
 * TestEnvironment.DataFolder. The second shows that the local application data folder resolves to
 * that folder.
 */
using System;
using System.IO;
using System.Linq;
using FMB.Configurator.Logging;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Util;
using Xunit;

namespace FMB.Configurator.Tests
{
    [Collection("Global state")]
    public class LoggingTests
    {
        [Fact]
        public void CleanupKeepsTheNewestFilesOfTheLogFolder()
        {
            XmlConfigurator.Configure(LogManager.GetRepository(typeof(LogCleanup).Assembly),
                new FileInfo(Path.Combine(AppContext.BaseDirectory, "testhost.dll.config")));
            var appender = (FileAppender)LogManager.GetRepository(typeof(LogCleanup).Assembly).GetAppenders()
                .Single(x => x.Name == "LogFileAppender");
            var folder = Path.GetDirectoryName(appender.File);
            Assert.Equal(Path.Combine(TestEnvironment.DataFolder, "FMB.Configurator", "Logs"), folder);

            // Each old file a minute newer than the one before, so the order does not hang on the
            // clock's resolution.
            var files = Enumerable.Range(0, 30).Select(i =>
            {
                var path = Path.Combine(folder, $"old{i:00}.log");
                File.WriteAllText(path, "");
                File.SetCreationTimeUtc(path, DateTime.UtcNow.AddHours(-1).AddMinutes(i));
                return path;
            }).ToList();

            // Of the 31 files, 25 remain: the 6 oldest of the old files are deleted.
            LogCleanup.Perform();

            // The appender's own file, made when log4net was configured, is the newest: it stays
            // with the 24 newest old files.
            Assert.Equal(files.Skip(6).Append(appender.File).OrderBy(x => x), Directory.GetFiles(folder).OrderBy(x => x));
        }

        [Fact]
        public void ConvertersWriteStartTimeVariableAndFolder()
        {
            // The variable is set for the whole process, so the %env converter can read it.
            Environment.SetEnvironmentVariable("FMB_TEST_DEVICE", "DEV1");
            var pattern = new PatternString();
            pattern.AddConverter("startdate", typeof(DateTimeConverter));
            pattern.AddConverter("env", typeof(EnvironmentVariableConverter));
            pattern.AddConverter("specialfolder", typeof(SpecialFolderConverter));
            pattern.ConversionPattern = "%startdate{yyyy}|%env{FMB_TEST_DEVICE}|%env{FMB_TEST_UNSET}|%specialfolder{localapplicationdata}";
            // log4net parses ConversionPattern when ActivateOptions is called, so the call comes
            // after the converters and the pattern are set.
            pattern.ActivateOptions();

            // The unset variable writes nothing, which leaves the field between the bars empty.
            Assert.Equal($"{DateTime.UtcNow:yyyy}|DEV1||{TestEnvironment.DataFolder}", pattern.Format());
        }
    }
}
