public partial class MailServer_Outbound
{
    protected global::System.Web.UI.WebControls.Localize Localize1;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::System.Web.UI.WebControls.CheckBox OutboundCheckBox;
    protected global::System.Web.UI.WebControls.Localize Localize3;
    protected global::System.Web.UI.WebControls.TextBox IPTextBox;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
    protected global::System.Web.UI.WebControls.Localize Localize4;
    protected global::System.Web.UI.WebControls.TextBox PortTextBox;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected global::System.Web.UI.WebControls.Localize Localize5;
    protected global::System.Web.UI.WebControls.TextBox IDTextBox;
    protected global::System.Web.UI.WebControls.Localize Localize6;
    protected global::System.Web.UI.WebControls.TextBox PwdTextBox;
}
