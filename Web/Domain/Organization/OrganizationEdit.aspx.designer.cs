public partial class Domain_Organization_OrganizationEdit
{
    protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
    protected Telerik.Web.UI.RadTreeView OrgzTree;
    protected Telerik.Web.UI.RadContextMenu PartMenu;
    protected System.Web.UI.WebControls.ListBox MemberList;
    protected System.Web.UI.WebControls.TextBox NameFilterTextBox;
    protected System.Web.UI.WebControls.TextBox PartTextBox;
    protected System.Web.UI.WebControls.CheckBox ViewOrderCheckBox;
    protected System.Web.UI.WebControls.Button PartAddButton;
    protected System.Web.UI.WebControls.Button MemberAddButton;
    protected System.Web.UI.WebControls.Button MemberRefreshButton;
    protected System.Web.UI.WebControls.Button FilterButton;
}
