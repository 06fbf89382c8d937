public partial class Domain_Access_GroupDlg
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Telerik.Web.UI.RadTreeView GroupView;
    protected System.Web.UI.WebControls.Button OKButton;
    protected System.Web.UI.WebControls.Button CancelButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
