using System;
using System.IO;

namespace mc7backup
{
    /// <summary>
    /// An optional append-mode log. Until Open succeeds, Write does nothing, so callers never need
    /// to check whether logging is enabled.
    /// </summary>
    class LogWriter
    {
        StreamWriter _logw;

        public LogWriter()
        {
            _logw = null;
        }

        public bool Open(string logFile)
        {
            bool result = false;
            try
            {
                _logw = new StreamWriter(logFile, true);
                // AutoFlush writes each line out straight away, so the log stays complete even if
                // the process ends before Close.
                _logw.AutoFlush = true;
                result = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("\nLogging Error: {0}", ex.Message);
            }
            return result;
        }

        public void Close()
        {
            if (_logw != null)
            {
                _logw.Close();
            }
        }

        public void Write(string logStr)
        {
            if (_logw != null)
            {
                DateTime now = DateTime.Now;
                // Each line starts with a sortable local timestamp, for example
                // "2024-01-31T09:05:00 ".
                _logw.Write(
                    string.Format("{0:s} ", now));
                _logw.WriteLine(logStr);
            }
        }
    }
}
