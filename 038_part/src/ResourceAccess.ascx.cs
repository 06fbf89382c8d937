/*
 * Edits the access list of one resource as an ASP.NET user control. Each group or domain user
 * appears in UserListBox with a value of the form "G<guid>;<flag>" or "U<guid>;<flag>". On first
 * load it fills the list from the resource's stored group and user rows and binds the
 * AuthorityList checkboxes from AccessFlagXml; on postback it restores ids, the default flag and
 * the removed entries from ViewState. Ajax requests add groups or users with the default flag, and
 * selecting an item or ticking checkboxes moves the flag between the item value and the
 * checkboxes. Callers read ResourceAccessList and DeletedResourceAccessList to get the kept and
 * removed entries.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.IO;
using Telerik.Web.UI;
using System.Data.SqlClient;
using TABS.MailCarrier.StgBase;

public partial class Domain_Access_ResourceAccess : System.Web.UI.UserControl
{
    private System.Guid _domainId;
    private System.Guid _resId;
    private int _defAccessFlag;

    private bool _disableAddOrgzButton;

    /// <summary>
    /// Holds the value strings of removed items, in the same "G/U&lt;guid&gt;;&lt;flag&gt;" form as
    /// the list items, so DeletedResourceAccessList can parse them later.
    /// </summary>
    private ArrayList _delResList = new ArrayList();  
    /// <summary>
    /// Read into a DataSet to bind AuthorityList; each checkbox value is later passed to int.Parse
    /// and treated as a bit flag.
    /// </summary>
    private string _accessFlagXml = "";
    public Guid DomainId
    {
        get { return _domainId ; }
        set { _domainId  = value; }
    }

    public Guid ResourceId
    {
        get { return _resId; }
        set { _resId = value; }
    }

    /// <summary>
    /// The flag given to each group or user added through an Ajax request.
    /// </summary>
    public int DefaultAccessFlag
    {
        get { return _defAccessFlag; }
        set { _defAccessFlag = value; }
    }

    public string AccessFlagXml
    {
        get { return _accessFlagXml; }
        set { _accessFlagXml=value; }
    }

    public bool DisableAddOrgzButton
    {
        get { return _disableAddOrgzButton; }
        set { _disableAddOrgzButton = value; }
    }

    /// <summary>
    /// Splits each removed entry on ';': a leading 'G' in the first part gives AccessGroup and any
    /// other letter DomainUser, the rest of that part is the Guid, and the second part is the flag,
    /// so "G&lt;guid&gt;;3" yields an AccessGroup entry with flag 3.
    /// </summary>
    public List<ResourceAccess> DeletedResourceAccessList
    {
        get
        {
            List<ResourceAccess> list = new List<ResourceAccess>();

            for (int i = 0; i < _delResList.Count; i++)
            {
                string strAccess = (string)_delResList[i];
                string[] StrList;            
                String strOwnerInfo;

                StrList = strAccess.Split(';');
                strOwnerInfo = StrList[0];

                ResourceAccess ra = new ResourceAccess();
                ra.OwnerType = (strOwnerInfo[0] == 'G') ? ResourceAccess.EnumOwnerType.AccessGroup : ResourceAccess.EnumOwnerType.DomainUser;
                ra.OwnerId = new Guid(strOwnerInfo.Substring(1));
                ra.AccessFlag = int.Parse(StrList[1]);
                list.Add(ra);
            }
            return list;
        }
    }


    /// <summary>
    /// Parses the current list items the same way as DeletedResourceAccessList, including any flags
    /// changed through AuthorityList.
    /// </summary>
    public List<ResourceAccess> ResourceAccessList
    {
        get
        {
            List<ResourceAccess> list = new List<ResourceAccess>();

            foreach (ListItem item in UserListBox.Items)
            {
                string strAccess = item.Value ;
                string[] StrList ;            
                String strOwnerInfo ;

                StrList = strAccess.Split(';');            
                strOwnerInfo = StrList[0] ;

                ResourceAccess ra = new ResourceAccess();
                ra.OwnerType = (strOwnerInfo[0] == 'G') ? ResourceAccess.EnumOwnerType.AccessGroup : ResourceAccess.EnumOwnerType.DomainUser;
                ra.OwnerId = new Guid(strOwnerInfo.Substring(1));
                ra.AccessFlag = int.Parse(StrList[1]);
                list.Add(ra);
            }
            return list;
        }
    }
    
    /// <summary>
    /// Loads every access group of the domain, keeps the rows whose ag_type equals the enum's
    /// integer value, and appends each with the given flag; it does not call IsExistItem before
    /// adding.
    /// </summary>
    public void AddAccessGroup(Mcsp.AccessGroupType groupType, int accessFlag)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McAccessGroupSelectByDomain(conn, _domainId);
        DataRow[] rows = ds.Tables[0].Select(String.Format("ag_type={0}", (int)groupType));
        foreach (DataRow dr in rows)
        {
            String strName = (string)dr["ag_name"];
            String strValue = String.Format("G{0};{1}", dr["ag_id"].ToString(), accessFlag);
            UserListBox.Items.Add(new ListItem(strName, strValue));
        }            
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Caller-set properties are only read here on first load, so they must be assigned before
        // this control's Load runs.
        if (!IsPostBack)
        {
            if (_disableAddOrgzButton)
            {
                this.AddOrgzButton.Enabled = false;
            }
            SetAccessInfo();
            // The properties are plain fields, so they are kept in ViewState to survive postbacks.
            ViewState["DomainId"] = _domainId;
            ViewState["ResourceId"] = _resId;
            ViewState["DefaultAccessFlag"] = _defAccessFlag;
            ViewState["DelResList"] = _delResList;

            try
            {                
                StringReader stream = new StringReader(_accessFlagXml);
                DataSet dataSet = new DataSet() ;
                // Malformed XML raises XmlException, which is swallowed and leaves AuthorityList
                // unbound.
                dataSet.ReadXml(stream);

                AuthorityList.DataSource = dataSet;
                AuthorityList.DataBind();
                // Stays disabled until a list item is selected.
                AuthorityList.Enabled = false ;
            }
            catch (XmlException)
            {                
            }
        }
        else
        {
            // These casts rely on the first-load branch having stored all four keys.
            _domainId= (Guid)(ViewState["DomainId"]);
            _resId = (Guid)(ViewState["ResourceId"]);
            _defAccessFlag = (int)(ViewState["DefaultAccessFlag"]) ;
            _delResList = (ArrayList)(ViewState["DelResList"]);
        }
    }

    /// <summary>
    /// Runs two queries for the resource: group items display ag_name, user items display "userId
    /// (name)", and both carry the stored accessFlag.
    /// </summary>
    protected void SetAccessInfo()
    {        
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = null;

        ds = Mcsp.McResourceAccessGroupSelectByResource(conn, _resId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            String strName = (string)dr["ag_name"];
            String strValue = String.Format("G{0};{1}", dr["ag_id"].ToString(), (int)dr["accessFlag"]);
            UserListBox.Items.Add(new ListItem(strName, strValue));
        }

        ds = Mcsp.McResourceDomainUserSelectByResource(conn, _resId);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            String strName = String.Format("{0} ({1})", (string)dr["du_userId"], (string)dr["du_name"]);
            String strValue = String.Format("U{0};{1}", dr["du_id"].ToString(), (int)dr["accessFlag"]);
            UserListBox.Items.Add(new ListItem(strName, strValue));
        }
    }
    /// <summary>
    /// The argument starts with 'G' or 'U' followed by Guids joined with ';', and any other first
    /// character adds nothing; for "G&lt;a&gt;;&lt;b&gt;;" the trailing empty entry is skipped and
    /// two ids are looked up.
    /// </summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        if (e.Argument[0] == 'G')
        {
            String[] strIdList = e.Argument.Substring(1).Split(';');
            foreach (String strId in strIdList)
            {
                if (strId == "")
                    continue;
                DataSet ds = Mcsp.McAccessGroupSelectById(conn, new Guid(strId));
                // Ids with no matching row are ignored.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    // not found, new addition
                    if (!IsExistItem(strId))
                    {
                        String strName = (string)dr["ag_name"];
                        // New entries start with the default flag until the user changes it.
                        String strValue = "G" + strId + ";" + this._defAccessFlag.ToString();
                        UserListBox.Items.Add(new ListItem(strName,strValue));
                    }
                }
            }
            return ;
        }
        
        if (e.Argument[0] == 'U')
        {
            String[] strIdList = e.Argument.Substring(1).Split(';');
            foreach (String strId in strIdList)
            {
                if (strId == "")
                    continue;
                DataSet ds = Mcsp.McDomainUserSelectById(conn, new Guid(strId));
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    if (!IsExistItem(strId))
                    {
                        String strName = String.Format("{0} ({1})", (string)dr["du_userId"],(string)dr["du_name"]);
                        String strValue = "U" + strId + ";" + this._defAccessFlag.ToString();
                        UserListBox.Items.Add(new ListItem(strName, strValue));
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Substring match against the whole value, so an id counts as present whether it is listed
    /// under 'G' or 'U'.
    /// </summary>
    protected bool IsExistItem(String id)
    {
        foreach (ListItem item in UserListBox.Items)
        {
            // found                    
            if (item.Value.Contains(id))
                return true;
        }
        return false;
    }

    protected void UserListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        String s = UserListBox.SelectedValue;
        String[] v = s.Split(';');

        // Only a value that splits into exactly owner and flag updates the checkboxes.
        if (v.GetLength(0) == 2)
        {
            int accessFlag = int.Parse(v[1]);
            foreach (ListItem item in AuthorityList.Items)
            {
                // A box is ticked when its bit is set: with flag 5 and boxes 1, 2 and 4, boxes 1
                // and 4 are ticked.
                item.Selected = ((accessFlag & int.Parse(item.Value)) > 0);
            }
            AuthorityList.Enabled = true;
        }
    }

    protected void DelButton_Click(object sender, EventArgs e)
    {
        if (UserListBox.SelectedIndex != -1)
        {
            // The value is recorded before removal so the entry can still be reported through
            // DeletedResourceAccessList.
            this._delResList.Add(UserListBox.SelectedValue);        
            UserListBox.Items.RemoveAt(UserListBox.SelectedIndex);        
            AuthorityList.Enabled = false;
        }
    }

    protected void AuthorityList_SelectedIndexChanged(object sender, EventArgs e)
    {                
        if (UserListBox.SelectedIndex != -1)
        {
            int accessFlag = 0;
            foreach (ListItem item in AuthorityList.Items)
            {
                // Sums the ticked values: ticking 1 and 4 gives 5, which equals their bitwise OR
                // only when each box value is a distinct bit.
                accessFlag += item.Selected ? int.Parse(item.Value) : 0;
            }
            String s = UserListBox.SelectedValue;
            String[] v = s.Split(';');
            // Keeps the owner part and replaces only the flag, so ResourceAccessList returns the
            // edited flag.
            UserListBox.SelectedItem.Value = v[0] + ";" + accessFlag.ToString();
        }
    }
}
