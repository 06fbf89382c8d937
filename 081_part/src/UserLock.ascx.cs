/*
 * Edits mail-server account-lock settings: the host assigns UseLock, LockTime, LockFail and
 * ServerType, Page_Load copies them into the form on the first request only, and the getters later
 * read the user's edited values back from the controls, not the fields. Lock time is in seconds
 * outside the control and in minutes on the form.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_UserLock : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Localize Localize6;
    protected System.Web.UI.WebControls.Label ServerLabel;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.CheckBox LockCheckBox;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.TextBox LockTimeTextBox;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected System.Web.UI.WebControls.TextBox LockFailTextBox;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.RangeValidator RangeValidator2;

    /// <summary>
    /// These fields only carry setter values until the first load fills the controls.
    /// </summary>
    private bool _useLock;
    private int _lockTime;
    private int _lockFail;
    private string _serverType = "";

    #region Profile 屬性
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)base.Context.Profile;
        }
    }
    #endregion

    #region ApplicationInstance屬性
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)base.Context.ApplicationInstance;
        }
    }
	#endregion

    /// <summary>
    /// 是否啟用功能
    /// </summary>
    public bool UseLock
    {
        set { _useLock = value; }
        // Reads the check box rather than _useLock, so after a postback it returns the user's
        // choice.
        get { return LockCheckBox.Checked; }
    }
    /// <summary>
    /// 鎖定時間
    /// </summary>
    public int LockTime
    {
        // Seconds become minutes by integer division, so 90 is stored as 1 and the remainder is
        // lost.
        set { _lockTime = value / 60; }
        // Minutes become seconds, so 5 gives 300; int.Parse throws if the text is empty or not a
        // number.
        get { return int.Parse(LockTimeTextBox.Text) * 60; }
    }
    /// <summary>
    /// 失敗次數
    /// </summary>
    public int LockFail
    {
        set { _lockFail = value; }
        get { return int.Parse(LockFailTextBox.Text); }
    }
    /// <summary>
    /// 郵件伺服器類型
    /// </summary>
    public string ServerType
    {
        set { _serverType = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // On postbacks the controls keep the posted values, so the fields must not overwrite them.
        if (!IsPostBack)
        {
            // The Desc01 resource is used as a format string with the server type at {0}.
            ServerLabel.Text = string.Format(GetLocalResourceObject("Desc01").ToString(), _serverType);
            LockCheckBox.Checked = _useLock;
            LockTimeTextBox.Text = _lockTime.ToString();
            LockFailTextBox.Text = _lockFail.ToString();
        }
    }
}
