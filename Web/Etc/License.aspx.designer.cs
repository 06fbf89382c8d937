public partial class Etc_License
{
    protected Telerik.Web.UI.RadGrid LicenseGrid;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
