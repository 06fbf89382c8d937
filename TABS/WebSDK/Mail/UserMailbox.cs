using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.WebSDK.Mail
{
    /// <summary>The mailboxes an account owns (McRsMailBox), each with its root folder.</summary>
    public class UserMailbox
    {
        private readonly Guid _duId;

        public UserMailbox(Guid duId)
        {
            _duId = duId;
        }

        public Mailbox[] Mailboxes
        {
            get
            {
                var boxes = new List<Mailbox>();
                using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                {
                    foreach (DataRow row in Mcsp.McRsMailboxSelectByOwner(conn, _duId).Tables[0].Rows)
                    {
                        Guid mbId = (Guid)row["mb_id"];
                        DataRow[] roots = Mcsp.McMailboxFolderSelectByMbId(conn, mbId).Tables[0].Select("md_parent = '" + Guid.Empty + "'");
                        boxes.Add(new Mailbox((string)row["mb_name"], roots.Length > 0 ? (Guid)roots[0]["md_id"] : Guid.Empty));
                    }
                }
                return boxes.ToArray();
            }
        }

        /// <summary>Adds a mailbox; its root folder's id, which rules move mail into.</summary>
        public Guid CreateMailbox(string name)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                Guid mbId = Mcsp.McRsMailboxInsert(conn, null, _duId, name, "", (int)Mcsp.ResourceType.Mailbox, 0);
                return (Guid)Mcsp.McMailboxFolderSelectByMbId(conn, mbId).Tables[0].Rows[0]["md_id"];
            }
        }
    }

    public class Mailbox
    {
        public Mailbox(string name, Guid rootFolderId)
        {
            Name = name;
            RootFolder = new MailboxFolder { ID = rootFolderId };
        }

        public string Name { get; private set; }
        public MailboxFolder RootFolder { get; private set; }
    }

    public class MailboxFolder
    {
        public Guid ID { get; set; }
    }

    /// <summary>An account's mail rule (McUserFilter): mail whose field matches is acted on.</summary>
    public class MailRule
    {
        public enum CompareFieldType { Subject = 0, From = 1, To = 2, Header = 3 }
        public enum OperatorType { Contain = 0, NotContain = 1, Equal = 2 }
        public enum ActionType { MoveToBox = 0, Delete = 1, Forward = 2 }

        public Guid ID { get; set; }
        public bool Apply { get; set; }
        public string Name { get; set; }
        public CompareFieldType CompareField { get; set; }
        public string Keyword { get; set; }
        public OperatorType Operator { get; set; }
        public ActionType Action { get; set; }
        public string ActionParam { get; set; }
    }
}
