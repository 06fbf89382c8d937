public partial class SysAdmin_AdminAccessLogList
{
    protected Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected System.Web.UI.WebControls.TextBox ClientipTextBox;
    protected System.Web.UI.WebControls.TextBox AccountTextBox;
    protected System.Web.UI.WebControls.TextBox PageTextBox;
    protected System.Web.UI.WebControls.DropDownList OperationList;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected Telerik.Web.UI.RadGrid LogGrid;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
