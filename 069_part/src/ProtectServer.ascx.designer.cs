public partial class MailServer_ProtectServer
{
    protected System.Web.UI.WebControls.CheckBox SendQueueCheckBox;

    protected System.Web.UI.WebControls.TextBox SendQueueTextBox;

    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

    protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
}
