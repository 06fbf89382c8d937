using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/// <summary>
/// Authorization method's UI control's code behind class.
/// </summary>
public class MailServer_Auth : System.Web.UI.UserControl
{
    /// <summary>
    /// Authorization Types
    /// </summary>
    private enum EnumAuthType
    {
        /// <summary>
        /// Anonymous
        /// </summary>
        Anonymous = 0x0001,

        /// <summary>
        /// PlainText
        /// </summary>
        PlainText = 0x0002,

        /// <summary>
        /// CramMD5
        /// </summary>
        CramMd5 = 0x0004,

        /// <summary>
        /// NTLM
        /// </summary>
        NTLM = 0x0008,

        /// <summary>
        /// SSL
        /// </summary>
        SSL = 0x10000000,
    }

    protected System.Web.UI.WebControls.CheckBox AnonyCheckBox;
    protected System.Web.UI.WebControls.CheckBox BasicCheckBox;
    protected System.Web.UI.WebControls.CheckBox CramCheckBox;
    protected System.Web.UI.WebControls.CheckBox SpaCheckBox;

    /// <summary>
    /// This method refers to the currnet profile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    /// <summary>
    /// This method refers to the currnet application.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    private bool _disableAnonymous;
    /// <summary>
    /// Indicates whether anonymous login is forbiddened.
    /// </summary>
    public bool DisableAnonymous
    {
        get
        {
            return _disableAnonymous;
        }
        set
        {
            _disableAnonymous = value;
        }
    }

    private int _authType;

    /// <summary>
    /// The authorization methods optional.
    /// </summary>
    public int AuthType
    {
        get
        {
            // The SSL bit (268435456, the same value as EnumAuthType.SSL) has no checkbox, so it
            // is carried over from the value last assigned through the setter. The setter must
            // have run before this getter, otherwise the ViewState entry is null and the cast
            // throws. The flags are distinct bits, so adding them works like OR: anonymous,
            // CramMd5 and SSL give 1 + 4 + 268435456 = 268435461.
            _authType = (AnonyCheckBox.Checked ? (int)EnumAuthType.Anonymous : 0)
                + (BasicCheckBox.Checked ? (int)EnumAuthType.PlainText : 0)
                + (CramCheckBox.Checked ? (int)EnumAuthType.CramMd5 : 0)
                + (SpaCheckBox.Checked ? (int)EnumAuthType.NTLM : 0)
                + (((int)this.ViewState["authType"] & 268435456) > 0 ? 268435456 : 0);
            return _authType;
        }
        set
        {
            _authType = value;
            // ViewState keeps the value across postbacks, while the field does not.
            this.ViewState["authType"] = _authType;
        }
    }

    /// <summary>
    /// Page_Load event handler.
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (_disableAnonymous)
                AnonyCheckBox.Enabled = false;

            // The field is still 0 unless the value was assigned before this first load, which
            // leaves every box unchecked.
            AnonyCheckBox.Checked = (_authType & 0x0001) > 0;
            BasicCheckBox.Checked = (_authType & 0x0002) > 0;
            CramCheckBox.Checked = (_authType & 0x0004) > 0;
            SpaCheckBox.Checked = (_authType & 0x0008) > 0;
        }
    }
}
