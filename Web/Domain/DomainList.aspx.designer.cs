// The controls of Domain/DomainList.aspx that the page's code uses.
public partial class Domain_DomainList
{
    protected global::Telerik.Web.UI.RadGrid DomainGrid;
    protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
}
