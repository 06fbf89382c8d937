public partial class Domain_Organization_OrgzPartSelect
{
    protected Telerik.Web.UI.RadTreeView OrgzTree;
}
