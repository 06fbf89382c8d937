/*
 * A user control that, on load, builds a help address carrying GlobalConfig.HelpVersion and, when
 * HelpIndex is set, a topic; the host page can hide its link button through EnableText.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class Help_HelpLinkButtonControl : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.LinkButton HekpLinkButton;

    private string helpIndex;

    /// <summary>
    /// Protected so the control's markup can read it; it is filled only in Page_Load.
    /// </summary>
    protected string helpUrl;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }


    public string HelpIndex
    {
        get { return helpIndex; }
        set { helpIndex = value; }
    }

    /// <summary>
    /// Write-only: false hides HekpLinkButton, and Image1 is not changed here.
    /// </summary>
    public bool EnableText
    {
        set { this.HekpLinkButton.Visible = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // HelpIndex must be set before load; "intro" adds topic=html/intro.htm after the version,
        // while null or empty gives the version-only address.
        if (!string.IsNullOrEmpty(helpIndex))
            helpUrl = string.Format("http://help.example/ko/mailcarrier/manual.asp?ver={0}&topic=html/{1}.htm", GlobalConfig.HelpVersion, this.helpIndex);
        else
            helpUrl = string.Format("http://help.example/ko/mailcarrier/manual.asp?ver={0}", GlobalConfig.HelpVersion);
    }
}
