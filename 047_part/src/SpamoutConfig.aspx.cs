/*
 * Serves an admin page for spam-filter settings. On first load it fills the limit and retention
 * boxes from the global settings row, shows the engine and corpus version strings, and fills the
 * corpus counters through LoadCorpusInfo. ApplyButton_Click writes the settings back,
 * RebuildCorpusButton_Click clears the corpus for one fixed domain ID and then redisplays the
 * counts, and RefreshCorpusButton_Click only redisplays them. Each handler opens its own
 * SqlConnection from GlobalConfig.ConnString and closes it in a finally block.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using TABS;
using TABS.MailCarrier.StgBase;

public class Spamout_SpamoutConfig : System.Web.UI.Page
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected Telerik.Web.UI.RadTab Tab1;
    protected Telerik.Web.UI.RadTab Tab2;
    protected Telerik.Web.UI.RadTab Tab3;
    protected Telerik.Web.UI.RadTabStrip RadTabStrip1;
    protected TextBox SpamLimitTextBox;
    protected RangeValidator RangeValidator1;
    protected Label EngineVersionLabel;
    protected Label CorpusVersionLabel;
    protected TextBox HamLimitTextBox;
    protected Telerik.Web.UI.RadPageView PageView1;
    protected TextBox KeepDayTextBox;
    protected RangeValidator RangeValidator3;
    protected Telerik.Web.UI.RadPageView PageView2;
    protected Label TotalCountLabel;
    protected Label SpamCountLabel;
    protected Label HamCountLabel;
    protected Label HamCountRateLabel;
    protected Label WordCountLabel;
    protected Button RebuildCorpusButton;
    protected Button RefreshCorpusButton;
    protected Telerik.Web.UI.RadPageView PageView3;
    protected Telerik.Web.UI.RadMultiPage RadMultiPage1;
    protected Button ApplyButton;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Setup runs only on the first request. On postbacks the controls keep their values
        // through view state, so the click handlers read what the user typed.
        if (!IsPostBack)
        {
            // Only SystemAdmin users can press Apply; other users still see the values.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            {
                this.ApplyButton.Enabled = false;
            }

            // load data
            string server_name = Request.ServerVariables["SERVER_NAME"];
            // The second and third tabs stay visible only when the server name contains the given
            // text.
            if (server_name.IndexOf("devserver.example") == -1)
            {
                // hide tab
                this.RadTabStrip1.Tabs[1].Visible = false;
                this.RadTabStrip1.Tabs[2].Visible = false;
            }

            SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Mcsp.McGlobalSelectAll(cn);
            // An empty settings table leaves the boxes at their markup defaults. The limits show
            // two decimals, so 7.5 becomes 7.50, with the separator following the current culture.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                this.SpamLimitTextBox.Text = string.Format("{0:0.00}", (double)row["SpamLimit"]);
                this.HamLimitTextBox.Text = string.Format("{0:0.00}", (double)row["HamLimit"]);
                this.KeepDayTextBox.Text = ((int)row["KeepSoMailDay"]).ToString();
            }

            try
            {
                cn.Open();
                string str;
                Mcsp.McGlobalConfigGetValue(cn, "SpamoutEngineVersion", out str);
                this.EngineVersionLabel.Text = str;
                Mcsp.McGlobalConfigGetValue(cn, "SpamoutCorpusVersion", out str);
                this.CorpusVersionLabel.Text = str;
            }
            finally
            {
                cn.Close();
            }

            LoadCorpusInfo();
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            cn.Open();
            double spamLimit = double.Parse(this.SpamLimitTextBox.Text);
            // The ham limit written is always 15, whatever HamLimitTextBox shows.
            double hamLimit = 15;
            // A parse that fails throws before the update call runs, and finally still closes the
            // connection.
            int keepDay = int.Parse(this.KeepDayTextBox.Text);
            Mcsp.McGlobalSpamoutUpdate(cn, keepDay, hamLimit, spamLimit, false);
        }
        finally
        {
            cn.Close();
        }
    }

    protected void RebuildCorpusButton_Click(object sender, EventArgs e)
    {
        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            cn.Open();
            Guid domainID = new Guid("8484AECE-E369-4753-84BD-7ED8F4B18EED");
            // Corpus rows are deleted before messages are marked unlearned. LoadCorpusInfo runs
            // after the connection closes, so the labels show the emptied corpus.
            Mcsp.McSpamoutCorpusDelete(cn, null, domainID);
            Mcsp.McSpamoutMsgUpdateUnlearn(cn, null);
        }
        finally
        {
            cn.Close();
        }

        LoadCorpusInfo();
    }

    protected void RefreshCorpusButton_Click(object sender, EventArgs e)
    {
        LoadCorpusInfo();
    }

    protected void LoadCorpusInfo()
    {
        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        Guid domainID = new Guid("8484AECE-E369-4753-84BD-7ED8F4B18EED");
        // The returned row's so_ham and so_spam columns hold the ham and spam counts shown below.
        DataSet ds = Mcsp.McSpamoutCorpusSelectWord(cn, domainID, "--------hnjhsbfhfhsbfhv_hamspam----"); // this is total info!
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            int ham = (int)row["so_ham"];
            int spam = (int)row["so_spam"];
            this.TotalCountLabel.Text = string.Format("{0}", ham + spam);
            this.SpamCountLabel.Text = spam.ToString();
            this.HamCountLabel.Text = ham.ToString();
            // The rate is ham divided by spam: ham 30 and spam 120 give 0.25, shown as 25.00 %.
            // With zero spam the label keeps its earlier text.
            if (spam > 0)
            {
                this.HamCountRateLabel.Text = string.Format("{0:p}", (double)ham / (double)spam);
            }
        }
        else
        {
            this.TotalCountLabel.Text = "0";
            this.SpamCountLabel.Text = "0";
            this.HamCountLabel.Text = "0";
            this.HamCountRateLabel.Text = "0.00%";
        }

        ds = Mcsp.McSpamoutCorpusGetWordCount(cn, domainID);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            // N0 adds group separators and no decimals, so 12345 shows as 12,345 under an English
            // culture.
            this.WordCountLabel.Text = string.Format("{0:N0}", (int)row["wordcount"]);
        }
        else
        {
            this.WordCountLabel.Text = "0";
        }
    }
}
