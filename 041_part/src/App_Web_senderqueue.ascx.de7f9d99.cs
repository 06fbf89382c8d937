/*
 * Shows and manages the outgoing message queue of one SMTP sender, which is identified by a Guid
 * kept in ViewState across postbacks. The host sets SmtpsID, and each load reads it back into
 * _smtpsId, which the count and delete calls to Mcsp then use. Deleting drains the queue in
 * batches, and both buttons end by rewriting the count label. The other properties pass the
 * return-message, HELO and TLS inputs through to the host.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Data;
using System.Data.SqlTypes;
using TABS;
using TABS.MailCarrier.ServerConfig;
using TABS.MailCarrier.MessageCenter;
using TABS.MailCarrier.WebUI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ASP;
using System.Web.Profile;
using Telerik.Web;

public class MailServer_SenderQueue : System.Web.UI.UserControl {
    #region Designer generated code declarations

    protected Image Image1;
    protected Label MsgCountLabel;
    protected Button RefreshButton;
    protected Button DeleteButton;
    protected Image Image2;
    protected TextBox RetFromTextBox;
    protected TextBox RetSubjectTextBox;
    protected TextBox RetMsgTextBox;
    protected TextBox HeloTextBox;
    protected CheckBox TlsCheckBox;
    protected Telerik.Web.UI.RadAjaxManager RadAjaxManager1;

    protected DefaultProfile Profile {
        get { return ((DefaultProfile)(Context.Profile)); }
    }

    protected global_asax ApplicationInstance {
        get { return ((global_asax)(Context.ApplicationInstance)); }
    }

    #endregion

    private Guid _smtpsId;

    /// <summary>
    /// This property is write-only, and only the ViewState copy survives postbacks, because
    /// _smtpsId is rebuilt in Page_Load on each request.
    /// </summary>
    public Guid SmtpsID
    {
        set
        {
            _smtpsId = value;
            ViewState["SmtpsID"] = _smtpsId;
        }
    }

    public string ReturnFromName
    {
        get { return RetFromTextBox.Text; }
        set { RetFromTextBox.Text = value; }
    }

    public string ReturnSubject
    {
        get { return RetSubjectTextBox.Text; }
        set { RetSubjectTextBox.Text = value; }
    }

    public string ReturnMsg
    {
        get { return RetMsgTextBox.Text; }
        set { RetMsgTextBox.Text = value; }
    }

    public string HeloDomain
    {
        get { return HeloTextBox.Text; }
        set { HeloTextBox.Text = value; }
    }

    public bool UseTLS
    {
        get { return TlsCheckBox.Checked; }
        set { TlsCheckBox.Checked = value; }
    }


    protected void Page_Load(object sender, EventArgs e) {

        // Unboxing to Guid needs SmtpsID to have been set before this load; if the entry is
        // missing it is null, and the cast throws.
        _smtpsId = (Guid)ViewState["SmtpsID"];
        
        if (!IsPostBack) {
            LoadMsgQueueLength();
            if(GlobalConfig.SchemaVersion<740){
                TlsCheckBox.Enabled = false;
            }
        }
    }

    protected void RefreshButton_Click(object sender, EventArgs e) {
        LoadMsgQueueLength();
    }

    protected void DeleteButton_Click(object sender, EventArgs e) {
        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds;

        bool done = true;

        // Fetches and deletes in batches until a fetch returns no rows, so the loop ends only when
        // this sender's queue is empty. The finally block closes the connection after each batch,
        // even if a delete throws.
        while (done) {
            ds = TABS.MailCarrier.StgBase.Mcsp.McSmtpsMsgQueueSelectTop2(cnn, _smtpsId);
            if (ds.Tables[0].Rows.Count > 0) {
                try {
                    cnn.Open();
                    foreach (DataRow dr in ds.Tables[0].Rows) {
                        Guid groupId = (Guid)dr["fg_id"];
                        Guid msgId = (Guid)dr["sq_msgid"];
                        TABS.MailCarrier.StgBase.Mcsp.McSmtpsMsgQueueDelete(cnn, msgId);
                    }
                }
                finally {
                    cnn.Close();
                }
            } else { done = false; }
        }
        LoadMsgQueueLength();
    }

    protected void LoadMsgQueueLength(){
        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        try {
            cnn.Open();
            // The count is read fresh on each call, so the label reflects deletions made just
            // before it.
            int length = TABS.MailCarrier.StgBase.Mcsp.McSmtpsMsgQueueSelectLength(cnn, _smtpsId);
            MsgCountLabel.Text=length.ToString();
        }
        finally {
            cnn.Close();
        }
    }

}
