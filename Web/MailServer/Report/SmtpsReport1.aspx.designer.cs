public partial class MailServer_Report_SmtpsReport1
{
    protected Telerik.Web.UI.RadDatePicker BeginDatePicker;
    protected Telerik.Web.UI.RadDatePicker EndDatePicker;
    protected Telerik.Web.UI.RadChart Chart1;
    protected Telerik.Web.UI.RadChart Chart2;
    protected Telerik.Web.UI.RadGrid Grid1;
    protected Telerik.Web.UI.RadGrid Grid2;
    protected Telerik.Web.UI.RadGrid Grid3;
    protected System.Web.UI.WebControls.Button ApplyButton;
}
