public partial class Mail_PermitSend_View
{
    protected System.Web.UI.WebControls.Label FromAddrLabel;
    protected System.Web.UI.WebControls.Label ToAddrLabel;
    protected System.Web.UI.WebControls.Label CcAddrLabel;
    protected System.Web.UI.WebControls.Label BccAddrLabel;
    protected System.Web.UI.WebControls.Label RecvDateLabel;
    protected System.Web.UI.WebControls.Label SubjectLabel;
    protected System.Web.UI.WebControls.Panel AttachPane;
    protected System.Web.UI.WebControls.PlaceHolder MsgBodyHolder;
    protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
}
