/*
 * A user control edits settings for blocking outgoing mail: two check boxes stored as bit flags, a
 * list of domains, and the return message's sender name, subject and body. The host sets the
 * properties, and on the first load only, Page_Load copies those stored values into the controls.
 * After that, the getters read straight from the controls, so a value set on a postback never
 * reaches the page. The Add and Delete buttons edit the domain list, and PreRender registers them
 * for AJAX updates of the text box and list.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Telerik.Web.UI;

using System.Resources;

public partial class MailServer_BlockSending : System.Web.UI.UserControl
{
    protected Localize Localize1;
    protected System.Web.UI.WebControls.Image Image2;
    protected Localize Localize2;
    protected CheckBox BlockCheckBox;
    protected CheckBox AttachCheckBox;
    protected Localize Localize3;
    protected TextBox DomainTextBox;
    protected Button AddButton;
    protected Localize Localize4;
    protected ListBox DomainListBox;
    protected Button DelButton;
    protected Localize Localize5;
    protected Localize Localize6;
    protected TextBox RetFromTextBox;
    protected Localize Localize7;
    protected Localize Localize8;
    protected TextBox RetSubjectTextBox;
    protected Localize Localize9;
    protected Localize Localize10;
    protected TextBox RetMsgTextBox;

    private int _etcFlag;
    private string _domainList = "";
    private string _retFromName = "";
    private string _retSubject = "";
    private string _retMsg = "";

    #region "Filter Settings by Flag"

    /// <summary>
    /// The values are separate bits (4 and 8), so both settings fit in one integer.
    /// </summary>
    private enum EnumEtcFlag
    {
        BlockSending = 0x00000004,
        BlockSendingAttach = 0x00000008,
    }

    //기본으로 캐쉬되어 있는 프로파일
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)this.Context.Profile; }
    }

    //글로벌 어플리케이션 처리
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    public int EtcFlag
    {
        get
        {
            // The flag is rebuilt from the check boxes on every read, overwriting any stored
            // value; with both boxes checked it is 4 + 8 = 12.
            _etcFlag = (BlockCheckBox.Checked ? (int)EnumEtcFlag.BlockSending : 0)
                + (AttachCheckBox.Checked ? (int)EnumEtcFlag.BlockSendingAttach : 0);
            return _etcFlag;
        }

        set
        {
            // The value is only stored here and is applied to the check boxes by Page_Load on the
            // first request.
            _etcFlag = value;
        }
    }

    #endregion

    public string DomainList
    {
        get
        {
            // The field is cleared before joining so repeated reads don't pile up; items "a.com"
            // and "b.org" give "a.com;b.org".
            _domainList = "";
            foreach (ListItem item in DomainListBox.Items)
            {
                if (_domainList != "")
                {
                    _domainList += ";";
                }
                _domainList += item.Text;
            }

            return _domainList;
        }
        set
        {
            _domainList = value;
        }
    }

    public string ReturnFromName
    {
        get { return RetFromTextBox.Text; }
        // The setter fills a field for the first load, while the getter reads the text box.
        set
        {
            _retFromName = value;
        }
    }

    public string ReturnSubject
    {
        get { return RetSubjectTextBox.Text; }
        set
        {
            _retSubject = value;
        }
    }

    public string ReturnMsg
    {
        get { return RetMsgTextBox.Text; }
        set
        {
            _retMsg = value;
        }
    }

    protected void Page_PreRender(Object sender, EventArgs e)
    {
        RadAjaxManager rade = RadAjaxManager.GetCurrent(Page);

        // The Add button refreshes the text box as well because a successful add clears it.
        rade.AjaxSettings.AddAjaxSetting(AddButton, DomainTextBox);
        rade.AjaxSettings.AddAjaxSetting(AddButton, DomainListBox);
        rade.AjaxSettings.AddAjaxSetting(DelButton, DomainListBox);
    }

    protected void Page_Load(Object sender, EventArgs e)
    {
        if(!IsPostBack)
        {
            // Each check box is on when its bit is set, so a flag of 12 checks both.
            BlockCheckBox.Checked = (_etcFlag & (int)EnumEtcFlag.BlockSending) > 0 ? true : false;
            AttachCheckBox.Checked = (_etcFlag & (int)EnumEtcFlag.BlockSendingAttach) > 0 ? true : false;

            // Empty and blank pieces are skipped, so ";a.com; ;b.org" gives two items; duplicates
            // are kept as given.
            string[] domains = _domainList.Split(';');
            foreach(string d in domains)
            {
                string tmp = d.Trim();
                if(tmp != "")
                {
                    DomainListBox.Items.Add(new ListItem(tmp));
                }
            }

            RetFromTextBox.Text = _retFromName;
            RetSubjectTextBox.Text = _retSubject;
            RetMsgTextBox.Text = _retMsg;
        }
    }

    
    protected void AddButton_Click(object sender, EventArgs e)
    {
        // Input is trimmed and lowercased, so " Example.COM" becomes "example.com", and it must
        // contain a dot to be added.
        string domain = DomainTextBox.Text.Trim().ToLower();
        if( domain.IndexOf('.') != -1 )
        {
            bool bFind = false;
            foreach (ListItem item in DomainListBox.Items)
            {
                // Items are compared by exact text, and the text box keeps a rejected duplicate.
                if (domain == item.Text)
                {
                    bFind = true;
                    break;
                }
            }

            if(!bFind)
            {
                DomainListBox.Items.Add(new ListItem(domain));
                DomainTextBox.Text = "";
            }
        }
    }
    protected void DelButton_Click(object sender, EventArgs e)
    {
        // SelectedIndex is -1 with no selection, and only that one item is removed.
        if (DomainListBox.SelectedIndex != -1)
        {
            DomainListBox.Items.RemoveAt(DomainListBox.SelectedIndex);
        }
    }
}
