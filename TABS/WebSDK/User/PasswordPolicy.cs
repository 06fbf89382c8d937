using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.WebSDK.User
{
    /// <summary>
    /// The account password rules, kept in McGlobalConfig: the shortest length, the days a
    /// password lasts, and how many kinds of characters it must mix. Read when made.
    /// </summary>
    public class PasswordPolicy
    {
        public int MinPasswordLen { get; set; }
        public int MaxPasswordAge { get; set; }
        public int MatchRuleCount { get; set; }

        public PasswordPolicy()
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                MinPasswordLen = Read(conn, "PasswordMinLen");
                MaxPasswordAge = Read(conn, "PasswordMaxAge");
                MatchRuleCount = Read(conn, "PasswordMatchRuleCount");
            }
        }

        public void Update()
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                Mcsp.McGlobalConfigUpdate(conn, "PasswordMinLen", MinPasswordLen.ToString());
                Mcsp.McGlobalConfigUpdate(conn, "PasswordMaxAge", MaxPasswordAge.ToString());
                Mcsp.McGlobalConfigUpdate(conn, "PasswordMatchRuleCount", MatchRuleCount.ToString());
            }
        }

        private static int Read(SqlConnection conn, string name)
        {
            string value;
            Mcsp.McGlobalConfigGetValue(conn, name, out value);
            return int.Parse(value);
        }
    }
}
