using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>
    /// The daemons' real-time log: the file mc7rtlog.txt in the temp folder (TMPDIR), one entry a
    /// line, "yyyy-MM-dd HH:mm:ss", a tab, the server type number (ServerTypes), a tab, the message.
    /// The daemons append whole lines; a reader takes the lines there are when it opens the log.
    /// </summary>
    public class RtLog
    {
        public enum ServerTypes
        {
            stFtp = 1,
            stSmtp = 2,
            stPop3 = 3,
            stHttp = 4,
            stTime = 5,
            stRadius = 6,
            stOpenVpn = 7,
            stCanFD = 8,
        }

        public class RtLogPos
        {
            internal int Line;
        }

        public class RtLogItem
        {
            public int ServerType;
            public DateTime Date;
            public string Message;
        }

        private static readonly object Sync = new object();
        private string[] _lines;

        public static string LogPath
        {
            get { return Path.Combine(Path.GetTempPath(), "mc7rtlog.txt"); }
        }

        /// <summary>False when there is no log (no daemon has written one).</summary>
        public bool Open()
        {
            try
            {
                using (var reader = new StreamReader(new FileStream(LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    _lines = reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public void Lock()
        {
            System.Threading.Monitor.Enter(Sync);
        }

        public void Unlock()
        {
            System.Threading.Monitor.Exit(Sync);
        }

        public void Close()
        {
            _lines = null;
        }

        public bool GetFirstLogItem(ref RtLogPos pos, ref RtLogItem item)
        {
            pos.Line = -1;
            return GetNextLogItem(ref pos, ref item);
        }

        /// <summary>The next well-formed line after pos; false at the end.</summary>
        public bool GetNextLogItem(ref RtLogPos pos, ref RtLogItem item)
        {
            while (++pos.Line < _lines.Length)
            {
                string[] parts = _lines[pos.Line].TrimEnd('\r').Split(new[] { '\t' }, 3);
                DateTime date;
                int type;
                if (parts.Length == 3 && int.TryParse(parts[1], out type)
                    && DateTime.TryParseExact(parts[0], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    item.Date = date;
                    item.ServerType = type;
                    item.Message = parts[2];
                    return true;
                }
            }
            return false;
        }
    }
}
