public partial class MailServer_Relay
{
    protected global::System.Web.UI.WebControls.RadioButton AllowButton;
    protected global::System.Web.UI.WebControls.RadioButton DenyButton;
    protected global::System.Web.UI.WebControls.ListBox AllowExListBox;
    protected global::System.Web.UI.WebControls.ListBox DenyExListBox;
    protected global::System.Web.UI.WebControls.Button RemoveButton;
}
