using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TABS.MailCarrier.WebSDK.Mail;

namespace TABS.MailCarrier.WebSDK.User
{
    /// <summary>An account's mail rules in their order (McUserFilter).</summary>
    public partial class DomainUser
    {
        public MailRule[] MailRules
        {
            get
            {
                var rules = new List<MailRule>();
                using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                {
                    SqlCommand cmd = new SqlCommand("SELECT uf_id, uf_name, uf_apply, uf_field, uf_keyword, uf_operator, uf_action, uf_actionparam FROM McUserFilter WHERE du_id = @duId ORDER BY uf_sequence", conn);
                    cmd.Parameters.AddWithValue("@duId", _domainUserId);
                    DataTable dt = new DataTable();
                    new SqlDataAdapter(cmd).Fill(dt);
                    foreach (DataRow r in dt.Rows)
                    {
                        rules.Add(new MailRule
                        {
                            ID = (Guid)r["uf_id"], Name = (string)r["uf_name"], Apply = (bool)r["uf_apply"],
                            CompareField = (MailRule.CompareFieldType)(int)r["uf_field"], Keyword = r["uf_keyword"] as string,
                            Operator = (MailRule.OperatorType)(int)r["uf_operator"], Action = (MailRule.ActionType)(int)r["uf_action"],
                            ActionParam = r["uf_actionparam"] as string,
                        });
                    }
                }
                return rules.ToArray();
            }
        }

        /// <summary>Adds the rule after the account's others.</summary>
        public void AddMailRule(MailRule rule)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(
                    "INSERT INTO McUserFilter(uf_id, du_id, uf_sequence, uf_name, uf_apply, uf_field, uf_keyword, uf_operator, uf_action, uf_actionparam) "
                    + "SELECT NEWID(), @duId, ISNULL(MAX(uf_sequence), 0) + 1, @name, @apply, @field, @keyword, @op, @action, @param FROM McUserFilter WHERE du_id = @duId", conn);
                cmd.Parameters.AddWithValue("@duId", _domainUserId);
                cmd.Parameters.AddWithValue("@name", rule.Name);
                cmd.Parameters.AddWithValue("@apply", rule.Apply);
                cmd.Parameters.AddWithValue("@field", (int)rule.CompareField);
                cmd.Parameters.AddWithValue("@keyword", (object)rule.Keyword ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@op", (int)rule.Operator);
                cmd.Parameters.AddWithValue("@action", (int)rule.Action);
                cmd.Parameters.AddWithValue("@param", (object)rule.ActionParam ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
