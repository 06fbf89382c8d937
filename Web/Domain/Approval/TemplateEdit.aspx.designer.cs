public partial class Domain_Approval_TemplateEdit
{
    protected Telerik.Web.UI.RadEditor ContentEditor;
    protected System.Web.UI.WebControls.TextBox CodeTextBox;
    protected System.Web.UI.WebControls.TextBox NameTextBox;
    protected System.Web.UI.WebControls.TextBox RemarkTextBox;
    protected System.Web.UI.WebControls.TextBox KeepDaysTextBox;
    protected System.Web.UI.WebControls.TextBox CategoryTextBox;
    protected System.Web.UI.WebControls.TextBox RefereesTextBox;
    protected System.Web.UI.WebControls.HiddenField RefereesHidden;
    protected System.Web.UI.WebControls.HiddenField ApvLineHidden;
    protected System.Web.UI.WebControls.CheckBox ApvLineFixCheckBox;
    protected System.Web.UI.WebControls.CheckBox ApplyTemplateCheckBox;
    protected Telerik.Web.UI.RadGrid ApvLineGrid;
    protected Telerik.Web.UI.RadAjaxPanel RadAjaxPanel1;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected System.Web.UI.WebControls.Button GoListButton;
}
