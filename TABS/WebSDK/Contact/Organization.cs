using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.WebSDK.Contact
{
    /// <summary>A shared organisation chart (McRsOrganization) with its departments and members.</summary>
    public class Organization
    {
        private readonly Guid _id;

        public Organization(Guid id)
        {
            _id = id;
        }

        /// <summary>The top-level departments.</summary>
        public List<OrganizationPart> Parts { get; } = new List<OrganizationPart>();

        /// <summary>Reads the departments; with members, their members too (by title order, then name).</summary>
        public void Load(bool members)
        {
            Parts.Clear();
            DataTable dt;
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                dt = Mcsp.McOrganizationSelectByOrId2(conn, _id).Tables[0];
            }
            Load(dt, Guid.Empty, Parts, null, members);
        }

        private static void Load(DataTable dt, Guid parent, List<OrganizationPart> parts, List<OrganizationMember> memberList, bool members)
        {
            foreach (DataRow row in dt.Select(string.Format("orz_parent = '{0}'", parent), "orz_type, orz_vieworder, ort_vieworder DESC, orz_name"))
            {
                if ((int)row["orz_type"] == (int)Mcsp.OrgzNodeType.PART)
                {
                    var part = new OrganizationPart((string)row["orz_name"]);
                    parts.Add(part);
                    Load(dt, (Guid)row["orz_id"], part.Parts, part.Members, members);
                }
                else if (members && memberList != null)
                {
                    memberList.Add(new OrganizationMember((string)row["orz_name"], McspUtil.IsNull(row["ort_name"], ""), (Guid)row["orz_member_id"]));
                }
            }
        }
    }

    public class OrganizationPart
    {
        public OrganizationPart(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public List<OrganizationPart> Parts { get; } = new List<OrganizationPart>();
        public List<OrganizationMember> Members { get; } = new List<OrganizationMember>();
    }

    public class OrganizationMember
    {
        public OrganizationMember(string name, string title, Guid memberId)
        {
            Name = name;
            Title = title;
            MemberID = memberId;
        }

        public string Name { get; private set; }
        public string Title { get; private set; }

        /// <summary>The account's id (Guid.Empty for an external mail node).</summary>
        public Guid MemberID { get; private set; }
    }
}
