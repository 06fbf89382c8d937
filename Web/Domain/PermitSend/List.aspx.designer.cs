public partial class Domain_PermitSend_List
{
    protected Telerik.Web.UI.RadGrid PsGrid;
}
