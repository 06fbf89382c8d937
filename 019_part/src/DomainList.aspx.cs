/*
 * Shows the mail domain list in a Telerik grid and handles its insert and delete commands against
 * the SQL database, with each change recorded through an access-log insert. Only system
 * administrators see the grid. Inserts and deletes that finish without an exception queue a
 * browser script that refreshes the main tree. The remaining helpers format grid cells, rendering
 * -1 as localized no-limit text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Globalization;

using Telerik.Web.UI;

using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.AuxLib;

public partial class Domain_DomainList : System.Web.UI.Page
{
    /// <summary>
    /// Sets both cultures from the user's UiLanguage before controls load, so resource lookups and
    /// number formatting follow that user; CreateSpecificCulture turns a neutral name into a
    /// specific culture that formatting can use.
    /// </summary>
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Non-administrators get the grid hidden on first load only; the Visible setting is
            // then carried across postbacks in view state.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            {
                DomainGrid.Visible = false;
            }
        }
    }

    protected void DomainGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // The connection is created but not opened here; McDomainSelectAll2 receives it as is.
        SqlConnection sqlConnection = new SqlConnection(GlobalConfig.ConnString);

        DataSet ds = Mcsp.McDomainSelectAll2(sqlConnection);
        DomainGrid.DataSource = ds;
    }

    protected void DomainGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        bool refreshTree = false;

        if (e.CommandName == "PerformInsert")
        {
            if (e.Item is GridEditFormItem)
            {
                GridEditFormItem editItem = e.Item as GridEditFormItem;

                TextBox domainTextBox = editItem.FindControl("DomainTextBox") as TextBox;
                TextBox descTextBox = editItem.FindControl("DescTextBox") as TextBox;

                SqlTransaction sqlTran = null;
                SqlConnection sqlConnection = new SqlConnection(GlobalConfig.ConnString);
                try
                {
                    sqlConnection.Open();
                    sqlTran = sqlConnection.BeginTransaction();

                    // Names are stored trimmed and lowercased, so " Mail.Example.COM " becomes
                    // "mail.example.com".
                    string domainName = domainTextBox.Text.Trim().ToLower();
                    Mcsp.McDomainInsert(sqlConnection, sqlTran, domainName, descTextBox.Text);
                    sqlTran.Commit();

                    // insert a new access log
                    Mcsp.McAdminAccessLogInsert(sqlConnection, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                        9,
                        string.Format("도메인 생성: {0}", domainName));

                    refreshTree = true;
                }
                catch (SqlException)
                {
                    // Any SqlException in this block rolls back the transaction if one was
                    // started, and it is reported to the browser as a duplicate-domain error.
                    if (sqlTran != null)
                    {
                        sqlTran.Rollback();
                    }

                    RadAjaxManager1.ResponseScripts.Add("ShowErrorDupDomain()");
                }
                finally
                {
                    sqlConnection.Close();
                }
            }
        }
        else if (e.CommandName == "Delete")
        {
            int index = e.Item.ItemIndex;

            // Keys are read by row index, so dm_id and dm_name must be grid data keys; the casts
            // throw if a key is absent.
            Guid domainId = (Guid)e.Item.OwnerTableView.DataKeyValues[index]["dm_id"];
            string domainName = (string)e.Item.OwnerTableView.DataKeyValues[index]["dm_name"];

            // The domain is removed on the LDAP side before its database row is deleted.
            LdapConnector ldapConnector = new LdapConnector(GlobalConfig.ConnString, domainId);
            ldapConnector.DeleteDomain();

            SqlConnection sqlConnection = new SqlConnection(GlobalConfig.ConnString);
            // With no catch here, an exception propagates once the connection is closed, and
            // refreshTree stays false.
            try
            {
                sqlConnection.Open();

                Mcsp.McDomainDelete(sqlConnection, null, domainId);

                // insert a new access log
                Mcsp.McAdminAccessLogInsert(sqlConnection, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                    9,
                    string.Format("도메인 삭제: {0}", domainName));

                refreshTree = true;
            }
            finally
            {
                sqlConnection.Close();
            }
        }

        // The tree refresh is queued only when an insert or delete has completed.
        if (refreshTree)
        {
            RadAjaxManager1.ResponseScripts.Add("RefreshMainTree()");
        }
    }

    protected string GetDomainText(string domainName, int defaultDomain)
    {
        // A value of 1 appends the localized DefaultDomain text after a space; any other value
        // returns the bare name.
        if (defaultDomain == 1)
        {
            return string.Format("{0} {1}", domainName, GetLocalResourceObject("DefaultDomain").ToString());
        }
        else
        {
            return domainName;
        }
    }

    protected string GetMaxUserText(int maxUser)
    {
        // -1 means no limit and shows the localized NoLimit text; other values, including 0, print
        // as numbers.
        if (maxUser == -1)
        {
            return GetLocalResourceObject("NoLimit").ToString();
        }
        else
        {
            return maxUser.ToString();
        }
    }

    protected string GetMaxCountText(int maxCount)
    {
        if (maxCount == -1)
        {
            return GetLocalResourceObject("NoLimit").ToString();
        }
        else
        {
            return maxCount.ToString();
        }
    }

    protected string GetMaxMboxText(long maxBytes)
    {
        if (maxBytes == -1)
        {
            return GetLocalResourceObject("NoLimit").ToString();
        }
        else
        {
            // Integer division by 1,048,576 truncates, so 5,242,880 bytes shows "5 MB" and
            // 1,500,000 bytes shows "1 MB".
            return string.Format("{0} MB", maxBytes / (1024 * 1024));
        }
    }
}
