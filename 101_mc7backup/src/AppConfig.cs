using Microsoft.Win32;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace mc7backup
{
    /// <summary>
    /// Reads the installation settings from the registry, rebuilds a SqlClient connection string,
    /// and performs impersonation.
    /// </summary>
    class AppConfig
    {
        const int LOGON_TYPE_INTERACTIVE = 2;
        const int LOGON_TYPE_PROVIDER_DEFAULT = 0;
        const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;

        string _appPath;
        string _connString;
        string _databaseName;
        string _impersonateAccount;
        string _impersonatePassword;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LogonUser(
            string userName,
            string domain, 
            string passWord,
            int logonType, 
            int logonProvider, 
            ref IntPtr accessToken
            );

        LogWriter _logw;

        public string AppPath
        {
            get { return _appPath; }
        }

        public string ConnString
        {
            get { return _connString; }
        }

        public string DatabaseName
        {
            get { return _databaseName; }
        }

        public string ImpersonateAccount
        {
            get { return _impersonateAccount; }
        }

        public string ImpersonatePassword
        {
            get { return _impersonatePassword; }
        }

        public LogWriter logWriter
        {
            get { return _logw; }
        }

        public AppConfig()
        {
            _connString = "";
            _impersonateAccount = "";
            _impersonatePassword = "";
            _logw = new LogWriter();
        }

        /// <summary>
        /// Returns false when the log file cannot be opened or when no connection string is found.
        /// A missing registry key leaves configStr null, which is treated the same as an empty
        /// string and returns false.
        /// </summary>
        public bool Initialize(string logFile, string backupName)
        {
            if (logFile != "")
            {
                if (!_logw.Open(logFile))
                {
                    return false;
                }
            }

            _logw.Write("Initializing");
            _logw.Write("\tBackup name = " + backupName);
            string configStr = "";
            string imperStr = "";

            RegistryKey subKey1 = Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\Tab\MailCarrier Enterprise\7");
            if (subKey1 != null)
            {
                _appPath = subKey1.GetValue("") as string;
                _logw.Write("\tApplication path = " + _appPath);
                subKey1.Close();
                subKey1 = null;
            }

            RegistryKey subKey2 = Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\Tab\MailCarrier Enterprise\7\System");
            if (subKey2 != null)
            {
                configStr = (string)subKey2.GetValue("Conn String");
                imperStr = (string)subKey2.GetValue("Impersonation");
                subKey2.Close();
                subKey2 = null;
            }

            // Impersonation is stored as "account;password". Any other number of parts, such as a
            // password that contains ';', is ignored, and the account stays empty.
            if (imperStr != null && imperStr != "")
            {
                string[] imperArray = imperStr.Split(';');
                if (imperArray.Length == 2)
                {
                    _impersonateAccount = imperArray[0];
                    _impersonatePassword = imperArray[1];
                    _logw.Write("\tImpersonation account = " + _impersonateAccount);
                }
            }

            if (!String.IsNullOrEmpty(configStr))
            {
                string provider = GetPropValue(configStr, "Provider");
                string datasrc, database, user, password;
                // An OLE DB style string names its keys differently from a SqlClient one, so the
                // keys to read depend on the provider. A string with no Provider key is read with
                // the SqlClient names.
                if (provider.StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
                {
                    datasrc = GetPropValue(configStr, "Data Source");
                    database = GetPropValue(configStr, "Initial Catalog");
                    user = GetPropValue(configStr, "User ID");
                    password = GetPropValue(configStr, "Password");
                }
                else
                {
                    datasrc = GetPropValue(configStr, "Server");
                    database = GetPropValue(configStr, "Database");
                    user = GetPropValue(configStr, "Uid");
                    password = GetPropValue(configStr, "Pwd");
                }

                // Only these four values are carried over. Any other settings in the stored string
                // are dropped, and a key that was not found becomes empty.
                _connString = String.Format(
                    "Server={0};Database={1};UID={2};PWD={3}",
                    datasrc, database, user, password);
                _databaseName = database;

                _logw.Write("Initializing...OK");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a connection once only to prove it can connect. Errors other than SqlException,
        /// such as a malformed connection string, are not caught here.
        /// </summary>
        public bool TestDatabase()
        {
            bool result = false;
            Console.Write("Testing database...");
            _logw.Write("Testing database");
            SqlConnection conn = new SqlConnection(_connString);
            try
            {
                conn.Open();
                result = true;
                Console.WriteLine("OK");
                _logw.Write("Testing database...OK");
            }
            catch (SqlException ex)
            {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tDatabase Error: " + ex.Message);
            }
            finally
            {
                conn.Close();
            }
            return result;
        }

        public bool Impersonate()
        {
            bool result = false;
            // With no account configured, the run continues under the current identity and still
            // counts as a success.
            if (_impersonateAccount != "")
            {
                Console.Write("Impersonate to {0}...", _impersonateAccount);
                _logw.Write("Impersonate to " + _impersonateAccount);
                IntPtr userToken = IntPtr.Zero;
                bool ok = LogonUser(_impersonateAccount, 
                    null, 
                    _impersonatePassword,
                    LOGON32_LOGON_NETWORK_CLEARTEXT,
                    LOGON_TYPE_PROVIDER_DEFAULT,
                    ref userToken);
                if (ok)
                {
                    WindowsIdentity identity = new WindowsIdentity(userToken);
                    // The impersonation context is never undone, so the rest of the process runs
                    // as this account, including all later file checks.
                    identity.Impersonate();
                    Console.WriteLine("OK");
                    _logw.Write("Impersonate to " + _impersonateAccount + "...OK");
                    result = true;
                }
                else
                {
                    Console.WriteLine("\nLogon fail");
                    _logw.Write("Logon fail");
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the value after "name=" up to the next ';', or "" if the key is absent. Matching
        /// ignores case, and the name is treated as a regex pattern. For example, "Server" applied
        /// to "Server=db1;Database=x" gives "db1".
        /// </summary>
        private string GetPropValue(string source, string name)
        {
            string result = "";
            // The name is not anchored, so a key that ends with the name also matches. For
            // example, "Source" would match inside "Data Source=...", and the first match in the
            // string is the one returned.
            string reg = name + @"=([^;]*);{0,1}";
            Regex pat = new Regex(reg, RegexOptions.IgnoreCase);
            Match m = pat.Match(source);
            if (m.Success)
            {
                result = m.Groups[1].ToString();
            }
            return result;
        }
    }
}
