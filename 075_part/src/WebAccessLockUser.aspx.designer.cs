public partial class MailServer_WebAccessLockUser
{
    protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;

    protected global::System.Web.UI.WebControls.Localize Localize1;

    protected global::Help_HelpLinkButtonControl HelpLinkButtonControl1;

    protected global::System.Web.UI.WebControls.Button RefreshButton;

    protected global::Telerik.Web.UI.RadGrid LockGrid;

    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
