/*
 * Static helpers for the snap-in, plus an IP list item that sorts by address. GlobalUtil tests
 * address and account text with regular expressions, sets named global events to tell other
 * processes that options changed, and hashes credentials with SHA-256. It also writes admin-log
 * entries and looks up domains through GlobalConfig.ConnString. It builds PEM certificate files by
 * running an external tool and parsing that tool's XML output. IpListItem stores an IPv4 address
 * as a number, so items sort by address while equality goes by key.
 */
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Microsoft.ManagementConsole.MceSnapin
{
    #region GlobalUtil
    public class GlobalUtil
    {
        private GlobalUtil() { }

        #region GlobalUtil: IsIpv4Address
        public static bool IsIpv4Address(string ip)
        {
            Regex re = new Regex(@"[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}", RegexOptions.IgnoreCase);
            return re.IsMatch(ip);
        }
        #endregion

        #region GlobalUtil: IsEmailAddress
        public static bool IsEmailAddress(string emailAddr)
        {
            Regex re = new Regex(@"[-+.'!=_#$%&\w\x22]+@\w+([-.]\w+)*\.\w+([-.]\w+)*", RegexOptions.IgnoreCase);
            return re.IsMatch(emailAddr);
        }
        #endregion

        #region GlobalUtil: IsValidMailAccount
        public static bool IsValidMailAccount(string account)
        {
            // Only the first match is compared with the whole text, so " ab" fails because the
            // match "ab" has length 2 and the text has length 3. An empty account gives an empty
            // match of length 0 and returns true.
            Regex re = new Regex(@"[-.'!=_#$%&\w\x22]+", RegexOptions.IgnoreCase);
            string strMatch = re.Match(account).Value;
            return (strMatch.Length == account.Length);
        }
        #endregion

        #region GlobalUtil: NotifySmtprOptionChange
        public static void NotifySmtprOptionChange()
        {
            try
            {
                // OpenExisting throws when no event of that name exists, and the empty catch then
                // drops the notification without a trace. The other Notify methods follow the same
                // pattern with their own event names.
                EventWaitHandle.OpenExisting(@"Global\mc7_smtpr_optionchange").Set();
            }
            catch { }
        }
        #endregion

        #region GlobalUtil: NotifySmtpsOptionChange
        public static void NotifySmtpsOptionChange()
        {
            try
            {
                EventWaitHandle.OpenExisting(@"Global\mc7_smtps_optionchange").Set();
            }
            catch { }
        }
        #endregion

        #region GlobalUtil: NotifyPop3OptionChange
        public static void NotifyPop3OptionChange()
        {
            try
            {
                EventWaitHandle.OpenExisting(@"Global\mc7_pop3_optionchange").Set();
            }
            catch { }
        }
        #endregion

        #region GlobalUtil: NotifyImapOptionChange
        public static void NotifyImapOptionChange()
        {
            try
            {
                EventWaitHandle.OpenExisting(@"Global\mc7_imap_optionchange").Set();
            }
            catch { }
        }
        #endregion

        #region GlobalUtil: NotifyAvhostOptionChange
        public static void NotifyAvhostOptionChange()
        {
            try
            {
                EventWaitHandle.OpenExisting(@"Global\mc7_avhost_optionchange").Set();
            }
            catch { }
        }
        #endregion

        #region GetSha256Hash
        public static string GetSha256Hash(string uid, string passwd)
        {
            // The user id is lowercased, so "Admin" and "admin" hash alike, while the password
            // keeps its case; the hex loop yields 64 lowercase characters.
            string strValue = String.Format("{0}:{1}", uid.ToLower(), passwd);
            // ASCII and the UTF-16 encoding in GetSha256HashUnicode give different bytes, and so
            // different digests, for the same uid and password. A stored hash must be checked with
            // the method that made it.
            Encoding enc = Encoding.ASCII;

            System.Security.Cryptography.SHA256Managed sha = new System.Security.Cryptography.SHA256Managed();
            byte[] hash = sha.ComputeHash(enc.GetBytes(strValue));
            StringBuilder content = new StringBuilder();
            foreach (byte by in hash) content.AppendFormat("{0:x2}", by);
            return content.ToString();
        }
        #endregion

        #region GetSha256HashUnicode
        public static string GetSha256HashUnicode(string uid, string passwd)
        {
            string strValue = String.Format("{0}:{1}", uid.ToLower(), passwd);
            Encoding enc = Encoding.Unicode;

            System.Security.Cryptography.SHA256Managed sha = new System.Security.Cryptography.SHA256Managed();
            byte[] hash = sha.ComputeHash(enc.GetBytes(strValue));
            StringBuilder content = new StringBuilder();
            foreach (byte by in hash) content.AppendFormat("{0:x2}", by);
            return content.ToString();
        }
        #endregion

        #region WriteAdminAccessLog
        public static void WriteAdminAccessLog(int operation, string remark)
        {
            // Exceptions from Open or the insert propagate to the caller after finally closes the
            // connection. The source "mmc" and the account "sa" are the same for every entry.
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString))
            {
                try
                {
                    conn.Open();

                    TABS.MailCarrier.StgBase.Mcsp.McAdminAccessLogInsert(conn, null,
                        "mmc", new System.Data.SqlTypes.SqlString("sa"), operation, remark);
                }
                finally
                {
                    conn.Close();
                }
            }
        }
        #endregion

        #region GetDomainName
        public static string GetDomainName(Guid id)
        {
            string strDmName = "";
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
            System.Data.DataSet ds = TABS.MailCarrier.StgBase.Mcsp.McDomainSelectById(conn, id);
            // Returns "" when no domain has that id; otherwise it returns the first row's dm_name.
            if (ds.Tables[0].Rows.Count > 0)
            {
                strDmName = (string)ds.Tables[0].Rows[0]["dm_name"];
            }

            return strDmName;
        }
        #endregion

        #region MakePemFileFromCertStore
        public static bool MakePemFileFromCertStore(string pemFileList, out string makePemError)
        {
            // Names may be separated by commas, semicolons or spaces, and empty entries are
            // dropped, so "a.pem;;b.pem" gives two names; each name is looked up under
            // AppPath\Cert.
            makePemError = "";

            //TLS Cert filtering
            string[] certList = pemFileList.Split(new Char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Collects the base names of missing files as a ';'-terminated list, which is passed
            // to the tool; if a.pem and b.pem are both missing, the list is "a;b;".
            string validateCertFormat = "";
            foreach (string url in certList)
            {
                string lpFile = String.Format("{0}\\Cert\\{1}", GlobalConfig.AppPath, url);

                // The extension check ignores case, so "A.PEM" passes; the first name without a
                // .pem extension ends the method with false before the tool runs.
                if (System.String.Compare(System.IO.Path.GetExtension(lpFile), ".pem", true) != 0)
                {
                    makePemError = String.Format("{0} - {1}", url, Resource1.MakePemError10);

                    return false;
                }

                if (!System.IO.File.Exists(lpFile))
                {
                    string certName = System.IO.Path.GetFileNameWithoutExtension(url);
                    validateCertFormat += certName + ';';
                }
            }

            // When every listed file already exists, the tool isn't run and the method returns
            // true.
            if (validateCertFormat.Length > 0)
            {
                try
                {
                    System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo();
                    si.FileName = System.IO.Path.Combine(GlobalConfig.AppPath, "Tools", "solleno.exe");
                    si.Arguments = String.Format(@"makepem -force -xmlresult ""{0}""", validateCertFormat);
                    si.RedirectStandardOutput = true;
                    si.RedirectStandardInput = false;
                    si.UseShellExecute = false;
                    si.CreateNoWindow = true;

                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo = si;
                    p.Start();
                    string lpResult = p.StandardOutput.ReadToEnd();
                    p.Close();

                    if (lpResult != "")
                    {
                        System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
                        // A null XmlResolver keeps the parser from fetching external resources
                        // that the tool's output refers to.
                        xdoc.XmlResolver = null;
                        xdoc.Load(new System.IO.StringReader(lpResult));
                        System.Xml.XmlNodeList nodeElements = xdoc.GetElementsByTagName("result");
                        foreach (System.Xml.XmlNode node in nodeElements)
                        {
                            // Each result element needs retcode and host children; a missing child
                            // or a non-numeric retcode throws, and the catch below reports it.
                            int retcode = System.Int32.Parse(((System.Xml.XmlElement)node)["retcode"].InnerText);
                            if (retcode != 0)
                            {
                                string host = ((System.Xml.XmlElement)node)["host"].InnerText;
                                string errmsg = "";

                                // Codes 1 to 3 map to resource messages; other nonzero codes still
                                // add a line, but its message is empty.
                                switch (retcode)
                                {
                                    case 0x01: errmsg = Resource1.MakePemError01; break;
                                    case 0x02: errmsg = Resource1.MakePemError02; break;
                                    case 0x03: errmsg = Resource1.MakePemError03; break;
                                }

                                makePemError += String.Format("{0} - {1}\n", host, errmsg);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as the tool not starting or malformed XML, adds one line
                    // that names the whole list.
                    makePemError += String.Format("{0} - {1}\n", validateCertFormat, ex.Message);
                }
            }

            // Success means no error text at all, whether the errors came from the tool's results
            // or from exceptions.
            return (makePemError == "");
        }
        #endregion

        #region GetFormattedFileSize
        /// <summary>
        /// Same tiers as the int version, plus a GB tier from 2^30 bytes; for example 3221225472
        /// gives "3.0GB". The N formats use the current culture's separators.
        /// </summary>
        public static string GetFormattedFileSize(long fileSize)
        {
            if (fileSize == 0)
            {
                return "0KB";
            }
            else if (fileSize < 1024)
            {
                return "1KB";
            }
            else if (fileSize < 1048576)
            {
                return String.Format("{0:N0}KB", fileSize / 1024);
            }
            else if (fileSize < 1073741824)
            {
                return String.Format("{0:N1}MB", fileSize / 1048576.0);
            }
            else
            {
                return String.Format("{0:N1}GB", fileSize / 1073741824.0);
            }
        }
        #endregion
	}
    #endregion

    #region IpListItem Class
    /// <summary>
    /// Equality uses only _key and ordering uses only _ip, so two items with different keys and the
    /// same address compare as 0 while Equals returns false.
    /// </summary>
    public class IpListItem : IEquatable<IpListItem>, IComparable<IpListItem>
    {
        public string _key;
        public string _displayText;
        public uint _ip;

        public IpListItem(string key, string displayText, string ip4sorting)
        {
            _key = key;
            _displayText = displayText;

            byte[] addressBytes = IPAddress.Parse(ip4sorting).GetAddressBytes();
            Array.Reverse(addressBytes);
            _ip = BitConverter.ToUInt32(addressBytes, 0);
        }

        public string Key
        {
            get
            {
                return _key;
            }
        }

        public string DisplayText
        {
            get
            {
                return _displayText;
            }
        }

        public bool Equals(IpListItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (_key == other._key)
            {
                return true;
            }

            return false;
        }

        public int CompareTo(IpListItem other)
        {
            if (_ip < other._ip)
            {
                return -1;
            }
            else if (_ip == other._ip)
            {
                 return 0;
            }
            else
            {
                return 1;
            }
        }
    }
    #endregion
}
