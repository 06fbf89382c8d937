using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>
    /// Organisation charts: a chart (McRsOrganization) holds nodes (McOrganization), departments
    /// and members, under parents (Guid.Empty at the top), and job titles (McOrgzTitle). Each
    /// department has an access group of the same id, which holds the members below it.
    /// </summary>
    public static partial class Mcsp
    {
        public enum OrgzNodeType
        {
            PART = 1,
            MEMBER = 2,
            EXT_MEMBER = 3,
        }

        /// <summary>Rights on a domain's charts (ResourceAccess flags).</summary>
        [Flags]
        public enum DomainRight
        {
            OrgUse = 1,
            OrgModify = 2,
        }

        /// <summary>The admin access log's operation for a change by the admin.</summary>
        public enum ActScopeLogType
        {
            Organization = 9,
        }

        public static DataSet McRsOrganizationSelectByOwner(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null, "SELECT or_id, or_name, or_desc FROM McRsOrganization WHERE or_owner_id = @dmId ORDER BY or_name", "@dmId", dmId));
        }

        public static DataSet McRsOrganizationSelectById(SqlConnection conn, Guid orId)
        {
            return Fill(NewCommand(conn, null, "SELECT or_id, or_owner_id, or_name, ISNULL(or_desc, '') AS or_desc FROM McRsOrganization WHERE or_id = @orId", "@orId", orId));
        }

        public static Guid McRsOrganizationInsert(SqlConnection conn, SqlTransaction tran, Guid dmId, string name, string desc)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran, "INSERT INTO McRsOrganization(or_id, or_owner_id, or_name, or_desc) VALUES (@id, @dmId, @name, @desc)",
                "@id", id, "@dmId", dmId, "@name", name, "@desc", desc).ExecuteNonQuery();
            return id;
        }

        public static void McRsOrganizationUpdate(SqlConnection conn, SqlTransaction tran, Guid orId, string name, string desc)
        {
            NewCommand(conn, tran, "UPDATE McRsOrganization SET or_name = @name, or_desc = @desc WHERE or_id = @orId",
                "@orId", orId, "@name", name, "@desc", desc).ExecuteNonQuery();
        }

        /// <summary>A chart with its nodes and titles.</summary>
        public static void McRsOrganizationDelete(SqlConnection conn, SqlTransaction tran, Guid orId)
        {
            NewCommand(conn, tran, "DELETE FROM McAccessGroupUser WHERE ag_id IN (SELECT orz_id FROM McOrganization WHERE or_id = @orId)", "@orId", orId).ExecuteNonQuery();
            NewCommand(conn, tran, "DELETE FROM McAccessGroup WHERE ag_id IN (SELECT orz_id FROM McOrganization WHERE or_id = @orId)", "@orId", orId).ExecuteNonQuery();
            NewCommand(conn, tran, "DELETE FROM McOrganization WHERE or_id = @orId", "@orId", orId).ExecuteNonQuery();
            NewCommand(conn, tran, "DELETE FROM McOrgzTitle WHERE or_id = @orId", "@orId", orId).ExecuteNonQuery();
            NewCommand(conn, tran, "DELETE FROM McResourceDomainUser WHERE rs_id = @orId", "@orId", orId).ExecuteNonQuery();
            NewCommand(conn, tran, "DELETE FROM McResourceAccessGroup WHERE rs_id = @orId", "@orId", orId).ExecuteNonQuery();
            NewCommand(conn, tran, "DELETE FROM McRsOrganization WHERE or_id = @orId", "@orId", orId).ExecuteNonQuery();
        }

        public static DataSet McOrganizationSelectByOrId(SqlConnection conn, Guid orId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT orz_id, orz_parent, orz_type, orz_name, orz_vieworder FROM McOrganization WHERE or_id = @orId", "@orId", orId));
        }

        /// <summary>The nodes with their members' titles.</summary>
        public static DataSet McOrganizationSelectByOrId2(SqlConnection conn, Guid orId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT o.orz_id, o.orz_parent, o.orz_type, o.orz_name, o.orz_vieworder, o.orz_member_id, o.ort_id, t.ort_name, ISNULL(t.ort_vieworder, 0) AS ort_vieworder "
                + "FROM McOrganization o LEFT JOIN McOrgzTitle t ON o.ort_id = t.ort_id WHERE o.or_id = @orId", "@orId", orId));
        }

        public static DataSet McOrganizationSelectById(SqlConnection conn, SqlTransaction tran, Guid orzId)
        {
            return Fill(NewCommand(conn, tran,
                "SELECT orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, orz_extmail, orz_referer FROM McOrganization WHERE orz_id = @orzId", "@orzId", orzId));
        }

        public static DataSet McOrganizationSelectById(SqlConnection conn, Guid orzId)
        {
            return McOrganizationSelectById(conn, null, orzId);
        }

        public static DataSet McOrganizationSelectById2(SqlConnection conn, Guid orzId)
        {
            return Fill(NewCommand(conn, null, "SELECT orz_id, orz_name, orz_vieworder, ort_id FROM McOrganization WHERE orz_id = @orzId", "@orzId", orzId));
        }

        public static Guid McOrganizationInsert(SqlConnection conn, SqlTransaction tran, Guid orId, string name, int type, Guid memberId, Guid parentId)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McOrganization(orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id) VALUES (@id, @orId, @parent, @type, @name, @member)",
                "@id", id, "@orId", orId, "@parent", parentId, "@type", type, "@name", name, "@member", memberId).ExecuteNonQuery();
            return id;
        }

        public static Guid McOrganizationInsert4External(SqlConnection conn, SqlTransaction tran, Guid orId, string name, string extMail, Guid parentId)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO McOrganization(orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, orz_extmail) VALUES (@id, @orId, @parent, @type, @name, @member, @mail)",
                "@id", id, "@orId", orId, "@parent", parentId, "@type", (int)OrgzNodeType.EXT_MEMBER, "@name", name, "@member", Guid.Empty, "@mail", extMail).ExecuteNonQuery();
            return id;
        }

        /// <summary>Renames (parent null) or moves (name null) a node.</summary>
        public static void McOrganizationUpdate(SqlConnection conn, SqlTransaction tran, Guid orzId, SqlString name, SqlGuid parent)
        {
            NewCommand(conn, tran, "UPDATE McOrganization SET orz_name = ISNULL(@name, orz_name), orz_parent = ISNULL(@parent, orz_parent) WHERE orz_id = @orzId",
                "@orzId", orzId, "@name", name, "@parent", parent).ExecuteNonQuery();
        }

        public static void McOrganizationUpdate2(SqlConnection conn, SqlTransaction tran, Guid orzId, string name, Guid ortId)
        {
            NewCommand(conn, tran, "UPDATE McOrganization SET orz_name = @name, ort_id = @ortId WHERE orz_id = @orzId",
                "@orzId", orzId, "@name", name, "@ortId", ortId == Guid.Empty ? (object)null : ortId).ExecuteNonQuery();
        }

        public static void McOrganizationUpdate3(SqlConnection conn, SqlTransaction tran, Guid orzId, string name, int viewOrder)
        {
            NewCommand(conn, tran, "UPDATE McOrganization SET orz_name = @name, orz_vieworder = @order WHERE orz_id = @orzId",
                "@orzId", orzId, "@name", name, "@order", viewOrder).ExecuteNonQuery();
        }

        public static void McOrganizationUpdateReferer(SqlConnection conn, Guid orzId, string referer)
        {
            NewCommand(conn, null, "UPDATE McOrganization SET orz_referer = @referer WHERE orz_id = @orzId", "@orzId", orzId, "@referer", referer).ExecuteNonQuery();
        }

        public static void McOrganizationDelete(SqlConnection conn, SqlTransaction tran, Guid orzId)
        {
            NewCommand(conn, tran, "DELETE FROM McOrganization WHERE orz_id = @orzId", "@orzId", orzId).ExecuteNonQuery();
        }

        public static DataSet McOrgzTitleSelectByOrId(SqlConnection conn, Guid orId)
        {
            return Fill(NewCommand(conn, null, "SELECT ort_id, ort_name, ort_vieworder FROM McOrgzTitle WHERE or_id = @orId ORDER BY ort_vieworder DESC, ort_name", "@orId", orId));
        }

        public static void McOrgzTitleInsert(SqlConnection conn, SqlTransaction tran, Guid orId, string name, int viewOrder)
        {
            NewCommand(conn, tran, "INSERT INTO McOrgzTitle(ort_id, or_id, ort_name, ort_vieworder) VALUES (NEWID(), @orId, @name, @order)",
                "@orId", orId, "@name", name, "@order", viewOrder).ExecuteNonQuery();
        }

        public static void McOrgzTitleUpdate(SqlConnection conn, SqlTransaction tran, Guid ortId, string name, int viewOrder)
        {
            NewCommand(conn, tran, "UPDATE McOrgzTitle SET ort_name = @name, ort_vieworder = @order WHERE ort_id = @ortId",
                "@ortId", ortId, "@name", name, "@order", viewOrder).ExecuteNonQuery();
        }

        /// <summary>A title; the members holding it keep none.</summary>
        public static void McOrgzTitleDelete(SqlConnection conn, SqlTransaction tran, Guid ortId)
        {
            NewCommand(conn, tran, "UPDATE McOrganization SET ort_id = NULL WHERE ort_id = @ortId", "@ortId", ortId).ExecuteNonQuery();
            NewCommand(conn, tran, "DELETE FROM McOrgzTitle WHERE ort_id = @ortId", "@ortId", ortId).ExecuteNonQuery();
        }

        /// <summary>
        /// A department's access group, which takes the department's id; the chart keeps its
        /// members, so it is a built-in group (FULL) that the group pages do not edit.
        /// </summary>
        public static void McAccessGroupInsertByOrgz(SqlConnection conn, SqlTransaction tran, Guid dmId, Guid orzId, string name, string desc)
        {
            NewCommand(conn, tran, "INSERT INTO McAccessGroup(ag_id, dm_id, ag_name, ag_type, ag_desc) VALUES (@id, @dmId, @name, @type, @desc)",
                "@id", orzId, "@dmId", dmId, "@name", name, "@type", (int)AccessGroupType.FULL, "@desc", desc).ExecuteNonQuery();
        }

        /// <summary>A null description keeps the stored one.</summary>
        public static void McAccessGroupUpdate(SqlConnection conn, SqlTransaction tran, Guid agId, string name, SqlString desc)
        {
            NewCommand(conn, tran, "UPDATE McAccessGroup SET ag_name = @name, ag_desc = ISNULL(@desc, ag_desc) WHERE ag_id = @agId",
                "@agId", agId, "@name", name, "@desc", desc).ExecuteNonQuery();
        }
    }
}
