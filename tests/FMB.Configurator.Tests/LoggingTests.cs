using System;
using System.IO;
using System.Linq;
using System.Threading;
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

            var files = Enumerable.Range(0, 30).Select(i =>
            {
                Thread.Sleep(5);
                var path = Path.Combine(folder, $"old{i:00}.log");
                File.WriteAllText(path, "");
                return path;
            }).ToList();

            LogCleanup.Perform();

            Assert.Equal(files.Skip(5).OrderBy(x => x), Directory.GetFiles(folder).OrderBy(x => x));
        }

        [Fact]
        public void ConvertersWriteStartTimeVariableAndFolder()
        {
            Environment.SetEnvironmentVariable("FMB_TEST_DEVICE", "DEV1");
            var pattern = new PatternString();
            pattern.AddConverter("startdate", typeof(DateTimeConverter));
            pattern.AddConverter("env", typeof(EnvironmentVariableConverter));
            pattern.AddConverter("specialfolder", typeof(SpecialFolderConverter));
            pattern.ConversionPattern = "%startdate{yyyy}|%env{FMB_TEST_DEVICE}|%env{FMB_TEST_UNSET}|%specialfolder{localapplicationdata}";
            pattern.ActivateOptions();

            Assert.Equal($"{DateTime.UtcNow:yyyy}|DEV1||{TestEnvironment.DataFolder}", pattern.Format());
        }
    }
}
