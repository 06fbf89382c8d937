/*
 * Exposes a mail-notification settings form as string properties that a host page can load and
 * save. Three checkboxes read and write as "true" or "false" text. Two numeric text boxes take
 * values set from code clamped to a range with a default. No state is held outside the controls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MailServer_NotifyMail : System.Web.UI.UserControl
{
    public string NotifyStorageUsageApply
    {
        get
        {
            // The getter yields lowercase text, and the setter checks only for exactly "true", so
            // "True" or null unchecks the box.
            if (ApplyStgCheckBox.Checked)
                return "true";
            else
                return "false";
        }
        set
        {
            ApplyStgCheckBox.Checked = (value == "true");
        }
    }

    public string NotifyAdminEmails
    {
        get
        {
            return MailsTextBox.Text;
        }
        set
        {
            MailsTextBox.Text = value;
        }
    }

    public string NotifyMailboxLimitApply
    {
        get
        {
            if (ApplyMboxLimitCheckBox.Checked)
                return "true";
            else
                return "false";
        }
        set
        {
            ApplyMboxLimitCheckBox.Checked = (value == "true");
        }
    }

    public string NotifyMailboxLimitPercent
    {
        get
        {
            // The raw box text is returned, so a typed value outside 50–100 is not clamped here.
            return MboxLimitTextBox.Text;
        }
        set
        {
            int iParse = 0;

            // Unparsable or null input leaves 0, which falls to the default: "abc" or "120" shows
            // 90, while "75" stays 75.
            int.TryParse(value, out iParse);

            if (iParse < 50 || iParse > 100)
                iParse = 90;

            MboxLimitTextBox.Text = iParse.ToString();
        }
    }

    public string NotifyPasswordExpireApply
    {
        get
        {
            if (PwdExpireCheckBox.Checked)
                return "true";
            else
                return "false";
        }
        set
        {
            PwdExpireCheckBox.Checked = (value == "true");
        }
    }

    public string NotifyPasswordExpireDays
    {
        get
        {
            return NotifyDaysTextBox.Text;
        }
        set
        {
            int iParse = 0;

            int.TryParse(value, out iParse);

            // "2" or "abc" shows 7.
            if (iParse < 3 || iParse > 100)
                iParse = 7;

            NotifyDaysTextBox.Text = iParse.ToString();
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
