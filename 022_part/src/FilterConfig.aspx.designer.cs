public partial class Domain_FilterConfig
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Label TitleLabel;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected Telerik.Web.UI.RadTab Tab1;
    protected Telerik.Web.UI.RadTab Tab2;
    protected Telerik.Web.UI.RadTab Tab3;
    protected Telerik.Web.UI.RadTab Tab4;
    protected Telerik.Web.UI.RadTab Tab5;
    protected Telerik.Web.UI.RadTab Tab6;
    protected Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected Domain_Filter FromFilterPage;
    protected Telerik.Web.UI.RadPageView PageView1;
    protected Domain_Filter SubjectFilterPage;
    protected Telerik.Web.UI.RadPageView PageView2;
    protected Domain_Filter BodyFilterPage;
    protected Telerik.Web.UI.RadPageView PageView3;
    protected Domain_Filter AttachFilterPage;
    protected Telerik.Web.UI.RadPageView PageView4;
    protected Domain_Filter MailFromFilterPage;
    protected Telerik.Web.UI.RadPageView PageView5;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected System.Web.UI.WebControls.CheckBox SizeCheckBox;
    protected System.Web.UI.WebControls.TextBox SizeTextBox;
    protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected System.Web.UI.WebControls.CheckBox NoTitleCheckBox;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.CheckBox NoLocalCheckBox;
    protected Telerik.Web.UI.RadPageView PageView6;
    protected Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
