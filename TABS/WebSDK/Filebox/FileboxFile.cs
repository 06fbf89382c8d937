using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.WebSDK.Filebox
{
    /// <summary>A file stored in a filebox (McFileBoxFile), found on disk through its file group.</summary>
    public class FileboxFile
    {
        private readonly Guid _id;
        private string _path = "";

        public FileboxFile(Guid id)
        {
            _id = id;
        }

        /// <summary>The stored file's path; "" until Load finds the file's row.</summary>
        public string Path
        {
            get { return _path; }
        }

        public void Load()
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataSet ds = Mcsp.McFileboxFileSelectById(conn, _id);
                _path = ds.Tables[0].Rows.Count == 0 ? "" : GlobalConfig.FileGroup.GetDataFilePath((Guid)ds.Tables[0].Rows[0]["fg_id"], _id);
            }
        }

        /// <summary>
        /// Reads a download link's second parameter: Base64 of "{file id}|{registration time as
        /// yyyyMMddHHmmss}". False when it is not in that form.
        /// </summary>
        public static bool GetDecodedParam2(string encParam2, out Guid uid, out DateTime regdate)
        {
            uid = Guid.Empty;
            regdate = DateTime.MinValue;
            string[] parts;
            try
            {
                parts = Encoding.UTF8.GetString(Convert.FromBase64String(encParam2 ?? "")).Split('|');
            }
            catch (FormatException)
            {
                return false;
            }
            return parts.Length == 2 && Guid.TryParse(parts[0], out uid)
                && DateTime.TryParseExact(parts[1], "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out regdate);
        }
    }
}
