/*
 * Exports server certificates from the local machine's Windows stores into PEM files, one per
 * host, and prints a report for each host as XML or plain text. Each PEM file holds the private
 * key, the certificate and the CA chain. Make takes host names from its argument or, when none are
 * given, from certificate name columns in the database. For each host it finds a currently valid
 * certificate whose subject CN is the host or its wildcard, exports it with its chain to a
 * temporary PFX, and turns that into PEM by running openssl.exe three times. A thumbprint map kept
 * in a text file under the Cert folder is loaded first, used to skip unchanged certificates,
 * updated on each successful conversion, and written back only if something changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace solleno
{
    class MakePem
    {
        /// <summary>
        /// CreatePem throws this with codes 1 and 2, and Make puts ErrorCode into the report; Make
        /// itself uses 0 for success and 3 for a host without a usable certificate.
        /// </summary>
        public class CreatePemException : Exception
        {
            public CreatePemException(int errCode, string message) :base(message)
            {
                ErrorCode = errCode;
            }
            public int ErrorCode
            {
                get;
                set;
            }
        }
        /// <summary>
        /// One report entry per attempt; CN holds the subject string that was tried, such as
        /// "CN=mail.test" or "CN=*.mail.test", not the bare host, and one host can produce several
        /// entries.
        /// </summary>
        public class MakePemResult
        {
            public MakePemResult(string cN, int retCode, string message)
            {
                this.CN = cN;
                this.RetCode = retCode;
                this.Message = message;
            }
            public string CN
            {
                get;
                set;
            }
            public int RetCode
            {
                get;
                set;
            }
            public string Message
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Created in Make, and AppPath and ConnString are read from it by the helper methods, so
        /// none of them can run before Make has set it.
        /// </summary>
        Initializer _init;
        /// <summary>
        /// Maps a subject CN string to the thumbprint of the certificate last converted for it; it
        /// is filled from and saved to mc7certmap.inx in the Cert folder.
        /// </summary>
        Dictionary<string, string> _covertedMap;

        public MakePem()
        {
            this._covertedMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// force skips the thumbprint check so every matching certificate is converted again;
        /// xmlResult picks the report format; hosts is a comma or semicolon separated list, and an
        /// empty list means all hosts found in the database.
        /// </summary>
        public void Make(bool force,bool xmlResult,string hosts)
        {
            bool bChanged = false;
            List<MakePemResult> makePemResults = new List<MakePemResult>();
            _init = new Initializer();
            // If initialization fails, nothing is converted, the map file is not touched, and the
            // else branch prints a bare report and returns.
            if (_init.Initialize())
            {
                // All working files live here: the map file, the temporary PFX named by
                // thumbprint, and the PEM named by host, for example AppPath\Cert\mail.test.pem.
                string certPath = string.Format("{0}\\Cert", _init.AppPath);
                LoadConvertedMap(certPath);
                // Stores are searched in this order, and the first store that yields a handled
                // certificate ends the search for that host, so a match in My hides any in
                // WebHosting.
                string[] cerLocId = new string[] { "My", "WebHosting" };
                // Splitting "a.test;;b.test," gives two hosts because empty entries are dropped.
                string[] record = hosts.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);//ssl Cert name
                if (record.Length == 0)
                {
                    record = GetAllHostsFromServerConfig();
                }
                foreach (string host in record)
                {
                    bool bOK = false;
                    foreach (string certLoc in cerLocId)
                    {
                        // Both stores are opened in LocalMachine, so the process needs read access
                        // to the machine stores and, for the later export, to their private keys.
                        X509Store store = new X509Store(certLoc, StoreLocation.LocalMachine);
                        store.Open(OpenFlags.ReadOnly);
                        foreach (X509Certificate2 x509 in store.Certificates)
                        {
                            string cn = string.Format("CN={0}", host);
                            // The exact CN is tried first for each certificate; only when it fails
                            // is the same certificate tested against the wildcard form below.
                            if (ValidCertificate(x509, cn))
                            {
                                string sThumbprint = x509.Thumbprint;
                                // Without force, a certificate whose thumbprint equals the one
                                // recorded for this CN counts as done and ends the search without
                                // writing a file or adding a report entry.
                                if (!force)
                                {
                                    // check is thumnail changed?
                                    if (!IsNewCert(cn, sThumbprint))
                                    {
                                        bOK = true;
                                        break;
                                    }
                                }
                                try
                                {
                                    // The PEM is written under the host name even when the
                                    // wildcard certificate matched, so each host gets its own
                                    // file.
                                    CreatePem(certPath, x509, host);
                                    makePemResults.Add(new MakePemResult(cn, 0, string.Format("{0}/\"{1}\" pem created", host, x509.FriendlyName)));
                                    // Recorded only after the PEM exists, so a failed conversion
                                    // leaves no entry and the next run tries again.
                                    _covertedMap[cn] = sThumbprint;
                                    bChanged = true;
                                    bOK = true;

                                }
                                catch (CreatePemException ex)
                                {
                                    // A failing certificate does not stop the search: the loop
                                    // moves on to the next certificate in the store, and bOK stays
                                    // false unless a later one succeeds.
                                    makePemResults.Add(new MakePemResult(cn, ex.ErrorCode, ex.Message));
                                    continue;
                                }
                                break;
                            }
                            else
                            {
                                // Wildcard fallback: for host mail.test the subject must start
                                // with CN=*.mail.test.
                                cn = string.Format("CN=*.{0}", host);
                                if (ValidCertificate(x509, cn))
                                {
                                    string sThumbprint = x509.Thumbprint;
                                    if (!force)
                                    {
                                        // check is thumnail changed?
                                        if (!IsNewCert(cn, sThumbprint))
                                        {
                                            bOK = true;
                                            break;
                                        }
                                    }
                                    try
                                    {
                                        CreatePem(certPath, x509, host);
                                        makePemResults.Add(new MakePemResult(cn, 0, string.Format("{0}/\"{1}\" pem created", host, x509.FriendlyName)));
                                       _covertedMap[cn] = sThumbprint;
                                        bChanged = true;
                                        bOK = true;
                                    }
                                    catch (CreatePemException ex)
                                    {
                                        makePemResults.Add(new MakePemResult(cn, ex.ErrorCode, ex.Message));
                                        continue;
                                    }
                                    break;
                                }
                            }
                        }

                        // bOK, set by either a skip or a success, stops the store loop, so each
                        // host entry yields at most one PEM.
                        if (bOK)
                            break;
                    }

                    // A host with no handled certificate gets code 3 even when conversion errors
                    // were already reported for it.
                    if (!bOK)
                        makePemResults.Add(new MakePemResult(string.Format("CN={0}", host), 3, string.Format("{0} No valid certificate", host)));
                }
                // The map file is rewritten only after at least one successful conversion.
                if (bChanged)
                    SaveConvertedMap(certPath);
            }
            else
            {
                // In XML mode the failure report is an empty makepem element, so a caller sees no
                // result entries rather than an error text.
                if (xmlResult)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    XmlElement root = xmlDoc.CreateElement("makepem");
                    xmlDoc.AppendChild(root);
                    Console.Write(xmlDoc.OuterXml);
                }
                else
                    Console.Write(string.Format("Initialize failed"));
                return;
            }
            {
                if (xmlResult)
                {
                    try
                    {
                        // <makepem>
                        //    <result>
                        //       <host>host</host>
                        //       <retcode>0</retcode>
                        //       <message></message>
                        //    </result>
                        // </makepem>
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement root = xmlDoc.CreateElement("makepem");
                        xmlDoc.AppendChild(root);
                        // Each attempt becomes one result element with host, retcode and message
                        // children in that order; the host text is the CN string.
                        foreach (MakePemResult item in makePemResults)
                        {
                            XmlElement host = xmlDoc.CreateElement("host");
                            XmlElement retcode = xmlDoc.CreateElement("retcode");
                            XmlElement message = xmlDoc.CreateElement("message");
                            host.InnerText = item.CN;
                            retcode.InnerText = item.RetCode.ToString();
                            message.InnerText = item.Message;
                            XmlElement result = xmlDoc.CreateElement("result");
                            result.AppendChild(host);
                            result.AppendChild(retcode);
                            result.AppendChild(message);
                            root.AppendChild(result);
                        }
                        Console.Write(xmlDoc.OuterXml);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Text mode joins the messages with "; ", so two results give for example
                    // h1/"F" pem created; h2 No valid certificate; with a trailing separator.
                    StringBuilder rc=new StringBuilder();
                    if(makePemResults.Count==0)
                        rc.Append("No certificate to convert");
                    else
                    {
                    foreach(MakePemResult item in makePemResults)
                    {
                        rc.Append(item.Message);
                        rc.Append("; ");
                        }
                    }
                    Console.Write(rc.ToString());
                }
            }

        }

        /// <summary>
        /// The subject's first part must be exactly cn and the key must be present. Validity uses local time,
        /// with NotBefore inclusive and NotAfter exclusive.
        /// </summary>
        private bool ValidCertificate(X509Certificate2 x509, string cn)
        {
            bool result = false;
            DateTime now = DateTime.Now;
            // The subject is matched by prefix: for cn "CN=mail.test", both "CN=mail.test" and
            // "CN=mail.test, O=Org" pass, but "CN=mail.test2" fails because the next character
            // must be a comma. The certificate must also come from a listed issuer and carry a
            // private key.
            if ((x509.Subject == cn || x509.Subject.IndexOf(cn + ",") == 0)  && MatchIssuer(x509.Issuer) && x509.HasPrivateKey && now >= x509.NotBefore && now < x509.NotAfter)
                result = true;
            return result;
        }

        /// <summary>
        /// Accepts an issuer string that contains one of the listed names, compared
        /// case-insensitively, at offset 3 or later; in "CN=GlobalSign RSA" the name starts at
        /// offset 3 and counts, while a name found at offsets 0 to 2 does not.
        /// </summary>
        private bool MatchIssuer(string issuer)
        {
            string[] TrustIssuers = new string[] { "Let's Encrypt", "IdenTrust","GlobalSign" ,"Sectigo","DigiCert" ,"GoDaddy"};  
            foreach (string TrustIssuer in TrustIssuers)
            {
                if (issuer.IndexOf(TrustIssuer, StringComparison.OrdinalIgnoreCase) >= 3)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Exports the certificate with its chain to a temporary PFX and turns it into a PEM; once
        /// the conversion runs, the PFX is deleted whether it worked or not.
        /// </summary>
        private void CreatePem(string certPath, X509Certificate2 x509, string host)
        {
            try
            {
                // The PFX name uses the thumbprint and the PEM name uses the host, so an existing
                // PEM for the host is overwritten.
                string pfxPath = string.Format(@"{0}\{1}.pfx", certPath, x509.Thumbprint);
                string pemPath = string.Format(@"{0}\{1}.pem", certPath, host);
                ExportPfx(x509, pfxPath);

                if (ConvertPfx2PemEx(pfxPath, pemPath))
                    File.Delete(pfxPath);
                else
                {
                    File.Delete(pfxPath);
                    // This code-1 exception is caught by the general handler below and rethrown
                    // with code 2, so callers see code 2 with this message embedded in the
                    // export-failed text.
                    throw new CreatePemException(1, string.Format("{0}/\"{1}\" pem conversion failed", host, x509.FriendlyName));
                }
            }
            catch(System.Security.Cryptography.CryptographicException e)
            {
                // Line breaks are removed so the message stays on one line in the joined text
                // report.
                string error = e.Message.Replace("\r", "").Replace("\n", "");
                throw new CreatePemException(2, string.Format("{0}/\"{1}\" pfx export failed:{2} ", host, x509.FriendlyName, error));

            }
            catch (Exception e)
            {
                string error = e.Message.Replace("\r", "").Replace("\n", "");
                throw new CreatePemException(2, string.Format("{0}/\"{1}\" pfx export failed:{2} ", host, x509.FriendlyName, error));
            }


        }

        /// <summary>
        /// The PFX holds every certificate the chain builder returned, leaf first, with the private
        /// key coming from the certificate passed in; this is what lets the -cacerts run later
        /// extract the issuing certificates. The Build result is not checked, so whatever elements
        /// the chain contains are exported.
        /// </summary>
        private void ExportPfx(X509Certificate2 cert,string pfxPath)
        {
            X509Chain ch = new X509Chain();
            // With revocation checking off, building the chain needs no online revocation lookups.
            ch.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            ch.Build(cert);
            X509Certificate2Collection col = new X509Certificate2Collection();
            foreach (X509ChainElement el in ch.ChainElements)
            {
                col.Add(el.Certificate);
            }
           // The password "1" has to match the pass:1 given to every openssl call below.
           byte[] pfxBytes= col.Export(X509ContentType.Pfx, "1");
            File.WriteAllBytes(pfxPath, pfxBytes);
        }
        /// <summary>
        /// Exports through PowerShell's Export-PfxCertificate from the LocalMachine WebHosting
        /// store; returns the process exit code, or -1 with the exception text in output when
        /// PowerShell cannot be started.
        /// </summary>
        private int ExportPfxByPS(string thumbprint, string pfxPath, out string output)
        {
            int ret = -1;
            Process prc = new Process();
            prc.StartInfo.FileName = "powershell.exe";
            // Single quotes in the thumbprint and path are doubled so they stay inside the
            // PowerShell single-quoted strings, and the braces are doubled for string.Format.
            string strCmd = string.Format("-Command \"& {{ $mypwd = ConvertTo-SecureString -String '1' -Force -AsPlainText;Export-PfxCertificate -Cert 'cert:\\localMachine\\WebHosting\\{0}' -FilePath '{1}' -Password $mypwd }}\"",
                (thumbprint ?? "").Replace("'", "''"), (pfxPath ?? "").Replace("'", "''"));
            prc.StartInfo.Arguments = strCmd;

            prc.StartInfo.RedirectStandardOutput = true;
            prc.StartInfo.RedirectStandardInput = false;
            prc.StartInfo.UseShellExecute = false;
            prc.StartInfo.CreateNoWindow = true;
            try
            {
                prc.Start();
                output = prc.StandardOutput.ReadToEnd();
                ret = prc.ExitCode;
                prc.Close();


            }
            catch (Win32Exception e)
            {
                output = e.Message;
            }
            return ret;
        }

        /// <summary>
        /// Same export through certutil, selecting the certificate by serial number in the
        /// WebHosting store; -f overwrites an existing file and -p 1 sets the same PFX password the
        /// openssl calls use.
        /// </summary>
        private int ExportPfxByCertUtil(string serialNumber, string pfxPath, out string output)
        {
            int ret = -1;
            Process prc = new Process();
            prc.StartInfo.FileName = "certutil.exe";
            string strCmd = string.Format("-f -p 1 -exportPFX \"WebHosting\" \"{0}\" \"{1}\" ExportParameters",
                serialNumber, pfxPath);
            prc.StartInfo.Arguments = strCmd;

            prc.StartInfo.RedirectStandardOutput = true;
            prc.StartInfo.RedirectStandardInput = false;
            prc.StartInfo.UseShellExecute = false;
            prc.StartInfo.CreateNoWindow = true;
            try
            {
                prc.Start();
                output = prc.StandardOutput.ReadToEnd();
                ret = prc.ExitCode;
                prc.Close();


            }
            catch (Win32Exception e)
            {
                output = e.Message;
            }
            return ret;
        }
        /// <summary>
        /// Converts in a single step: openssl pkcs12 with -nodes writes the key and certificates
        /// unencrypted straight into pemPath. Returns the exit code, or -1 when the process could
        /// not start; output holds stdout on success and stderr otherwise.
        /// </summary>
        private int ConvertPfx2Pem(string pfxPath, string pemPath, out string output)
        {
            // convert pfx to pem
            int ret = -1;
            Process prc = new Process();
            prc.StartInfo.FileName = _init.AppPath + "\\openssl.exe";
            string strCmd = string.Format("pkcs12 -in \"{0}\" -out \"{1}\" -password pass:1 -nodes",
                pfxPath, pemPath);
            prc.StartInfo.Arguments = strCmd;

            prc.StartInfo.RedirectStandardOutput = true;
            prc.StartInfo.RedirectStandardError = true;
            prc.StartInfo.RedirectStandardInput = false;
            prc.StartInfo.UseShellExecute = false;
            prc.StartInfo.CreateNoWindow = true;
            try
            {
                prc.Start();
                output = prc.StandardOutput.ReadToEnd();
                ret = prc.ExitCode;
                if (ret != 0)
                    output = prc.StandardError.ReadToEnd();
                prc.Close();
            }
            catch (Win32Exception e)
            {
                output = e.Message;
            }
            // On exit code 1 with this error text, the same command runs once more with the
            // openssl.exe inside the Cert folder, and its result replaces the first one.
            if (ret == 1 && output.IndexOf("Error outputting keys and certificates") >= 0)
            {
                prc = new Process();
                prc.StartInfo.FileName = _init.AppPath + "\\Cert\\openssl.exe";
                strCmd = string.Format("pkcs12 -in \"{0}\" -out \"{1}\" -password pass:1 -nodes",
                    pfxPath, pemPath);
                prc.StartInfo.Arguments = strCmd;

                prc.StartInfo.RedirectStandardOutput = true;
                prc.StartInfo.RedirectStandardError = true;
                prc.StartInfo.RedirectStandardInput = false;
                prc.StartInfo.UseShellExecute = false;
                prc.StartInfo.CreateNoWindow = true;
                try
                {
                    prc.Start();
                    output = prc.StandardOutput.ReadToEnd();
                    ret = prc.ExitCode;
                    if (ret != 0)
                        output = prc.StandardError.ReadToEnd();
                    prc.Close();
                }
                catch (Win32Exception e)
                {
                    output = e.Message;
                }
            }
            return ret;
        }
        /// <summary>
        /// Builds the PEM from three openssl runs whose outputs are joined in the order key, leaf
        /// certificate, CA certificates, and writes the file only if all three runs of one
        /// executable succeed.
        /// </summary>
        private bool ConvertPfx2PemEx(string pfxPath, string pemPath)
        {
            bool ret = false;
            string paramKey = string.Format("pkcs12 -in \"{0}\" -nocerts -nodes -password pass:1", pfxPath);
            string paramCert = string.Format("pkcs12 -in \"{0}\" -clcerts -nokeys -password pass:1", pfxPath);
            string paramCA = string.Format("pkcs12 -in \"{0}\" -cacerts -nokeys -password pass:1", pfxPath);
            string strKey, StrCert, StrCA;
            // The && chain stops at the first failing run, and that run's output then holds its
            // stderr text.
            if (RunOpenSslCmd(paramKey, out strKey) && RunOpenSslCmd(paramCert, out StrCert) && RunOpenSslCmd(paramCA, out StrCA))
            {
                string strPen = strKey + StrCert + StrCA;
                // UTF8Encoding.ASCII resolves to Encoding.ASCII, so the file is written as ASCII
                // without a byte-order mark.
                File.WriteAllText(pemPath, strPen, UTF8Encoding.ASCII);
                ret = true;
            }
            else if(strKey.IndexOf("Error outputting keys and certificates")>=0&&RunOpenSsl_1_1_Cmd(paramKey, out strKey) && RunOpenSsl_1_1_Cmd(paramCert, out StrCert) && RunOpenSsl_1_1_Cmd(paramCA, out StrCA))
            {
                // This branch is reached only when the key run failed with this error text and the
                // Cert folder's openssl.exe then succeeds three times. If the certificate or CA
                // run fails instead, strKey still holds key PEM text, so no fallback happens.
                string strPen = strKey + StrCert + StrCA;
                File.WriteAllText(pemPath, strPen, UTF8Encoding.ASCII);
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Runs the openssl.exe in AppPath and returns true only for exit code 0; output is the
        /// stdout text on success, the stderr text on a nonzero exit, and the exception message
        /// when the process cannot start.
        /// </summary>
        private bool RunOpenSslCmd(string param, out string output)
        {
            int ret = -1;
            output = "";
            Process prc = new Process();
            prc.StartInfo.FileName = _init.AppPath + "\\openssl.exe";
            prc.StartInfo.Arguments = param;
            prc.StartInfo.RedirectStandardOutput = true;
            prc.StartInfo.RedirectStandardError = true;
            prc.StartInfo.RedirectStandardInput = false;
            prc.StartInfo.UseShellExecute = false;
            prc.StartInfo.CreateNoWindow = true;
            try
            {
                prc.Start();
                output = prc.StandardOutput.ReadToEnd();
                // The end of the output can come before the exit, and ExitCode throws until then.
                prc.WaitForExit();
                ret = prc.ExitCode;
                // stderr is read only after a failure, which is when ConvertPfx2PemEx searches the
                // output for the error text.
                if (ret != 0)
                    output = prc.StandardError.ReadToEnd();
                prc.Close();

            }
            catch (Win32Exception e)
            {
                output = e.Message;
            }
            return (ret == 0);
        }
        /// <summary>
        /// Same as RunOpenSslCmd, but runs the openssl.exe inside the Cert folder.
        /// </summary>
        private bool RunOpenSsl_1_1_Cmd(string param, out string output)
        {
            int ret = -1;
            output = "";
            Process prc = new Process();
            prc.StartInfo.FileName = _init.AppPath + "\\Cert\\openssl.exe";
            prc.StartInfo.Arguments = param;
            prc.StartInfo.RedirectStandardOutput = true;
            prc.StartInfo.RedirectStandardError = true;
            prc.StartInfo.RedirectStandardInput = false;
            prc.StartInfo.UseShellExecute = false;
            prc.StartInfo.CreateNoWindow = true;
            try
            {
                prc.Start();
                output = prc.StandardOutput.ReadToEnd();
                // The end of the output can come before the exit, and ExitCode throws until then.
                prc.WaitForExit();
                ret = prc.ExitCode;
                if (ret != 0)
                    output = prc.StandardError.ReadToEnd();
                prc.Close();

            }
            catch (Win32Exception e)
            {
                output = e.Message;
            }
            return (ret == 0);
        }


        /// <summary>
        /// Returns true when the CN has no record or a different thumbprint. On a different
        /// thumbprint the entry is removed at once, so the next run still treats the certificate as
        /// new if it fails to convert now. Example: the map holds CN=a.test|AAA and the certificate
        /// has BBB, so the entry is dropped and true is returned.
        /// </summary>
        private bool IsNewCert(string cn, string thumbprint)
        {
            bool retval = false;
            string sThumbprint;
            if (_covertedMap.TryGetValue(cn, out sThumbprint))
            {
                if (sThumbprint != thumbprint)
                {
                    _covertedMap.Remove(cn);
                    retval = true;
                }
            }
            else
                retval = true;
            return retval;
        }
        private void LoadConvertedMap(string certPath)
        {
            string recordPath = string.Format(@"{0}\mc7certmap.inx", certPath);
            // Any exception, such as a missing file, a duplicate key or a line without a
            // separator, ends loading silently and keeps the entries read so far.
            try
            {
                using (StreamReader reader = new StreamReader(recordPath))
                {
                    string record = reader.ReadLine();
                    while (record != null)
                    {
                        // Empty parts are dropped, so "CN=a.test||AAA" still gives the key
                        // CN=a.test and the value AAA.
                        String[] kv = record.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        _covertedMap.Add(kv[0], kv[1]);
                        record = reader.ReadLine();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Rewrites the whole file from the in-memory map in the CN|thumbprint line format that
        /// LoadConvertedMap reads.
        /// </summary>
        private void SaveConvertedMap(string certPath)
        {
            using (StreamWriter writer = new StreamWriter(string.Format(@"{0}\mc7certmap.inx", certPath)))
            {
                foreach (KeyValuePair<string, string> kv in _covertedMap)
                {
                    writer.WriteLine(string.Format("{0}|{1}", kv.Key, kv.Value));
                }
            }
        }
        /// <summary>
        /// UNION removes duplicate whole values across the three queried columns. Each value may
        /// list several names separated by commas or semicolons. Each name is reduced by
        /// Path.GetFileNameWithoutExtension, which drops any directory and the last extension, so
        /// C:\certs\mail.test.pem becomes mail.test.
        /// </summary>
        private string[] GetAllHostsFromServerConfig()
        {
            List<string> hosts = new List<string>();
            string sql = "SELECT sr_ssl_certname AS ssl_certname FROM McSmtpR UNION SELECT p3_ssl_certname FROM McPop3 UNION SELECT im_ssl_certname FROM McImap";
            SqlConnection conn = new SqlConnection(_init.ConnString);
            SqlCommand cmd = new SqlCommand(sql, conn);
            // Fill opens and closes the connection itself, which is why it is never opened here.
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);

            DataSet ds = new DataSet();
            // Rows with a NULL column value are skipped.
            adapter.Fill(ds, "McSmtpR");
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                if (dr.IsNull(0))
                    continue;

                string[] lHosts = ((string)dr[0]).Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string lHost in lHosts)
                {
                    string host = Path.GetFileNameWithoutExtension(lHost);
                    bool exist = false;
                    // Duplicates are removed with an exact, case-sensitive comparison, and
                    // first-seen order is kept.
                    foreach (string eh in hosts)
                    {
                        if (eh == host)
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (!exist)
                        hosts.Add(host);
                }
            }

            return hosts.ToArray();
        }
    }
}
