/*
 * Builds, stores and reads back the database connection settings in the machine-wide registry
 * under SOFTWARE. One string in the format CONNSTR_05 is built from server, database, user and
 * password and saved as "Conn String". A second key=value string that also carries the
 * Windows-auth flag is saved as "Init Conn String". The two load methods read one of these values
 * back and split it into the same fields. Set the fields before calling Make and then Save; after
 * a successful Load, read the fields.
 */
using System;
using Microsoft.Win32;

namespace Initializer
{
    public class DBConnStr
    {
        private string _server;
        private string _database;
        private string _uid;
        private string _pwd;
        /// <summary>
        /// Holds whichever string was last built or loaded, so the load methods overwrite it before
        /// parsing.
        /// </summary>
        private string _connString;
        private bool _isWindowsAuth;

        public string Server { get { return _server; } set { _server = value; } }
        public string Database { get { return _database; } set { _database = value; } }
        public string Uid { get { return _uid; } set { _uid = value; } }
        public string Pwd { get { return _pwd; } set { _pwd = value; } }
        public string ConnString { get { return _connString; } set { _connString = value; } }
        public bool IsWindowsAuth { get { return _isWindowsAuth; } set { _isWindowsAuth = value; } }

        /// <summary>
        /// Always builds the string with the full password, because it passes false for masking.
        /// </summary>
        public void MakeDatabaseConnectionString()
        {
            MakeDatabaseConnectionString(ref _connString, false);
        }

        /// <summary>
        /// Needs write access to HKEY_LOCAL_MACHINE\SOFTWARE. It writes _connString as it stands,
        /// so call MakeDatabaseConnectionString first.
        /// </summary>
        public void SaveDatabaseConnectionString()
        {
            RegistryKey key = Registry.LocalMachine;
            RegistryKey mskey = key.OpenSubKey("SOFTWARE", true);

            RegistryKey rk = mskey.CreateSubKey(@"Tab\MailCarrier Enterprise\7\System");
            rk.SetValue("Conn String", _connString);
            rk.Close();

            // in case 64bit
            RegistryKey wowkey = mskey.OpenSubKey("Wow6432Node", true);
            // The value is written again under Wow6432Node only if that key exists (64-bit
            // Windows). That way 32-bit processes, which are redirected to that view, read the
            // same value.
            if (wowkey != null)
            {
                rk = mskey.CreateSubKey(@"Wow6432Node\Tab\MailCarrier Enterprise\7\System");
                rk.SetValue("Conn String", _connString);
                rk.Close();

                wowkey.Close();
            }

            mskey.Close();
            key.Close();
        }
        /// <summary>
        /// Writes only to the native view, not to Wow6432Node.
        /// </summary>
        public void SaveInitDatabaseConnectionString()
        {
            RegistryKey key = Registry.LocalMachine;
            RegistryKey mskey = key.OpenSubKey("SOFTWARE", true);
            RegistryKey rk = mskey.CreateSubKey(@"Tab\MailCarrier Enterprise\7\System");

            // A bool formats as "True" or "False", which bool.Parse in
            // ParseInitDatabaseConnectionString reads back.
            string initConnStr = string.Format("Server={0};Database={1};Uid={2};Pwd={3};IsWindowAuth={4}",
                _server,
                _database,
                _uid,
                _pwd,
                _isWindowsAuth);

            rk.SetValue("Init Conn String", initConnStr);
        }

        /// <summary>
        /// Returns false if the key is absent or "Conn String" is missing or empty. Otherwise it
        /// fills the fields from the stored string and returns true.
        /// </summary>
        public bool LoadDatabaseConnectionString()
        {
            RegistryKey key = Registry.LocalMachine;
            RegistryKey rk = key.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System");

            if (rk == null)
            {
                return false;
            }

            _connString = rk.GetValue("Conn String") as string;
            if (string.IsNullOrEmpty(_connString))
            {
                return false;
            }

            ParseDatabaseConnectionString();

            rk.Close();
            key.Close();

            return true;
        }

        /// <summary>
        /// Works like LoadDatabaseConnectionString but reads "Init Conn String", which also
        /// restores IsWindowsAuth.
        /// </summary>
        public bool InitLoadDatabaseConnectionString()
        {
            RegistryKey key = Registry.LocalMachine;
            RegistryKey rk = key.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System");
            if (rk == null)
            {
                return false;
            }

            _connString = rk.GetValue("Init Conn String") as string;
            if (string.IsNullOrEmpty(_connString))
            {
                return false;
            }

            ParseInitDatabaseConnectionString();
            rk.Close();
            key.Close();

            return true;
        }

        /// <summary>
        /// Builds the string into connString. When isHidePwd is true, every character after the
        /// first is masked: "secret" gives "s*****". A password of length 0 or 1 is used as is.
        /// </summary>
        private void MakeDatabaseConnectionString(ref string connString, bool isHidePwd)
        {
            string pwd = "";
            if (isHidePwd && _pwd.Length >= 2)
            {
                pwd = "" + _pwd[0];
                pwd = pwd.PadRight(_pwd.Length, '*');
            }
            else
            {
                pwd = _pwd;
            }

            MakeMssqlserverConnectionString(ref connString, pwd);
        }

        private void MakeMssqlserverConnectionString(ref string connString, string password)
        {
            // CONNSTR_05 is filled with server, database, user and password as placeholders 0 to
            // 3.
            connString = string.Format(Initializer.CONNSTR_05, _server, _database, _uid, password);
        }

        /// <summary>
        /// Parses the format written by SaveInitDatabaseConnectionString. Segments with an unknown
        /// key, or with no '=' (which makes the whole segment the key), are skipped. An empty
        /// segment is skipped too.
        /// </summary>
        private void ParseInitDatabaseConnectionString()
        {
            string[] split = _connString.Split(new char[] { ';' });
            foreach (string str in split)
            {
                string key = str.Split(new char[] { '=' })[0];
                switch (key)
                {
                    case "Server":
                        _server = str.Split(new char[] { '=' })[1];
                        break;
                    case "Database":
                        _database = str.Split(new char[] { '=' })[1];
                        break;
                    case "Uid":
                        _uid = str.Split(new char[] { '=' })[1];
                        break;
                    case "Pwd":
                        _pwd = str.Split(new char[] { '=' })[1];
                        break;
                    case "IsWindowAuth":
                        // bool.Parse accepts the "True" and "False" written by string.Format,
                        // ignoring case.
                        _isWindowsAuth = bool.Parse(str.Split(new char[] { '=' })[1]);
                        break;
                }
            }
        }

        private void ParseDatabaseConnectionString()
        {
            ParseMssqlserverConnectionString();
        }

        /// <summary>
        /// Reads only the Data Source, Initial Catalog, User ID and Password keys. Other segments
        /// are skipped, and fields with no matching key keep their earlier values.
        /// </summary>
        private void ParseMssqlserverConnectionString()
        {
            string[] split = _connString.Split(new char[] { ';' });
            foreach (string str in split)
            {
                string key = str.Split(new char[] { '=' })[0];
                switch (key)
                {
                    case "Data Source":
                        _server = str.Split(new char[] { '=' })[1];
                        break;
                    case "Initial Catalog":
                        _database = str.Split(new char[] { '=' })[1];
                        break;
                    case "User ID":
                        _uid = str.Split(new char[] { '=' })[1];
                        break;
                    case "Password":
                        _pwd = str.Split(new char[] { '=' })[1];
                        break;
                }
            }
        }
    }

    public enum ActionType
    {
        /// <summary>
        /// Edit is 2 by implicit increment.
        /// </summary>
        Add = 1,
        Edit,
    }

    public enum FileGroupType
    {
        /// <summary>
        /// Filebox is 2 by implicit increment.
        /// </summary>
        Mailbox = 1,
        Filebox,
    }
}
