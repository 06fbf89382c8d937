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

        /// <summary>
        /// The rules a password meets, as "ACDL" with '-' for each one it breaks: A it does not
        /// hold the account id, C it mixes MatchRuleCount kinds of characters (upper, lower,
        /// digit, symbol), D it is younger than MaxPasswordAge days (or never expires), L it is
        /// MinPasswordLen long.
        /// </summary>
        public void Check(string account, string pwd, System.DateTime pwdSetDate, bool noPasswordAge, out string code)
        {
            int kinds = 0;
            foreach (System.Func<char, bool> kind in new System.Func<char, bool>[] { char.IsUpper, char.IsLower, char.IsDigit, c => !char.IsLetterOrDigit(c) })
            {
                foreach (char c in pwd)
                {
                    if (kind(c)) { kinds++; break; }
                }
            }
            code = (account.Length > 0 && pwd.IndexOf(account, System.StringComparison.OrdinalIgnoreCase) >= 0 ? "-" : "A")
                + (kinds >= MatchRuleCount ? "C" : "-")
                + (noPasswordAge || MaxPasswordAge <= 0 || (System.DateTime.UtcNow - pwdSetDate).TotalDays <= MaxPasswordAge ? "D" : "-")
                + (pwd.Length >= MinPasswordLen ? "L" : "-");
        }

        /// <summary>
        /// For one-way (hashed) passwords nothing but the hash is kept, so no rule can be checked:
        /// the code is "ACDL".
        /// </summary>
        public void Check4OnewayPassword(string account, System.DateTime now, bool noPasswordAge, out string code)
        {
            code = "ACDL";
        }

        private static int Read(SqlConnection conn, string name)
        {
            string value;
            Mcsp.McGlobalConfigGetValue(conn, name, out value);
            return int.Parse(value);
        }
    }
}
