/*
 * Exposes POP3 auto-retrieval settings as string properties backed by one checkbox and three text
 * boxes. Setters parse incoming text, replace unparsable or out-of-range numbers with a default,
 * and write the result to the controls. Getters return the current control contents without
 * parsing or range checks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


public class MailServer_Pop3Retr : System.Web.UI.UserControl
{
    protected CheckBox Pop3CheckBox;
    protected TextBox IntervalTextBox;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RangeValidator RangeValidator1;
    protected TextBox RetrCountTextBox;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected RangeValidator RangeValidator2;
    protected TextBox TimeoutTextBox;
    protected RequiredFieldValidator RequiredFieldValidator3;
    protected RangeValidator RangeValidator3;

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    /// <summary>
    /// Reads back only "true" or "false". The setter matches exactly "true", so "True" or "1"
    /// clears the checkbox.
    /// </summary>
    public string AutoPop3Retrieval
    {
        get
        {
            // POP3 Retrieval Enabled
            if (Pop3CheckBox.Checked == false)
            {
                return ("false");
            }
            else
            {
                return ("true");
            }
        }
        set
        {   
            // POP3 Retrieval Enabled
            Pop3CheckBox.Checked = (value == "true");
        }
    }

    public string AutoPop3RetrInterval
    {
        get
        {
            // 인터벌 체크
            return (IntervalTextBox.Text);
        }
        set
        {
            // 인터벌 체크
            int val;
            // A failed parse leaves val at 0, which is below the range, so "abc" becomes 10, as do
            // "200" and "4". "60" stays 60.
            Int32.TryParse(value, out val);
            if (val < 5 || val > 120)
            {
                val = 10;
            }
            IntervalTextBox.Text = val.ToString();
        }
    }

    public string AutoPop3MaxRetrCount
    {
        get
        {
            // 최대 Outstanding 유지 메일 개수
            return (RetrCountTextBox.Text);
        }
        set
        {
            // 최대 Outstanding 유지 메일 개수
            int val;
            Int32.TryParse(value, out val);
            // Accepts 10 to 100 inclusive. Anything else, such as "150", falls back to 10, the
            // lower bound.
            if (val < 10 || val > 100)
            {
                val = 10;
            }
            RetrCountTextBox.Text = val.ToString();
        }
    }

    public string AutoPop3RetrTimeoutSec
    {
        // May return text outside 30 to 300 if the box was edited after the setter ran.
        get
        {
            // Retr 제한시간값
            return (TimeoutTextBox.Text);
        }
        set
        {
            // Retr 제한시간값
            int val;
            Int32.TryParse(value, out val);
            // Accepts 30 to 300 inclusive, so "20" and unparsable input become 30.
            if (val < 30 || val > 300)
            {
                val = 30;
            }
            TimeoutTextBox.Text = val.ToString();
        }
    }
}
