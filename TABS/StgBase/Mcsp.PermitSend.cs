using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Send permission: the long global settings, the accounts of a domain, inboxes and the sending servers' reload flag.</summary>
    public static partial class Mcsp
    {
        /// <summary>A McGlobalConfig2 (long text) value; null when the name has none.</summary>
        public static void McGlobalConfig2GetValue(SqlConnection conn, string name, out string value)
        {
            value = NewCommand(conn, null, "SELECT gc2_attrvalue FROM McGlobalConfig2 WHERE gc2_attrname = @name", "@name", name).ExecuteScalar() as string;
        }

        /// <summary>Sets a McGlobalConfig2 value, adding the name when it has none.</summary>
        public static void McGlobalConfig2Update(SqlConnection conn, string name, string value)
        {
            NewCommand(conn, null,
                "IF EXISTS (SELECT * FROM McGlobalConfig2 WHERE gc2_attrname = @name) UPDATE McGlobalConfig2 SET gc2_attrvalue = @value WHERE gc2_attrname = @name "
                + "ELSE INSERT INTO McGlobalConfig2(gc2_attrname, gc2_attrvalue) VALUES (@name, @value)",
                "@name", name, "@value", value).ExecuteNonQuery();
        }

        /// <summary>Asks the sending servers to reload their settings.</summary>
        public static void McSmtpsSetReqFlag(SqlConnection conn)
        {
            NewCommand(conn, null, "UPDATE McSmtpS SET ss_reqflag = 1").ExecuteNonQuery();
        }

        /// <summary>The accounts of a domain.</summary>
        public static DataSet McDomainUserSelectAll2(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null, "SELECT du_id, du_userId, du_name FROM McDomainUser WHERE dm_id = @dmId ORDER BY du_name", "@dmId", dmId));
        }

        /// <summary>The root folder (md_id) of the account's mailbox of that name, e.g. "mcInbox".</summary>
        public static DataSet McMailboxFolderSelectRoot(SqlConnection conn, Guid duId, string mailboxName)
        {
            return Fill(NewCommand(conn, null,
                "SELECT f.md_id FROM McMailboxFolder f, McRsMailBox b WHERE f.mb_id = b.mb_id AND b.mb_owner_id = @duId AND b.mb_name = @name AND f.md_parent = @root",
                "@duId", duId, "@name", mailboxName, "@root", Guid.Empty));
        }
    }
}
