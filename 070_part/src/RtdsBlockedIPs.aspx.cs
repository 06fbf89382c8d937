using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using TABS;
using ASP;
using TABS.MailCarrier.StgBase;

using Telerik.Web.UI;
using System.Web.Profile;       // DefaultProfile
using System.Globalization;     // CultureInfo
using System.Threading;         // Thread

public partial class Rtds_RtdsBlockedIPs : System.Web.UI.Page
{
    // This removes the intellisense errors related to accessing Profile from the codebehind
    new protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    //
    // This allows access to member variables (and member functions) of the master page (in this case it is not being used)
    protected new global_asax ApplicationInstance
    {
        get { return (global_asax)Context.ApplicationInstance; }
    }    

	protected override void InitializeCulture()
	{
		string lan = WebUser.CurrentUser.UiLanguage;            // With server side localization (this way), we cannot set Localization.Culture in the aspx page itself
		// A specific culture is needed for formatting, since a neutral one such as "en" cannot be
		// used for CurrentCulture.
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(lan);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(lan);
		
		base.InitializeCulture();
	}

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void RtdsGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int myIndex = e.Item.ItemIndex;
        // The grid's DataKeyNames must include "bi_ip"; the cast throws if the key is missing or
        // not a string.
        string BiIp = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[myIndex])["bi_ip"];
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // The null argument is passed as the transaction, so the delete runs on its own
            // against the open connection.
            Mcsp.McBlockedIPDelete(conn, null, BiIp);
        }
        finally
        {
           // Closing in finally releases the connection even when the delete throws.
           conn.Close();
        }
    }
    /// <summary>
    /// Maps the stored category to the label shown in the grid, e.g. 2 gives "POP3"; any other
    /// value shows an empty cell.
    /// </summary>
    protected string GetServiceName(int category)
    {
        string retval = "";
        switch (category)
        {
            case 1:
                retval = "SMTP";
                break;
            case 2:
                retval = "POP3";
                break;
            case 3:
                retval = "IMAP";
                break;
        }
        return retval;
    }
}
