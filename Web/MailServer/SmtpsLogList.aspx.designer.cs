public partial class MailServer_SmtpsLogList
{
    protected Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected System.Web.UI.WebControls.TextBox FromTextBox;
    protected System.Web.UI.WebControls.TextBox ToTextBox;
    protected System.Web.UI.WebControls.TextBox PageTextBox;
    protected System.Web.UI.WebControls.DropDownList ErrTypeList;
    protected Telerik.Web.UI.RadGrid LogGrid;
    protected System.Web.UI.WebControls.Button ApplyButton;
}
