/*
 * Configures log4net in code to write to the console and to a date-rolled file under the install
 * path read from the registry, and deletes rolled files past the retention period. Initialize must
 * run first, since it sets the folder that RemoveOldLogFiles cleans.
 */
using System;
using System.IO;
using System.Security.Principal;

using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Config;

using Microsoft.Win32;

namespace mc7webpush
{
	class LogWriter
	{
        /// <summary>
        /// Rolled files last written more than this many days ago are deleted.
        /// </summary>
        private const int LogSaveDay = 20;

        private static string _logPath = "";

        public static void Initialize()
        {
            string installPath = "";
            // The key's default value holds the install folder; when the key is missing,
            // installPath stays empty and the log path begins with a backslash.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7",false))
            {
                if (key != null)
                    installPath = key.GetValue("") as string;
            }

            _logPath = String.Format(@"{0}\LogFiles\WebPush", installPath);
            if (!Directory.Exists(_logPath))
            {
                // A failure to create the folder is ignored here.
                try {
                    Directory.CreateDirectory(_logPath);
                }
                catch (Exception) {
                }
            }

            log4net.Repository.ILoggerRepository repository = LogManager.GetRepository();
            repository.Configured = true;

            ConsoleAppender consoleAppender = new ConsoleAppender();
            consoleAppender.Name = "Console";
            consoleAppender.Layout = new PatternLayout("%d [%t] %-5p %c - %m%n");

            RollingFileAppender rollingFileAppender = new RollingFileAppender();
            rollingFileAppender.Name = "RollingFile";
            rollingFileAppender.AppendToFile = true;
            // Date rolling renames each past day's file to wp.log-yyyy-MM-dd, the names
            // RemoveOldLogFiles matches; the live wp.log does not match wp.log-*.
            rollingFileAppender.DatePattern = "-yyyy-MM-dd";
            rollingFileAppender.File = _logPath + @"\wp.log";
            rollingFileAppender.RollingStyle = RollingFileAppender.RollingMode.Date;
            rollingFileAppender.Layout = new PatternLayout("%d [%t] %-5p %m%n");
            
            Hierarchy hierarchy = (Hierarchy)repository;
            hierarchy.Root.AddAppender(consoleAppender);
            hierarchy.Root.AddAppender(rollingFileAppender);
            // ActivateOptions applies the file, date pattern and rolling settings set above.
            rollingFileAppender.ActivateOptions();

            // Level All passes every message, debug included.
            hierarchy.Root.Level = log4net.Core.Level.All;
        }

        public static void RemoveOldLogFiles()
        {
            if (_logPath != "")
            {
                try
                {
                    DateTime theTime = DateTime.Now;
                    DirectoryInfo dir = new DirectoryInfo(_logPath);
                    // Example: a file last written 21 days ago has TotalDays above 20 and is
                    // deleted; any error stops the sweep silently.
                    foreach (FileInfo fileFound in dir.GetFiles("wp.log-*"))
                    {
                        TimeSpan fileLife = theTime.Subtract(fileFound.LastWriteTime);
                        if (fileLife.TotalDays > LogSaveDay)
                            File.Delete(fileFound.FullName);
                    }
                }
                catch (Exception)
                { 
                }
            }
        }
	}
}
