public partial class Domain_Approval_Export1
{
    protected System.Web.UI.WebControls.Button OKButton;
    protected System.Web.UI.WebControls.Button OKButton1;
}
