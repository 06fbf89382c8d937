// The controls of Domain/filter.ascx.
public partial class Domain_Filter
{
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::System.Web.UI.WebControls.Label DescLabel;
    protected global::System.Web.UI.WebControls.CheckBox ApplyCheckBox;
    protected global::System.Web.UI.WebControls.TextBox WordTextBox;
    protected global::System.Web.UI.WebControls.Button AddButton;
    protected global::System.Web.UI.WebControls.ListBox WordListBox;
    protected global::System.Web.UI.WebControls.Button RemoveButton;
    protected global::Telerik.Web.UI.RadAjaxPanel RadAjaxPanel1;
}
