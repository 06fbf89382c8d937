public partial class Domain_Addrbook_AddrbookConfig
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected Telerik.Web.UI.RadTab Tab1;
    protected Telerik.Web.UI.RadTab Tab2;
    protected Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected System.Web.UI.WebControls.Label IDLabel;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected System.Web.UI.WebControls.TextBox NameTextBox;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.TextBox DescTextBox;
    protected System.Web.UI.WebControls.Localize Localize6;
    protected System.Web.UI.WebControls.TextBox ShowOrder;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
    protected System.Web.UI.WebControls.CheckBox LdapCheckBox;
    protected System.Web.UI.WebControls.Label ErrorLabel;
    protected Telerik.Web.UI.RadPageView PageView1;
    protected System.Web.UI.WebControls.Localize Localize7;
    protected System.Web.UI.WebControls.Localize Localize8;
    protected Domain_Access_ResourceAccess ResAccess;
    protected Telerik.Web.UI.RadPageView PageView2;
    protected Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected System.Web.UI.WebControls.Button GoListButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
