public partial class Rtds_RtdsBlockedIPs
{
    protected Telerik.Web.UI.RadGrid RtdsGrid;
    protected System.Web.UI.WebControls.SqlDataSource BlockedIPDataSource;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
