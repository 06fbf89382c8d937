public partial class Antivirus_AvConfig
{
    protected System.Web.UI.WebControls.CheckBox SophosCheckBox;
    protected System.Web.UI.WebControls.CheckBox PreVirusCheckBox;
    protected System.Web.UI.WebControls.CheckBox DenyCheckBox;
    protected System.Web.UI.WebControls.CheckBox DenyVbaCheckBox;
    protected System.Web.UI.WebControls.RadioButton ClamavButton;
    protected System.Web.UI.WebControls.RadioButton AvastButton;
    protected System.Web.UI.WebControls.RadioButton MseButton;
    protected System.Web.UI.WebControls.Label UnsafeAttachLabel;
    protected System.Web.UI.WebControls.TextBox UnsafeAttach2;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
