// The controls of MailingList.aspx's markup, as a designer file declares them.
public partial class Domain_Mailing_MailingList
{
    protected global::Telerik.Web.UI.RadGrid MailingGrid;
    protected global::System.Web.UI.WebControls.Button NewButton;
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::Help_HelpLinkButtonControl HelpLinkButtonControl1;
}
