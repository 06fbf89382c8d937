/*
 * Exports approval documents from the ApvDocPerson4Report view into UTF-8 CSV files in the web
 * temp folder when a button is clicked. Each handler reads rows sorted by document code and step.
 * It builds one line per document in memory and writes that line when the code changes, then
 * flushes the last document after the loop. The first row of a document supplies its header
 * fields, and later rows each append four approver fields. The second handler also sends
 * cooperator rows to a separate file. The Fmt helpers turn raw column values into CSV text.
 */
using System;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class Domain_Approval_Export1 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void OKButton_Click(object sender, EventArgs e)
    {
        // The file is rebuilt on every click, because the writer opens it with append set to
        // false.
        string file = string.Format("{0}\\결재.csv", GlobalConfig.WebTempPath);

        using (StreamWriter sw = new StreamWriter(file, false, Encoding.UTF8))
        {
            sw.WriteLine("품의번호,상태,품의자,품의자소속,품의제목,상신일자,1차승인자,결재일자,상태,코멘트,2차승인자,결재일자,상태,코멘트,3차승인자,결재일자,상태,코멘트,4차승인자,결재일자,상태,코멘트,5차승인자,결재일자,상태,코멘트,6차승인자,결재일자,상태,코멘트");

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                conn.Open();

                // Only rows with a nonzero document status and rights 1 or 2 are read, within a
                // creation-date range fixed in the query.
                string s = "select apd_code, apd_status, apd_subject, apd_createdate, app_step, app_name, app_department, app_status, app_decisiondate, app_reject, app_rights from ApvDocPerson4Report " +
                           "where apd_status<>0 and (app_rights=1 or app_rights=2) and apd_createdate >='2016-1-1' and apd_createdate <='2017-5-31' order by apd_code, app_step";

                SqlCommand cmd = new SqlCommand(s, conn);
                SqlDataReader dr = cmd.ExecuteReader();

                // Loop state: the code of the document being built, how many approver groups it
                // has so far, and its pending CSV line. An empty lastString means no document has
                // been started yet.
                string curApvCode = "";
                int stepCount = 0;
                int maxStep = 6;
                string lastString = "";
                while (dr.Read())
                {
                    int apr_rights = (int)dr["app_rights"];
                    // This grouping depends on the ORDER BY apd_code. Rows of one document must
                    // arrive together, or that document would be written as several lines.
                    if (curApvCode != (string)dr["apd_code"])
                    {
                        // skip to next ,
                        if (lastString != "")
                        {
                            // The padding runs maxStep - stepCount + 1 times. For example, with 2
                            // approver groups it runs 5 times and adds 15 commas before the line
                            // is written.
                            for (int i = stepCount; i <= maxStep; i++)
                            {
                                lastString += ",,,";
                            }

                            sw.WriteLine(lastString);
                            stepCount = 0;

                        }
                        // The first row of each document fills the header. Its app_name and
                        // app_department become the drafter and department, and that row's
                        // decision date, status and comment are not written.
                        lastString = dr["apd_code"] + "," + FmtStatus(dr["apd_status"]) + ","
                            + FmtStr(dr["app_name"]) + "," + FmtStr(dr["app_department"]) + ","
                            + FmtStr(dr["apd_subject"]) + "," + FmtDate(dr["apd_createdate"]);
                        curApvCode = (string)dr["apd_code"];

                    }
                    else
                    {
                        // Each later row adds a group of four fields: name, decision date, status
                        // and quoted comment. stepCount counts these groups for the padding.
                        lastString = lastString + "," + FmtStr(dr["app_name"]) 
                            + "," + FmtDate(dr["app_decisiondate"]) + "," + FmtAppStatus(dr["app_status"]) + "," + FmtText(dr["app_reject"]);
                        stepCount = stepCount + 1;
                    }
                    
                }
                // last 
                if (lastString != "")
                {
                    // The last document is never followed by a code change, so it is flushed here.
                    // This padding adds two commas per pass instead of three.
                    for (int i = stepCount; i <= maxStep; i++)
                    {
                        lastString += ",,";
                    }

                    sw.WriteLine(lastString);
                    stepCount = 0;

                }
                dr.Close();

            }
            finally
            {
                // The finally block closes the connection even if reading or formatting throws.
                // The using block disposes the writer.
                conn.Close();
            }

            sw.Close();
        
        }


    }
    protected void OKButton1_Click(object sender, EventArgs e)
    {
        string file = string.Format("{0}\\결재.csv", GlobalConfig.WebTempPath);
        // A second file receives one line per cooperator row, which has rights 3.
        string file3 = string.Format("{0}\\결재-협조.csv", GlobalConfig.WebTempPath);

        using (StreamWriter sw = new StreamWriter(file, false, Encoding.UTF8))
        {
            using (StreamWriter sw3 = new StreamWriter(file3, false, Encoding.UTF8))
            {
                sw.WriteLine("품의번호,상태,품의자,품의자소속,품의제목,상신일자,1차승인자,결재일자,상태,코멘트,2차승인자,결재일자,상태,코멘트,3차승인자,결재일자,상태,코멘트,4차승인자,결재일자,상태,코멘트,5차승인자,결재일자,상태,코멘트,6차승인자,결재일자,상태,코멘트");
                sw3.WriteLine("품의번호,단계,소속,협조자,결재일자,상태,코멘트");

                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

                try
                {
                    conn.Open();

                    string s = "select apd_code, apd_status, apd_subject, apd_createdate, app_step, app_name, app_department, app_status, app_decisiondate, app_reject, app_rights from ApvDocPerson4Report " +
                               "where apd_status<>0 and (app_rights=1 or app_rights=2 or app_rights=3) and apd_createdate >='2016-1-1' and apd_createdate <='2017-5-31' order by apd_code, app_step";

                    SqlCommand cmd = new SqlCommand(s, conn);
                    SqlDataReader dr = cmd.ExecuteReader();

                    string curApvCode = "";
                    int stepCount = 0;
                    int maxStep = 6;
                    string lastString = "";
                    while (dr.Read())
                    {
                        int apr_rights = (int)dr["app_rights"];
                        // The first row of any document takes this header branch, whatever its
                        // rights value. Only later rows are sorted by rights.
                        if (curApvCode != (string)dr["apd_code"])
                        {
                            // skip to next ,
                            if (lastString != "")
                            {
                                for (int i = stepCount; i <= maxStep; i++)
                                {
                                    lastString += ",,,";
                                }

                                sw.WriteLine(lastString);
                                stepCount = 0;

                            }
                            lastString = dr["apd_code"] + "," + FmtStatus(dr["apd_status"]) + ","
                                + FmtStr(dr["app_name"]) + "," + FmtStr(dr["app_department"]) + ","
                                + FmtStr(dr["apd_subject"]) + "," + FmtDate(dr["apd_createdate"]);
                            curApvCode = (string)dr["apd_code"];
                        }
                        else if (apr_rights==1 || apr_rights==2)
                        {
                            lastString = lastString + "," + FmtStr(dr["app_name"])
                                + "," + FmtDate(dr["app_decisiondate"]) + "," + FmtAppStatus(dr["app_status"]) + "," + FmtText(dr["app_reject"]);
                            stepCount = stepCount + 1;
                        }
                        else if (apr_rights == 3)
                        {
                            // Cooperator rows are not folded into the document line. Each becomes
                            // its own line: code, step, department, name, decision date, status
                            // and comment.
                            string wdata = string.Format("{0},{1},{2},{3},{4},{5},{6}", (string)dr["apd_code"],
                                (int)dr["app_step"], FmtStr(dr["app_department"]), FmtStr(dr["app_name"]),
                                FmtDate(dr["app_decisiondate"]), FmtAppStatus(dr["app_status"]), FmtText(dr["app_reject"]));
                            sw3.WriteLine(wdata);
                        }

                    }
                    // last 
                    if (lastString != "")
                    {
                        for (int i = stepCount; i <= maxStep; i++)
                        {
                            lastString += ",,";
                        }

                        sw.WriteLine(lastString);
                        stepCount = 0;

                    }
                    dr.Close();

                }
                finally
                {
                    conn.Close();
                }

                sw.Close();
            }

        }
    }

    private string FmtStr(object s)
    {
        // The value is cast straight to string, so this expects a non-null text column. Commas
        // become spaces so the value stays in one CSV field, unquoted.
        string ss = (string)s;
        ss = ss.Replace(",", " ");
        // A pair of double quotes is replaced by a single space. A lone quote is kept.
        return ss.Replace("\"\"", " ");
    }
    protected string FmtText(object s)
    {
        // A database null becomes an empty field with no quotes.
        if (s is DBNull)
            return "";

        string ss = (string)s;
        bool quote = ss.IndexOf('"') >= 0;
        // Line breaks and quotes are only touched when the text has a comma, a newline or a quote.
        // For example, say "hi", ok becomes say ""hi"", ok, with each quote doubled.
        if (ss.IndexOf(',') >= 0 || ss.IndexOf('\n') >= 0 || quote)
        {
            ss = ss.Replace('\r', ' ');
            ss = ss.Replace('\n', ' ');
            if (quote)
                ss = ss.Replace("\"", "\"\"");
        }
        ss = ss.Trim();
        if (ss.Length > 0)
        {
            // One leading plus or minus sign is dropped after trimming, so "-late" becomes "late".
            if (ss[0] == '+' || ss[0] == '-')
                ss = ss.Substring(1);
        }

        // The result is always wrapped in quotes, even when it is empty, which gives "".
        return "\"" + ss + "\"";
    }
    private string FmtDate(object d)
    {
        if (d is DBNull)
            return "";
        // The "d" format is the short date pattern of the current culture, so the output depends
        // on the server's culture settings.
        return ((DateTime)d).ToString("d");
    }
    private string FmtStatus(object s)
    {
        string r = "";
        // Document status codes 1 to 4 map to fixed labels. Any other code gives an empty field.
        switch ((int)s)
        {
            case 1:
                r = "진행";
                break;
            case 2:
                r = "승인";
                break;
            case 3:
                r = "반려";
                break;
            case 4:
                r = "취소";
                break;
        }

        return r;
    }
    private string FmtAppStatus(object s)
    {
        string r = "";
        // Approver status codes 1 to 3 map to labels. Other codes, including 4, give an empty
        // field.
        switch ((int)s)
        {
            case 1:
                r = "대기";
                break;
            case 2:
                r = "승인";
                break;
            case 3:
                r = "반려";
                break;
        }

        return r;
    }
}
