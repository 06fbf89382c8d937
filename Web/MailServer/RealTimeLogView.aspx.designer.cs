public partial class MailServer_RealTimeLogView
{
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::Telerik.Web.UI.RadGrid RealTimeLogGrid;
    protected global::System.Web.UI.WebControls.DropDownList ServiceList;
    protected global::System.Web.UI.Timer Timer1;
    protected global::System.Web.UI.WebControls.Button RefreshButton;
}
