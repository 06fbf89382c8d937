// The controls of BoardConfig.aspx's markup, as a designer file declares them.
public partial class Domain_Board_BoardConfig
{
    protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected global::System.Web.UI.WebControls.Label IDLabel;
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    protected global::System.Web.UI.WebControls.TextBox DescTextBox;
    protected global::System.Web.UI.WebControls.TextBox ShowOrder;
    protected global::System.Web.UI.WebControls.TextBox FolderTextBox;
    protected global::System.Web.UI.WebControls.CheckBox PushCheckBox;
    protected global::System.Web.UI.WebControls.DropDownList TypeComboBox;
    protected global::Domain_Access_ResourceAccess ResAccess;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.Button GoListButton;
}
