public partial class MailServer_Report_SmtprReport3
{
    protected Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected Telerik.Web.UI.RadChart Chart1;
    protected Telerik.Web.UI.RadGrid Grid1;
    protected System.Web.UI.WebControls.Button ApplyButton;
}
