public partial class Domain_Approval_AppLineEdit
{
    protected Telerik.Web.UI.RadGrid ApvLineGrid;
    protected Telerik.Web.UI.RadComboBox RightsComboBox;
    protected Telerik.Web.UI.RadNumericTextBox StepNoTextBox;
    protected System.Web.UI.WebControls.Button AddApvLineButton;
    protected System.Web.UI.WebControls.Button DelApvLineButton;
    protected System.Web.UI.WebControls.Button AddApvPersonButton;
    protected System.Web.UI.WebControls.Button OKButton;
    protected Telerik.Web.UI.RadAjaxPanel RadAjaxPanel1;
}
