using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using TABS.MailCarrier.WebSDK;

namespace solleno
{
	/// <summary>
	/// The installation's settings from the registry: the install path, the database connection
	/// and the account to impersonate. Initialize prints nothing, since makepem -xmlresult must
	/// keep stdout for its XML.
	/// </summary>
	class Initializer
	{
		const int LOGON_TYPE_PROVIDER_DEFAULT = 0;
		const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool LogonUser(string userName, string domain, string passWord, int logonType, int logonProvider, ref IntPtr accessToken);

		string _appPath = "";
		string _connString = "";
		string _impersonateAccount = "";
		string _impersonatePassword = "";

		public string AppPath
		{
			get { return _appPath; }
		}

		public string ConnString
		{
			get { return _connString; }
		}

		/// <summary>The storage folders, read from the database on first use.</summary>
		public TABS.MailCarrier.AuxLib.FileGroup FileGroup
		{
			get { return GlobalConfig.FileGroup; }
		}

		/// <summary>False when no connection string is stored.</summary>
		public bool Initialize()
		{
			string configStr = null;
			string imperStr = null;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
			{
				if (key != null)
					_appPath = key.GetValue("") as string ?? "";
			}
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System"))
			{
				if (key != null)
				{
					configStr = key.GetValue("Conn String") as string;
					imperStr = key.GetValue("Impersonation") as string;
				}
			}

			// "account;password"; any other form leaves impersonation off.
			if (!string.IsNullOrEmpty(imperStr) && imperStr.Split(';').Length == 2)
			{
				_impersonateAccount = imperStr.Split(';')[0];
				_impersonatePassword = imperStr.Split(';')[1];
			}

			if (string.IsNullOrEmpty(configStr))
				return false;

			// An OLE DB string names its keys differently from a SqlClient one.
			if (GetPropValue(configStr, "Provider").StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
				_connString = string.Format("Server={0};Database={1};UID={2};PWD={3}", GetPropValue(configStr, "Data Source"),
					GetPropValue(configStr, "Initial Catalog"), GetPropValue(configStr, "User ID"), GetPropValue(configStr, "Password"));
			else
				_connString = string.Format("Server={0};Database={1};UID={2};PWD={3}", GetPropValue(configStr, "Server"),
					GetPropValue(configStr, "Database"), GetPropValue(configStr, "Uid"), GetPropValue(configStr, "Pwd"));

			// The WebSDK classes (DomainUser, FileboxFile) and the file groups read it from there.
			GlobalConfig.Initialize(_connString, "", false);
			return true;
		}

		public bool TestDatabase()
		{
			bool result = false;
			Console.Write("Testing database...");
			SqlConnection conn = new SqlConnection(_connString);
			try
			{
				conn.Open();
				result = true;
				Console.WriteLine("OK");
			}
			catch (SqlException ex)
			{
				Console.WriteLine("Database Error: {0}", ex.Message);
			}
			finally
			{
				conn.Close();
			}
			return result;
		}

		/// <summary>True with no account to impersonate; the impersonation is never undone.</summary>
		public bool Impersonate()
		{
			if (_impersonateAccount == "")
				return true;

			Console.Write("Impersonate to {0}...", _impersonateAccount);
			IntPtr token = IntPtr.Zero;
			if (LogonUser(_impersonateAccount, null, _impersonatePassword, LOGON32_LOGON_NETWORK_CLEARTEXT, LOGON_TYPE_PROVIDER_DEFAULT, ref token))
			{
				new WindowsIdentity(token).Impersonate();
				Console.WriteLine("OK");
				return true;
			}
			Console.WriteLine("Error: cannot impersonate to {0}.", _impersonateAccount);
			return false;
		}

		/// <summary>The value after "name=" up to the next ';', or "".</summary>
		private static string GetPropValue(string source, string name)
		{
			Match m = new Regex(name + @"=([^;]*);{0,1}", RegexOptions.IgnoreCase).Match(source);
			return m.Success ? m.Groups[1].ToString() : "";
		}
	}
}
