public partial class Domain_PermitSend_ConfirmerList
{
    protected System.Web.UI.WebControls.Label ConfirmerLabel;
    protected System.Web.UI.WebControls.DropDownList SearchFieldList;
    protected System.Web.UI.WebControls.TextBox SearchTextBox;
    protected Telerik.Web.UI.RadGrid MsgGridView;
    protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
}
