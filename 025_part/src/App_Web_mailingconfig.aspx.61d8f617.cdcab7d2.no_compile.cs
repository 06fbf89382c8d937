#pragma warning disable 1591

/// <summary>
/// Domain_Mailing_MailingConfig class.
/// </summary>
public partial class Domain_Mailing_MailingConfig : System.Web.UI.Page {
    
    /// <summary>
    /// RadScriptManager1 control.
    /// </summary>
    protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;
    
    /// <summary>
    /// Image1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Image Image1;
    
    /// <summary>
    /// Localize1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize1;
    
    /// <summary>
    /// HelpLinkButtonControl1 control.
    /// </summary>
    protected global::Help_HelpLinkButtonControl HelpLinkButtonControl1;
    
    /// <summary>
    /// Tab1 control.
    /// </summary>
    protected global::Telerik.Web.UI.RadTab Tab1;
    
    /// <summary>
    /// Tab2 control.
    /// </summary>
    protected global::Telerik.Web.UI.RadTab Tab2;
    
    /// <summary>
    /// RadTabStrip1 control.
    /// </summary>
    protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
    
    /// <summary>
    /// Localize2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize2;
    
    /// <summary>
    /// Image2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Image Image2;
    
    /// <summary>
    /// Localize3 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize3;
    
    /// <summary>
    /// Localize4 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize4;
    
    /// <summary>
    /// UserTextBox control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox UserTextBox;
    
    /// <summary>
    /// DomainLabel control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label DomainLabel;
    
    /// <summary>
    /// RequiredFieldValidator2 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    
    /// <summary>
    /// Localize5 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize5;
    
    /// <summary>
    /// NameTextBox control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox NameTextBox;
    
    /// <summary>
    /// RequiredFieldValidator1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    
    /// <summary>
    /// OnlyAuthCheckBox control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox OnlyAuthCheckBox;
    
    /// <summary>
    /// ErrorLabel control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label ErrorLabel;
    
    /// <summary>
    /// PageView1 control.
    /// </summary>
    protected global::Telerik.Web.UI.RadPageView PageView1;
    
    /// <summary>
    /// Localize6 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize6;
    
    /// <summary>
    /// Image3 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Image Image3;
    
    /// <summary>
    /// Localize7 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize7;
    
    /// <summary>
    /// Localize8 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize8;
    
    /// <summary>
    /// EmailTextBox control.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox EmailTextBox;
    
    /// <summary>
    /// EmailAddButton control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button EmailAddButton;
    
    /// <summary>
    /// RegularExpressionValidator1 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
    
    /// <summary>
    /// Localize9 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize9;
    
    /// <summary>
    /// UserListBox control.
    /// </summary>
    protected global::System.Web.UI.WebControls.ListBox UserListBox;
    
    /// <summary>
    /// UserAddButton control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button UserAddButton;
    
    /// <summary>
    /// Localize10 control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Localize Localize10;
    
    /// <summary>
    /// MailingListBox control.
    /// </summary>
    protected global::System.Web.UI.WebControls.ListBox MailingListBox;
    
    /// <summary>
    /// MailingDelButton control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button MailingDelButton;
    
    /// <summary>
    /// RadAjaxPanel2 control.
    /// </summary>
    protected global::Telerik.Web.UI.RadAjaxPanel RadAjaxPanel2;
    
    /// <summary>
    /// PageView2 control.
    /// </summary>
    protected global::Telerik.Web.UI.RadPageView PageView2;
    
    /// <summary>
    /// RadMultiPage1 control.
    /// </summary>
    protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
    
    /// <summary>
    /// ApplyButton control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    
    /// <summary>
    /// GoListButton control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button GoListButton;
    
    /// <summary>
    /// form1 control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// Profile property.
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile {
        // Casts Context.Profile to DefaultProfile, so reading this property throws
        // InvalidCastException if the profile object is of any other type.
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    protected global::ASP.global_asax ApplicationInstance {
        // Casts Context.ApplicationInstance to ASP.global_asax, so reading this property throws
        // InvalidCastException if the running application object is of another type.
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
}

#pragma warning restore 1591
