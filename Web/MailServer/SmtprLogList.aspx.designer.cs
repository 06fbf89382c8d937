public partial class MailServer_SmtprLogList
{
    protected Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected System.Web.UI.WebControls.TextBox ClientipTextBox;
    protected System.Web.UI.WebControls.TextBox FromaddTextBox;
    protected System.Web.UI.WebControls.TextBox PageTextBox;
    protected System.Web.UI.WebControls.CheckBox ExceptRtdsCheckBox;
    protected System.Web.UI.WebControls.DropDownList SpamTypeList;
    protected Telerik.Web.UI.RadGrid LogGrid;
    protected System.Web.UI.WebControls.Button ApplyButton;
}
