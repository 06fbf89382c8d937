/*
 * Checks a fixed update URL for a newer product version and records the result in read-only
 * properties. Check downloads the XML, and ParseResponse copies the product, message, download and
 * releasenote elements into fields. CheckNewVersion and CheckNotify run only when a product
 * version was found. CheckNotify keeps the last announced version in the database's global config,
 * so NeedNotify is raised once per new version string rather than on every check.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using TABS.MailCarrier.StgBase;

public class NewVersion
{
    bool _newVersionExist;
    bool _newVersionNotify;
    string _product = "";
    string _message = "";
    string _download = "";
    string _releaseNote = "";

    public string Product
    {
        get { return _product; }
    }

    public string Message
    {
        get { return _message; }
    }

    public string DownloadURL
    {
        get { return _download; }
    }

    public string ReleaseNoteURL
    {
        get { return _releaseNote; }
    }

    public bool Exist
    {
        get { return _newVersionExist; }
    }

    public bool NeedNotify
    {
        get { return _newVersionNotify; }
    }

    public NewVersion()
    {
    }

    /// <summary>
    /// Returns true when a non-empty body was received, even if that body then fails to parse. Only
    /// WebException is caught, and its message goes to errorMsg. The timeout is given in seconds
    /// and converted to milliseconds.
    /// </summary>
    public bool Check(int timoutSec, out string errorMsg)
    {
        errorMsg = "";
        bool ret = false;

        string url = "http://update.vendor.example/mailcarrier7/newversion.xml";

        try
        {
            HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(url);
            hwr.Method = "GET";
            hwr.Timeout = timoutSec * 1000;

            string xmlstring = "";
            using ( HttpWebResponse hwresp = (HttpWebResponse)hwr.GetResponse() )
            {
                Stream resStream = hwresp.GetResponseStream();
                StreamReader readStream = new StreamReader(resStream, Encoding.GetEncoding("UTF-8"), true);
                xmlstring = readStream.ReadToEnd();
            }

            if (xmlstring != "")
            {
                this.ParseResponse(xmlstring);
                ret = true;
            }
        }
        catch (WebException e)
        {
            errorMsg = e.Message;
        }

        return ret;
    }

    void ParseResponse(string versionXml)
    {
        try
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the downloaded XML
            // are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(versionXml);

            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // Only direct children of the root are read, matched case-insensitively, and other
                // elements are ignored.
                switch (node.Name.ToLower())
                {
                    case "product":
                        _product = node.InnerText;
                        break;

                    case "message":
                        _message = node.InnerText;
                        break;

                    case "download":
                        _download = node.InnerText;
                        break;

                    case "releasenote":
                        _releaseNote = node.InnerText;
                        break;
                }
            }
        }
        catch (XmlException)
        {
            // 파싱에 문제가 있는 경우 Product 속성이 ""가 되어 그냥 리턴
        }

        if (_product != "")
        {
            this.CheckNewVersion();
            this.CheckNotify();
        }
    }

    void CheckNewVersion()
    {
        long currentVersion = this.VersionToLong(GlobalConfig.MainVersion);
        long targetVersion = this.VersionToLong(_product);

        // Stays false when no product version was parsed, because this method is then not called.
        _newVersionExist = (targetVersion > currentVersion);
    }

    void CheckNotify()
    {
        string notifyVersion;

        this.GetConfigValue("NotifyVersion", out notifyVersion);

        // A version that differs from the stored one sets NeedNotify and is saved. The next check
        // for the same version therefore leaves NeedNotify false.
        if (_product != notifyVersion)
        {
            _newVersionNotify = true;

            notifyVersion = _product;

            SetConfigValue("NotifyVersion", notifyVersion);
        }
    }

    /// <summary>
    /// Packs each dot-separated number into 16 bits, shifting after every segment. Example: "7.0.1"
    /// gives 7&lt;&lt;48 | 1&lt;&lt;16. Results compare as versions only when both strings have the
    /// same segment count and every number is below 65536.
    /// </summary>
    long VersionToLong(string verStr)
    {
        long ret = 0;
        string[] verSegment = verStr.Split(new char[] { '.' });
        foreach (string verNum in verSegment)
        {
            ret |= long.Parse(verNum);
            ret <<= 16;
        }

        return ret;
    }

    void GetConfigValue(string name, out string value)
    {
        value = "";

        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            connection.Open();
            Mcsp.McGlobalConfigGetValue(connection, name, out value);
        }
        finally
        {
            connection.Close();
        }
    }

    static void SetConfigValue(string name, string value)
    {
        SqlConnection connection = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            connection.Open();
            Mcsp.McGlobalConfigUpdate(connection, name, value);
        }
        finally
        {
            connection.Close();
        }
    }
}
