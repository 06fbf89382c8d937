public partial class Domain_Organization_OrgzItem
{
    protected Telerik.Web.UI.RadComboBox TitleComboBox;
    protected System.Web.UI.WebControls.TextBox NameTextBox;
    protected System.Web.UI.WebControls.Button OKButton;
}
