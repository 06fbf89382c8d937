/*
 * Builds the SQL Server connection string from the registry and wraps the queries the push service
 * runs: global config reads and writes, reading and deleting the notify list, its current
 * identity, and the subscription and rule tables. Initialize must run before any other member uses
 * ConnString. Methods taking a SqlConnection leave it to the caller: those running commands
 * directly need it open, while the DataSet readers let SqlDataAdapter.Fill open a closed one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Security.Cryptography;                
using System.Text;
using Microsoft.Win32;
using System.Text.RegularExpressions;                 

namespace mc7webpush
{
	class Mcsp
	{
        /// <summary>
        /// Stays null until Initialize finds a registry value.
        /// </summary>
        public static string ConnString { get; set; }

		public Mcsp()
        {
        }
        
        public static void Initialize()
        {
            string conn = "";

            // The stored string may be in OLE DB or ODBC style; both are reduced to keywords
            // SqlConnection accepts.
            using (RegistryKey keySystem = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System", false))
            {
                if (keySystem != null)
                    conn = (string)keySystem.GetValue("Conn String");
            }
            
            string server;
            string database;
            string uid;
            string pwd;

            if (!String.IsNullOrEmpty(conn))
            {
                // Example: "Provider=SQLOLEDB;Data Source=srv;Initial Catalog=db;User
                // ID=u;Password=p" takes this branch and yields
                // Server=srv;Database=db;UID=u;PWD=p.
                if (GetPropValue(conn, "Provider").StartsWith("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
                {
                     server = GetPropValue(conn, "Data Source");
                    database = GetPropValue(conn, "Initial Catalog");
                         uid = GetPropValue(conn, "User ID");
                         pwd = GetPropValue(conn, "Password");
                }
                else
                {
                       server = GetPropValue(conn, "Server");
                     database = GetPropValue(conn, "Database");
                          uid = GetPropValue(conn, "Uid");
                          pwd = GetPropValue(conn, "Pwd");
                }

                // Keys missing from the stored string become empty values rather than errors.
                ConnString = String.Format("Server={0};Database={1};UID={2};PWD={3}", server, database, uid, pwd);
            }
        }

        /// <summary>
        /// Opens a connection once to prove ConnString works and prints the outcome to the console.
        /// </summary>
        public bool TestDatabase()
        {
            bool ret = false;

            Console.Write("Testing database...");
            SqlConnection conn = new SqlConnection(ConnString);
            try
            {
                conn.Open();
                ret = true;
                Console.WriteLine("OK");
            }
            catch (SqlException e)
            {
                Console.WriteLine("Database Error: {0}", e.Message);
            }
            finally
            {
                conn.Close();
            }
            
            return ret;
        }

        public void McGlobalConfigUpdate(string attrName, string attrValue)
        {
            using (SqlConnection conn = new SqlConnection(ConnString)) {
                conn.Open();
                
                SqlCommand cmd = new SqlCommand("UPDATE dbo.McGlobalConfig SET gc_attrvalue=@attrValue WHERE gc_attrname=@attrName", conn);
                cmd.Parameters.Add("@attrValue", SqlDbType.NVarChar);
                cmd.Parameters.Add("@attrName", SqlDbType.NVarChar);

                cmd.Parameters["@attrValue"].Value = attrValue;
                cmd.Parameters["@attrName"].Value = attrName;
                
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Calls the McGlobalConfigGetValue stored procedure; the output value is limited to 260
        /// characters, and a database NULL comes back as an empty string.
        /// </summary>
        public string McGlobalConfigGetValue(SqlConnection connection, string attrName)
        {
            SqlCommand cmd = new SqlCommand("McGlobalConfigGetValue", connection);

            cmd.CommandType = CommandType.StoredProcedure;
            
            cmd.Parameters.Add("@AttrName", SqlDbType.NVarChar, 40);
            cmd.Parameters["@AttrName"].Value = attrName;

            cmd.Parameters.Add("@AttrValue", SqlDbType.NVarChar, 260);
            cmd.Parameters["@AttrValue"].Direction = ParameterDirection.Output;

            cmd.ExecuteNonQuery();
                
            return IsNull(cmd.Parameters["@AttrValue"].Value, "");
        }

        public DataSet WpuMailNotifyListSelect(SqlConnection connection) {
            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("SELECT * FROM dbo.WpuMailNotifyList", connection));

            DataSet ds = new DataSet();
            da.Fill(ds, "WpuMailNotifyList");

            return ds;
        }

        public void WpuMailNotifyListDelete(SqlConnection connection, string idList) {
            // only numeric ids are put into the statement
            StringBuilder ids = new StringBuilder();
            // Example: "45, x,44" becomes "45,44"; a null list or one with no integers runs no
            // command.
            foreach (string item in (idList ?? "").Split(','))
            {
                int id;
                if (int.TryParse(item.Trim(), out id))
                {
                    if (ids.Length > 0)
                        ids.Append(",");
                    ids.Append(id);
                }
            }

            if (ids.Length == 0)
                return;

            SqlCommand cmd = new SqlCommand("DELETE dbo.WpuMailNotifyList WHERE mn_id in (" + ids.ToString() + ")", connection);
            cmd.ExecuteNonQuery();
        }
        
        public void WpuMailNotifyListDeleteOld(SqlConnection connection) {
            // DATEDIFF(dd) counts date boundaries crossed, so a row received eight calendar days
            // ago is removed whatever its hour.
            SqlCommand cmd = new SqlCommand("DELETE dbo.WpuMailNotifyList WHERE DATEDIFF(dd, mn_rstime, GETUTCDATE()) > 7", connection);
            cmd.ExecuteNonQuery();
        }
        
        public int WpuMailNotifyListGetIdentity(SqlConnection connection)
        {
            // IDENT_CURRENT returns the last identity issued for the table in any session, as a
            // numeric that arrives as decimal.
            SqlCommand cmd = new SqlCommand("SELECT IDENT_CURRENT('WpuMailNotifyList')", connection);
            decimal dVal = (decimal)cmd.ExecuteScalar();
            return Decimal.ToInt32(dVal);
        }

        public DataSet WpuUserSubscriptionSelect(SqlConnection connection) {
            // Builds each user's address as userId@domain from the user and domain tables; users
            // without a subscription row are absent.
            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("SELECT w.du_id, du_userId + '@' + dm_name as du_email, ud_scope, ud_subscription, ud_time FROM dbo.WpuUserSubscription w, McDomainUser u, McDomain d WHERE w.du_id = u.du_id and u.dm_id = d.dm_id", connection));

            DataSet ds = new DataSet();
            // Callers read Tables[0], so the table name given here does not affect them.
            da.Fill(ds, "WpuMailNotifyList");

            return ds;
        }

        public DataSet WpuUserNotifyRuleSelect(SqlConnection connection)
        {
            SqlDataAdapter da = new SqlDataAdapter(new SqlCommand("SELECT * FROM dbo.WpuUserNotifyRule", connection));

            DataSet ds = new DataSet();

            da.Fill(ds, "WpuUserNotifyRule");

            return ds;
        }

		private static string GetPropValue(string source, string name)
		{
			string ret = "";
			// Unanchored, case-insensitive match of name= followed by everything up to the next
			// semicolon; a missing key returns an empty string.
			Regex regex = new Regex(name + @"=([^;]*);{0,1}", RegexOptions.IgnoreCase);
            
            Match m = regex.Match(source);
			if (m.Success)
				ret = m.Groups[1].ToString();
			
			return ret;
		}

        private string IsNull(object obj, string defaultValue)
        {
            // Any non-DBNull value is cast to string.
            return ((obj is DBNull) ? defaultValue : (string)obj);
        }
	}
}
