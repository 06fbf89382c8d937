public partial class Navigator_MainTree
{
    protected Telerik.Web.UI.RadTreeView MainTreeView;
    protected System.Web.UI.WebControls.Button HiddenRefreshAllButton;
    protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
}
