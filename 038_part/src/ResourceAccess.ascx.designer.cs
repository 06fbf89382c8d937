public partial class Domain_Access_ResourceAccess
{
    protected global::Telerik.Web.UI.RadCodeBlock RadCodeBlock1;
    protected global::Telerik.Web.UI.RadCodeBlock RadCodeBlock2;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::System.Web.UI.WebControls.ListBox UserListBox;
    protected global::System.Web.UI.WebControls.CheckBoxList AuthorityList;
    protected global::System.Web.UI.WebControls.Button AddGroupButton;
    protected global::System.Web.UI.WebControls.Button AddUserButton;
    protected global::System.Web.UI.WebControls.Button AddOrgzButton;
    protected global::System.Web.UI.WebControls.Button DelButton;
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected global::Telerik.Web.UI.RadWindow AddGroupWindow;
    protected global::Telerik.Web.UI.RadWindow AddUserWindow;
    protected global::Telerik.Web.UI.RadWindow AddOrgzWindow;
    protected global::Telerik.Web.UI.RadWindowManager RadWindowManager1;
}
