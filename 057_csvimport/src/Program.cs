/*
 * Creates mail users in bulk from a CSV file under one existing domain, using a database
 * connection string read from the registry. Main parses the arguments and must call Initialize,
 * then TestDatabase, then Import, in that order, because Initialize fills the connection string
 * the later steps use. Import looks up the domain, reads the file line by line, splits each line
 * into five fields, and creates each user in the database and then in the LDAP directory. Problems
 * are reported on the console and never thrown to the caller.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections;

using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.Crypt;
using TABS.MailCarrier.AuxLib;
using DomainUser = TABS.MailCarrier.AuxLib.Users.DomainUser;

namespace csvimport
{
	class Program
	{
		static void Main(string[] args)
		{
			// Only "csvfile -domain name" passes this check. If the second argument is not
			// "-domain", domainName stays empty and Import reports that the domain does not exist.
			if (args.Length != 3)
			{
				Console.WriteLine("Usage: csvimport csvfile -domain domain_name");
				return;
			}

			string importFile = "";
			string domainName = "";
			for (int n = 0; n < args.Length; n++)
			{
				if (n == 0)
				{
                    importFile = args[0];
				}
				else
				{
					switch (args[n].ToLower())
					{
						case "-domain":
							domainName = args[n + 1];
							n++;
							break;
					}
				}
			}

			CsvImport cs = new CsvImport();
			if (cs.Initialize() == true)
			{
				if (cs.TestDatabase() == true)
				{
					// The domain is lowered here because Import compares it against lowered names
					// from the database.
					cs.Import(importFile, domainName.ToLower());
				}
			}
			else
			{
				Console.WriteLine("Error: cannot initialize this program.");
			}
		}
	}

	public class CsvImport
	{
		private string _appPath = null;
		private string _connString = null;
		private bool _useEncPassword = false;

		public CsvImport()
		{
		}

		/// <summary>
		/// Returns true whenever the registry holds a non-empty connection string, without checking
		/// that the parsed values are usable. The string is rebuilt in SqlClient form from either
		/// SQLOLEDB keys or Server/Database/Uid/Pwd keys.
		/// </summary>
		public bool Initialize()
		{
			string cs = "";

			RegistryKey rkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7");
			if (rkey != null)
			{
				_appPath = rkey.GetValue("") as string;
				rkey.Close();
			}

			rkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System");
			if (rkey != null)
			{
				cs = (string)rkey.GetValue("Conn String");
				// A missing value defaults to 0, so passwords are stored unencrypted unless the
				// value is exactly 1.
				_useEncPassword = (int)rkey.GetValue("UseEncryptPassword", 0) == 1;
				rkey.Close();
			}

			if (!String.IsNullOrEmpty(cs))
			{
				string provider = GetPropValue(cs, "Provider");
				string server, database, uid, pwd;

				if (provider.StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
				{
					server = GetPropValue(cs, "Data Source");
					database = GetPropValue(cs, "Initial Catalog");
					uid = GetPropValue(cs, "User ID");
					pwd = GetPropValue(cs, "Password");
				}
				else
				{
					server = GetPropValue(cs, "Server");
					database = GetPropValue(cs, "Database");
					uid = GetPropValue(cs, "Uid");
					pwd = GetPropValue(cs, "Pwd");
				}

				_connString = string.Format("Server={0};Database={1};UID={2};PWD={3}", server, database, uid, pwd);

				return true;
			}
			return false;
		}

		public bool TestDatabase()
		{
			bool success = false;

			Console.Write("Testing database...");

			// Reports failure by returning false. The connection is closed in the finally block
			// whether or not Open succeeded.
			SqlConnection conn = new SqlConnection(_connString);
			try
			{
				conn.Open();
				success = true;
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

			return success;
		}

		public void Import(string csvFile, string domainName)
		{
			try
			{
				Guid domainId = Guid.Empty;

				// check domain
				SqlConnection conn = new SqlConnection(_connString);

				Console.Write("Testing domain({0})...", domainName);
				DataSet ds = Mcsp.McDomainSelectAll(conn);
				// Matches the domain case-insensitively by lowering each stored name. The first
				// match wins, and Guid.Empty means no match.
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					string cmpName = ((string)dr["dm_name"]).ToLower();
					if (cmpName == domainName)
					{
						domainId = (Guid)dr["dm_id"];
						break;
					}
				}

				if (domainId != Guid.Empty)
				{
					Console.WriteLine("OK");
				}
				else
				{
					Console.WriteLine("ERR: doesnot exist.");
					return;
				}

				DomainUser du = new DomainUser(_connString);
				Guid userGroup = du.GetDomainUsersAccessGroup(domainId);

				// import csv
				int lineNum = 0;
				System.Text.Encoding enc = this.GetEncodingFromTextFile(csvFile);
				using (StreamReader sr = new StreamReader(csvFile, enc))
				{
					string readText;
					while ((readText = sr.ReadLine()) != null)
					{
						lineNum++;
						string[] userFields = SplitQuoted(readText, ',');
						// One malformed line ends the whole import, but users created from earlier
						// lines are kept.
						if (userFields.Length != 5)
						{
							Console.WriteLine("ERR: Invalid csv field format");
							Console.WriteLine("ERR Line {0}: {1}", lineNum, readText);
							break;
						}

						string userName = userFields[0];
						string alias = userFields[1];
						string password = userFields[2];
						long maxIO, maxDisk;
                        
						// A field that fails to parse leaves the value at 0.
						long.TryParse(userFields[3], out maxIO);
						long.TryParse(userFields[4], out maxDisk);

						// Both limits are scaled by 1047552; for example, 2 in the file becomes
						// 2095104.
						maxIO *= 1047552;
						maxDisk *= 1047552;

						// An empty alias falls back to the user name. A password that is empty or
						// only whitespace is replaced by the user name.
						if (alias == "")
					    {
							alias = userName;
						}
						if (password.Trim() == "")
						{
							password = userName;
						}

						Console.Write("Creating {0}@{1}...", userName, domainName);

						// The license is checked again for every line, so a limit reached partway
						// through makes each later line fail with its own message.
						License lic = new License(_connString);
						if (lic.CanCreateUser())
						{
							string encPassword = password;
							if (_useEncPassword == true)
							{
								// Only the database copy is encrypted. The LDAP call below gets
								// the plain password.
								encPassword = CryptPassword.Encrypt(password);
							}

							Guid userId = du.CreateUser(domainId, userName, alias, encPassword, Mcsp.UserForwardFlag.None, "",
								Mcsp.UserSpamFlag.TagAndDeliver, Mcsp.UserServiceFlag.MailIn | Mcsp.UserServiceFlag.MailOut | Mcsp.UserServiceFlag.InternetAccess,
								maxIO, maxDisk,
								userGroup);

							// CreateUser returning Guid.Empty is treated as the user already
							// existing, and in that case no LDAP entry is made.
							if (userId != Guid.Empty)
							{
								// LDAP
								LdapConnector ldap = new LdapConnector(_connString, domainId);
								ldap.CreateUser(userName, password, alias);

								Console.WriteLine("OK");
							}
							else
							{
								Console.WriteLine("ERR: duplicate");
							}
						}
						else
						{
							Console.WriteLine("ERR: insufficient license");
						}
					}
					sr.Close();
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Import Error: {0}", e.Message);
			}
		}

		/// <summary>
		/// Returns the text after the first case-insensitive "name=" up to the next semicolon, or
		/// an empty string if the key is absent. For example, "Data Source=srv;Initial Catalog=db"
		/// with "Data Source" gives "srv".
		/// </summary>
		private string GetPropValue(string source, string name)
		{
			string prop = "";
			string pattern = name + @"=([^;]*);{0,1}";

			Regex r = new Regex(pattern, RegexOptions.IgnoreCase);
			Match m = r.Match(source);
			if (m.Success)
			{
				prop = m.Groups[1].ToString();
			}

			return prop;
		}

		/// <summary>
		/// Splits on the delimiter except inside double quotes. Quote characters are dropped and
		/// only toggle the quoted state, so a,"b,c",d gives a, b,c and d. An empty line gives one
		/// empty field, and a trailing delimiter adds one more empty field.
		/// </summary>
		private static string[] SplitQuoted(string text, char delimiter)
		{
			ArrayList list = new ArrayList();
			string buffer = "";
			bool quoted = false;

			foreach (char c in text)
			{
				if (quoted == false && c == delimiter)
				{
					list.Add(buffer);
					buffer = "";
				}
				else if (c == '\"')
				{
					if (quoted == true)
					{
						quoted = false;
					}
					else
					{
						quoted = true;
					}
				}
				else
				{
					buffer += c;
				}
			}
			list.Add(buffer);

            return (string[])list.ToArray(typeof(string));
		}

		private static string[] SplitQuoted(string text, string delimiters)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text", "text is null.");
			}
			if (delimiters == null || delimiters.Length < 1)
			{
				delimiters = " \t";
			}

			ArrayList list = new ArrayList();

			string pattern = @"""([^""\\]*[\\.[^""\\]*]*)""|([^" + delimiters + "]+)";
			
			foreach (Match match in Regex.Matches(text, pattern))
			{
				string v1 = match.Groups[1].Value;
				string v2 = match.Groups[2].Value;
				if (v2 != null && v2.Length > 0)
				{
					list.Add(v2);
				}
				else
				{
					list.Add(v1);
				}
			}

			return (string[])list.ToArray(typeof(string));
		}

        /// <summary>
        /// Reads the first four bytes to choose the reader's encoding. Any byte order mark listed
        /// below selects the "Unicode" encoding, and every other case selects the system default
        /// code page, GetEncoding(0).
        /// </summary>
        private System.Text.Encoding GetEncodingFromTextFile(string txtFile)
        {
            System.Text.Encoding enc = null;

            System.IO.FileStream fs = new System.IO.FileStream(txtFile,
                System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            if (fs.CanSeek)
            {
                byte[] bom = new byte[4];
                // A file shorter than four bytes leaves the rest of the buffer at zero, and those
                // zero bytes are compared as if they had been read.
                fs.Read(bom, 0, 4);

                // 00 00 FE FF = UTF-32BE
                // FF FE 00 00 = UTF-32LE
                // FE FF ## ## = UTF-16BE
                // FF FE ## ## = UTF-16LE
                // EF BB BF = UTF-8
                if ((bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF) || // utf-8
                    (bom[0] == 0xFF && bom[1] == 0xFE) ||      // ucs-2le, ucs-4le, and ucs-16le
                    (bom[0] == 0xFE && bom[1] == 0xFF) ||      // ucs-2be, ucs-4be, and ucs-16be
                    (bom[0] == 0 && bom[1] == 0 && bom[2] == 0xFE && bom[3] == 0xFF)    // ucs-4
                )
                {
                    enc = System.Text.Encoding.GetEncoding("Unicode");
                }
                else
                {
                    // ansi
                    enc = System.Text.Encoding.GetEncoding(0);
                }
            }
            else
            {
                // ansi
                enc = System.Text.Encoding.GetEncoding(0);
            }

            fs.Close();

            return enc;
        }
    }
}
