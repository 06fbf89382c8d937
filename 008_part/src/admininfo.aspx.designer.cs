    public partial class SysAdmin_AdminInfo
    {
        protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
        protected System.Web.UI.WebControls.Label TitleLabel;
        protected System.Web.UI.WebControls.Localize Localize1;
        protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
        protected Telerik.Web.UI.RadTab Tab1;
        protected Telerik.Web.UI.RadTabStrip RadTabStrip1;
        protected System.Web.UI.WebControls.Localize Localize2;
        protected System.Web.UI.WebControls.Localize Localize3;
        protected System.Web.UI.WebControls.Localize Localize8;
        protected System.Web.UI.WebControls.Localize Localize4;
        protected System.Web.UI.WebControls.TextBox AdminIdTextBox;
        protected System.Web.UI.WebControls.Localize Localize5;
        protected System.Web.UI.WebControls.TextBox PwdTextBox1;
        protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
        protected System.Web.UI.WebControls.Localize Localize6;
        protected System.Web.UI.WebControls.TextBox PwdTextBox2;
        protected System.Web.UI.WebControls.Localize Localize7;
        protected System.Web.UI.WebControls.TextBox DescTextBox;
        protected System.Web.UI.WebControls.Label OKLabel;
        protected Telerik.Web.UI.RadPageView PageView1;
        protected Telerik.Web.UI.RadMultiPage RadMultiPage1;
        protected System.Web.UI.WebControls.Button ApplyButton;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
    }
