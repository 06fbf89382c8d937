public partial class MailServer_WebAccessLogList
{
    protected Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected System.Web.UI.WebControls.DropDownList DomainList;
    protected System.Web.UI.WebControls.TextBox ClientipTextBox;
    protected System.Web.UI.WebControls.TextBox MailAddrTextBox;
    protected System.Web.UI.WebControls.TextBox PageTextBox;
    protected System.Web.UI.WebControls.DropDownList OperationList;
    protected Telerik.Web.UI.RadGrid LogGrid;
    protected System.Web.UI.WebControls.Button ApplyButton;
}
