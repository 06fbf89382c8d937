/*
 * Appends timestamped lines to a log file. Open must succeed before Write has any effect, and
 * AutoFlush pushes each line to disk as soon as it is written.
 */
using System;
using System.IO;

namespace solleno
{
	class LogWriter
	{
		StreamWriter _logw;

		public LogWriter()
		{
			_logw = null;
		}

		public bool Open(string logFile)
		{
			bool bRet = false;
			try
			{
				// The true argument appends to an existing file instead of overwriting it.
				_logw = new StreamWriter(logFile, true);
                _logw.AutoFlush = true;
				bRet = true;
			}
			catch(Exception ex)
			{
				Console.WriteLine("\nLogging Error: {0}", ex.Message);
			}
			return bRet;
		}

		public void Close()
		{
			if (_logw != null)
				_logw.Close();
		}

		public void Write(string logStr)
		{
			if (_logw != null)
			{
				DateTime dt = DateTime.Now;
				// The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss stamp before each entry.
				_logw.Write(string.Format("{0:s} ", dt));
				_logw.WriteLine(logStr);
			}
		}
	}
}
