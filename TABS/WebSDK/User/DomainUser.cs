using System;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.WebSDK.User
{
    /// <summary>A mail account looked up by its address in the database GlobalConfig names.</summary>
    public partial class DomainUser
    {
        private readonly Guid _domainUserId = Guid.Empty;

        /// <summary>An address without exactly one '@', or of no account, gives Guid.Empty as its id.</summary>
        public DomainUser(string mailAddr)
        {
            string[] parts = mailAddr.Split('@');
            if (parts.Length == 2)
            {
                using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                {
                    _domainUserId = McspUtil.GetScalarGuid(Mcsp.McDomainUserSelectByUser(conn, parts[0], parts[1]), "du_id");
                }
            }
        }

        /// <summary>Sets (or, with "", clears) the account's one-time password secret; actor names who did it.</summary>
        public void SetOtpSecretKey(string secret, string actor)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("UPDATE McDomainUser SET du_otpSecret = @secret WHERE du_id = @id", conn);
                cmd.Parameters.AddWithValue("@secret", secret == "" ? (object)System.DBNull.Value : secret);
                cmd.Parameters.AddWithValue("@id", _domainUserId);
                cmd.ExecuteNonQuery();
            }
        }

        public Guid DomainUserID
        {
            get { return _domainUserId; }
        }

        /// <summary>The account of that id; Name and MailAddress stay "" when there is none.</summary>
        public DomainUser(Guid duId)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                System.Data.DataTable t = Mcsp.McDomainUserSelectById2(conn, duId).Tables[0];
                if (t.Rows.Count == 1)
                {
                    _domainUserId = duId;
                    Name = t.Rows[0]["du_name"] as string ?? "";
                    MailAddress = t.Rows[0]["du_userId"] + "@" + t.Rows[0]["dm_name"];
                }
            }
        }

        public string Name { get; private set; } = "";

        /// <summary>user@domain.</summary>
        public string MailAddress { get; private set; } = "";
    }
}
