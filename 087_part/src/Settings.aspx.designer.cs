public partial class Domain_PermitSend_Settings
{
    protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::Telerik.Web.UI.RadTab Tab1;
    protected global::Telerik.Web.UI.RadTab Tab2;
    protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected global::System.Web.UI.WebControls.CheckBox ApplyCheckBox;
    protected global::Telerik.Web.UI.RadNumericTextBox RetainDaysTextBox;
    protected global::System.Web.UI.WebControls.CheckBox FilterCheckBox1;
    protected global::System.Web.UI.WebControls.CheckBox FilterCheckBox2;
    protected global::System.Web.UI.WebControls.TextBox FilterUrlTextBox;
    protected global::Telerik.Web.UI.RadPageView PageView1;
    protected global::System.Web.UI.WebControls.CheckBox RejectMailApplyCheckBox;
    protected global::System.Web.UI.WebControls.TextBox FromAddrTextBox;
    protected global::System.Web.UI.WebControls.TextBox FromNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox SubjectTextBox;
    protected global::System.Web.UI.WebControls.TextBox BodyTextBox;
    protected global::Telerik.Web.UI.RadPageView PageView2;
    protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.Button GoListButton;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
