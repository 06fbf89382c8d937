/*
 * Fills a checkbox tree with the access groups of the domain given by the "domain" request
 * parameter, leaving out domain-guest groups. The culture is set from the current user's UI
 * language before the page loads. The tree is filled only on first load, and not at all for a
 * domain admin viewing another domain.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Telerik.Web.UI;
using TABS.MailCarrier.StgBase;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Data.SqlClient;

public partial class Domain_Access_GroupDlg: System.Web.UI.Page
{
	#region ProfileManagedProperties
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
	#endregion	
	protected new ASP.global_asax ApplicationInstance
     {
         get { return (ASP.global_asax)Context.ApplicationInstance; }
     }
    protected override void InitializeCulture()
    {
        string LangId = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral language such as "de" into a specific culture for
        // formatting, while the UI culture keeps the language as given.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(LangId);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(LangId);
      base.InitializeCulture();
    }
    private Guid _domainId;
    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("domain");
      if (!IsPostBack)
      {
		 // Only domain admins are held to their own domain; other group types load any domain's
		 // groups.
		 WebUser.AdminInfo user = WebUser.CurrentUser;
		 //DomainAdmin can view the access group of own domain
		 if(user.GroupType == Mcsp.AccessGroupType.DomainAdmin && user.DmId != _domainId)
  		 {return;}
         LoadAccessGroup();
      }
    }
    protected void LoadAccessGroup()
    {
        GroupView.CheckBoxes = true;      
        // Clearing first keeps repeated calls from duplicating nodes.
        GroupView.Nodes.Clear();
        SqlConnection con = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds =Mcsp.McAccessGroupSelectByDomain(con,_domainId);
	  string res;
	  string id;	  
        foreach(DataRow dr in ds.Tables[0].Rows)
        {               	       
              res = (string)dr["ag_name"];              
              id = dr["ag_id"].ToString();
              if((Mcsp.AccessGroupType)dr["ag_type"]!= Mcsp.AccessGroupType.DomainGuest)
              {
		    // Node text is the group name and its value is ag_id as a string, so checked nodes map
		    // back to group ids.
		    GroupView.Nodes.Add(new RadTreeNode(res, id));
              }
        }
    }
}
