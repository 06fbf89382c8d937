public partial class Domain_Access_UserDlg
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.TextBox NameFilterTextBox;
    protected System.Web.UI.WebControls.Button FilterButton;
    protected Telerik.Web.UI.RadTreeView UserView;
    protected System.Web.UI.WebControls.Button OKButton;
    protected System.Web.UI.WebControls.Button CancelButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
