public partial class SysAdmin_AdminList
{
    protected Telerik.Web.UI.RadGrid AdminGrid;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
