public partial class Domain_Approval_SelectOrgz
{
    protected Telerik.Web.UI.RadTreeView OrgzTree;
}
