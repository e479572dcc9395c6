using System.Configuration;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;

namespace FMB.Configurator.Logging
{
    public class LogCleanup
    {
        /// <summary>
        /// Used when Log.MaxFiles is missing or not an integer.
        /// </summary>
        private const int MaxFilesDefault = 25;

        private static int MaxLogFiles
        {
            get
            {
                int value;
                if (!int.TryParse(ConfigurationManager.AppSettings["Log.MaxFiles"], out value))
                {
                    return MaxFilesDefault;
                }

                // A zero or negative value is not clamped, so Skip keeps nothing and every file in
                // the folder is deleted.
                return value;
            }
        }
        /// <summary>
        /// Removes all files in the log folder except the newest ones, keeping at most the configured number of files
        /// </summary>
        public static void Perform()
        {
            // Determine full path to the log files
            var fileAppender = LogManager.GetRepository().GetAppenders().FirstOrDefault(x => x.Name == "LogFileAppender") as FileAppender;
            // Without an appender named LogFileAppender there is no folder to clean, so nothing is
            // deleted.
            if (fileAppender == null)
            {
                return;
            }

            var logFilesDirectory = new FileInfo(fileAppender.File).Directory;
            if (logFilesDirectory == null || !logFilesDirectory.Exists)
            {
                return;
            }

            // Get all files except the newest ones and remove them
            foreach (var file in logFilesDirectory.GetFiles().OrderByDescending(x => x.CreationTime).Skip(MaxLogFiles))
            {
                // Removes every file in the folder, not only log files; ordered by creation time,
                // so with 25 kept and 30 present the 5 oldest go.
                file.Delete();
            }
        }
    }
}
