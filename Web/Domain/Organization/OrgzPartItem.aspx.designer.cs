public partial class Domain_Organization_OrgzPartItem
{
    protected System.Web.UI.WebControls.TextBox NameTextBox;
    protected Telerik.Web.UI.RadNumericTextBox ViewOrderTextBox;
    protected System.Web.UI.WebControls.Button OKButton;
}
