public partial class MailServer_Archive_Search
{
    protected System.Web.UI.WebControls.TextBox MailAddrTextBox;
    protected System.Web.UI.WebControls.TextBox FromAddrTextBox;
    protected System.Web.UI.WebControls.TextBox ToAddrTextBox;
    protected System.Web.UI.WebControls.TextBox SubjectTextBox;
    protected System.Web.UI.WebControls.TextBox BodyTextBox;
    protected System.Web.UI.WebControls.TextBox AttachCountTextBox;
    protected System.Web.UI.WebControls.TextBox ResultCountTextBox;
    protected Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected System.Web.UI.WebControls.DropDownList MboxDropDownList;
    protected Telerik.Web.UI.RadGrid MsgGrid;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected System.Web.UI.WebControls.Button RecoverButton;
    protected System.Web.UI.WebControls.Button DownloadButton;
    protected System.Web.UI.WebControls.Button CsvButton;
}
