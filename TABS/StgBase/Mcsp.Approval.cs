using System;
using System.Data;
using System.Data.SqlClient;

namespace TABS.MailCarrier.StgBase
{
    /// <summary>Approval templates (ApvTemplate) of a domain: the form, keep time, referees and line.</summary>
    public static partial class Mcsp
    {
        public static DataSet ApvTemplateSelectAll(SqlConnection conn, Guid dmId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT apt_id, apt_code, apt_name, apt_keepdays, apt_flag, apt_category FROM ApvTemplate WHERE dm_id = @dmId ORDER BY apt_code", "@dmId", dmId));
        }

        public static DataSet ApvTemplateSelectById(SqlConnection conn, Guid aptId)
        {
            return Fill(NewCommand(conn, null,
                "SELECT apt_id, apt_code, apt_name, apt_remark, apt_content, apt_keepdays, apt_category, apt_apvline, apt_apvline_flag, apt_flag, apt_referee "
                + "FROM ApvTemplate WHERE apt_id = @aptId", "@aptId", aptId));
        }

        /// <summary>Whether another template of the domain (not aptId) has the code.</summary>
        public static bool ApvTemplateExistSameCode(SqlConnection conn, Guid dmId, Guid aptId, string code)
        {
            return (int)NewCommand(conn, null, "SELECT COUNT(*) FROM ApvTemplate WHERE dm_id = @dmId AND apt_code = @code AND apt_id <> @aptId",
                "@dmId", dmId, "@code", code, "@aptId", aptId).ExecuteScalar() > 0;
        }

        public static Guid ApvTemplateInsert(SqlConnection conn, SqlTransaction tran, Guid dmId, string name, string content, string remark, string code,
            int keepDays, string referees, string category, string apvLine, int apvLineFlag, int flag)
        {
            Guid id = Guid.NewGuid();
            NewCommand(conn, tran,
                "INSERT INTO ApvTemplate(apt_id, dm_id, apt_name, apt_content, apt_remark, apt_code, apt_keepdays, apt_referee, apt_category, apt_apvline, apt_apvline_flag, apt_flag) "
                + "VALUES (@id, @dmId, @name, @content, @remark, @code, @keepDays, @referees, @category, @apvLine, @apvLineFlag, @flag)",
                "@id", id, "@dmId", dmId, "@name", name, "@content", content, "@remark", remark, "@code", code, "@keepDays", keepDays,
                "@referees", referees, "@category", category, "@apvLine", apvLine, "@apvLineFlag", apvLineFlag, "@flag", flag).ExecuteNonQuery();
            return id;
        }

        public static void ApvTemplateUpdate(SqlConnection conn, SqlTransaction tran, Guid aptId, string name, string content, string remark, string code,
            int keepDays, string referees, string category, string apvLine, int apvLineFlag, int flag)
        {
            NewCommand(conn, tran,
                "UPDATE ApvTemplate SET apt_name = @name, apt_content = @content, apt_remark = @remark, apt_code = @code, apt_keepdays = @keepDays, apt_referee = @referees, "
                + "apt_category = @category, apt_apvline = @apvLine, apt_apvline_flag = @apvLineFlag, apt_flag = @flag WHERE apt_id = @id",
                "@id", aptId, "@name", name, "@content", content, "@remark", remark, "@code", code, "@keepDays", keepDays,
                "@referees", referees, "@category", category, "@apvLine", apvLine, "@apvLineFlag", apvLineFlag, "@flag", flag).ExecuteNonQuery();
        }

        public static void ApvTemplateDelete(SqlConnection conn, SqlTransaction tran, Guid aptId)
        {
            NewCommand(conn, tran, "DELETE FROM ApvTemplate WHERE apt_id = @id", "@id", aptId).ExecuteNonQuery();
        }
    }
}
