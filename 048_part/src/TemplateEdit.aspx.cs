/*
 * Serves an admin page that creates or edits one domain's approval template: code, name, remark,
 * body HTML, retention years, category, referees and an approval line. Page_Load reads the domain,
 * template and new-mode values from the query string on every request, seeds a writer-only
 * approval line, and on first load fills the form from the stored row. The approval line XML moves
 * between the hidden field and the session entry ApvLineXml, and an Ajax request copies it back
 * and rebinds the grid. On Apply the code is checked for clashes, the template is inserted or
 * updated, an admin log entry is written, and the browser returns to the list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Xml;
using System.Data.SqlTypes;
using System.Threading;
using System.Globalization;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.WebSDK.Approval;
//
// 결재템플릿 추가/수정.
// 
public partial class Domain_Approval_TemplateEdit : System.Web.UI.Page
{
    /// <summary>
    /// Set from the query string on every request, including postbacks, so the click handlers see
    /// the same domain, template and mode as the first load.
    /// </summary>
    protected Guid _domainId;
    Guid _templateId;
    bool _new;

    protected override void InitializeCulture()
    {
        string LangCode = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral language code into a specific culture for number
        // and date formatting, while the UI culture takes the code as given; both are set here,
        // before controls read resources.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(LangCode);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(LangCode);
        base.InitializeCulture();
    }

    protected void Page_Init(object sender, EventArgs e)
    {
        // Only when this setting is on does the editor load the extra stylesheet and call the
        // client function OnRadEditorClientLoad once it has loaded.
        if (AppSetting.UseNewEditorWrapTemplate)
        {
            ContentEditor.CssFiles.Add("Editor.css");
            ContentEditor.OnClientLoad = "OnRadEditorClientLoad";
        }
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        _new = (WebParam.GetStrParamValue("new") == "true");
        _domainId = WebParam.GetGuidParamValue("domain");
        _templateId = WebParam.GetGuidParamValue("template");

        
        if (!IsPostBack)
        {
            WebUser.AdminInfo info = WebUser.CurrentUser;
            if (info.GroupType == TABS.MailCarrier.StgBase.Mcsp.AccessGroupType.DomainAdmin && info.DmId != _domainId)
            {
                // 도메인 관리자(그룸 관리자)가 다른 도메인의 템플릿을 수정할 수 없도록 Apply 명령 무효화.
                ApplyButton.Enabled = false;
                // Returning here also skips seeding the approval line and loading the template, so
                // the form shows no stored data.
                return;
            }

            ContentEditor.Language = WebUser.CurrentUser.UiLanguage;

            //
            // 결재선 생성.
            // 
            ApvLineManager apvLine = new ApvLineManager();
            // A fresh line holds only the writer entry, labelled from the page resource; it stays
            // in the hidden field when the stored template has no approval line.
            apvLine.SetWriter(this.GetLocalResourceObject("Writer").ToString(), "", Guid.Empty);
            ApvLineHidden.Value = apvLine.GetXml();
            
            if (!_new && _templateId != Guid.Empty)
            {
                // 기존 템플릿 정보 로딩.
                LoadApvTemplate();
            }
            //
            // 결재선 XML 을 SesseionObject 에 저장.
            // 
            Session["ApvLineXml"] = ApvLineHidden.Value;
        }
    }
    
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo info = WebUser.CurrentUser;
        if (info.GroupType == TABS.MailCarrier.StgBase.Mcsp.AccessGroupType.DomainAdmin && info.DmId != _domainId)
        {
            // 도메인 관리자(그룸 관리자)는 다른 도메인의 템플릿을 수정할 수 없음.
            ApplyButton.Enabled = false;
            return;
        }

		//
        // 결재템플릿 저장.
        //
        SqlConnection dbConn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            dbConn.Open();

            // Keepdays - 년 단위를 일 단위로 변환.
            int keepDays = int.Parse(KeepDaysTextBox.Text);
            // Years are stored as days, and zero or a negative entry means no limit: 3 becomes
            // 1095, and 0 becomes -1. Non-numeric text makes int.Parse throw, and the finally
            // block still closes the connection.
            keepDays = (keepDays > 0) ? keepDays * 365 : -1;

            // Both checkboxes are stored as 1 or 0; LoadApvTemplate reads the apply flag back by
            // testing bit 1.
            int applineflag = (ApvLineFixCheckBox.Checked) ? 1 : 0;

            string content = WebUtil.GetFullHtmlWithContainer(ContentEditor.Content);

            int flag = (ApplyTemplateCheckBox.Checked) ? 1 : 0;

            string code = CodeTextBox.Text.Trim();
            if (_new)
            {
                //
                // 생성.
                //
                if (Mcsp.ApvTemplateExistSameCode(dbConn, _domainId, Guid.Empty, code))
                {
                    // 동일한 코드.
                    ScriptManager.RegisterClientScriptBlock(Page, this.GetType(), 
                        "ExistSameCode", "ShowErrorDuplicateCode();", true);
                    // Returning inside try still closes the connection in finally but skips the
                    // redirect, so the page stays open with the duplicate-code script queued.
                    return;
                }
        
                // The referee tokens in the hidden field are turned into referee XML before being
                // stored.
                Mcsp.ApvTemplateInsert(dbConn, null,
                    _domainId, NameTextBox.Text,
                    content,
                    RemarkTextBox.Text, code, keepDays,
                    GetRefereesXml(RefereesHidden.Value), CategoryTextBox.Text,
                    ApvLineHidden.Value, applineflag, flag);

                // Admin access log.
                Mcsp.McAdminAccessLogInsert(dbConn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                    9,
                    String.Format("결재 템플릿 생성: {0}/{1}", CodeTextBox.Text, WebUtil.GetDomainName(_domainId))
                );


            }
            else
            {
                //
                // 업데이트.
                //
                if (info.GroupType == TABS.MailCarrier.StgBase.Mcsp.AccessGroupType.DomainAdmin)
                {
                    // 도메인 관리자(그룸 관리자)는 다른 도메인의 템플릿을 수정할 수 없음.
                    DataSet ownerDs = Mcsp.ApvTemplateSelectById(dbConn, _templateId);
                    // A template id with no matching row disables Apply and stops the save.
                    if (ownerDs.Tables[0].Rows.Count != 1)
                    {
                        ApplyButton.Enabled = false;
                        return;
                    }
                    string currentCode = (string)ownerDs.Tables[0].Rows[0]["apt_code"];
                    // A domain admin is stopped unless the first lookup finds the stored code in
                    // the requested domain and the second lookup, which is given this template's
                    // id, finds no match.
                    if (!Mcsp.ApvTemplateExistSameCode(dbConn, _domainId, Guid.Empty, currentCode)
                        || Mcsp.ApvTemplateExistSameCode(dbConn, _domainId, _templateId, currentCode))
                    {
                        ApplyButton.Enabled = false;
                        return;
                    }
                }

                if (Mcsp.ApvTemplateExistSameCode(dbConn, _domainId, _templateId, code))
                {
                    // 동일한 코드.
                    ScriptManager.RegisterClientScriptBlock(Page, this.GetType(), 
                        "ExistSameCode", "ShowErrorDuplicateCode();", true);
                    return;
                }
        
                Mcsp.ApvTemplateUpdate(dbConn, null, _templateId,
                    NameTextBox.Text,
                    content, RemarkTextBox.Text, code, keepDays, GetRefereesXml(RefereesHidden.Value), CategoryTextBox.Text,
                    ApvLineHidden.Value, applineflag, flag);

                // Admin access log.
                Mcsp.McAdminAccessLogInsert(dbConn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                    9,
                    String.Format("결재 템플릿 수정: {0}/{1}", CodeTextBox.Text, WebUtil.GetDomainName(_domainId))
                );
            }
        }
        finally
        {
            dbConn.Close();
        }
        
        // Reached only when the save finished without an early return.
        Response.Redirect("TemplateList.aspx?type=domain_template&value=" + _domainId.ToString());
    }
    
    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }
    
    private void GotoListPage()
    {
        Response.Redirect("TemplateList.aspx?type=domain_template&value=" + _domainId.ToString());
    }

    private void LoadApvTemplate()
    {
        SqlConnection dbConn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.ApvTemplateSelectById(dbConn, _templateId);
        if (ds.Tables[0].Rows.Count == 1)
        {
            DataRow dr = ds.Tables[0].Rows[0];

            CodeTextBox.Text = (string)dr["apt_code"];
            NameTextBox.Text = (string)dr["apt_name"];
            RemarkTextBox.Text = (string)dr["apt_remark"];

            ContentEditor.Content = WebUtil.GetHtml4WebEditor((string)dr["apt_content"]);
            // Integer division reverses the save: 1095 shows as 3, and the -1 stored for no limit
            // shows as 0, which saves back as -1.
            KeepDaysTextBox.Text = ((int)dr["apt_keepdays"] / 365).ToString();
            
			CategoryTextBox.Text = (dr["apt_category"] is System.DBNull) ? "" : (string)dr["apt_category"];

            // When this column is null, the writer-only line seeded in Page_Load stays in the
            // hidden field.
            if (!(dr["apt_apvline"] is System.DBNull))
            {
                ApvLineHidden.Value = (string)dr["apt_apvline"];
            }
            if (!(dr["apt_apvline_flag"] is System.DBNull))
            {
                ApvLineFixCheckBox.Checked = ((int)dr["apt_apvline_flag"] == 1);
            }

            int flag = McspUtil.IsNull(dr["apt_flag"], 0);
            ApplyTemplateCheckBox.Checked = ((flag & 1) > 0);

            // The referee XML is split into a comma list of labels for display and into '|'-joined
            // #[label](id) tokens that GetRefereesXml parses on save; referees A/1 and B/2 give
            // "A,B" and "#[A](1)|#[B](2)".
            string referees = (dr["apt_referee"] is System.DBNull) ? "" : (string)dr["apt_referee"];
            // An empty column makes LoadXml throw and a root with no referee nodes leaves list[0]
            // null, so the empty catch leaves both referee fields unchanged.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(referees);

                XmlNode reforeesNode = xmlDoc.DocumentElement.SelectSingleNode("/referees");
                XmlNodeList list = reforeesNode.SelectNodes("referee");

                string reference = list[0].Attributes["label"].Value;
                string substitution = String.Format("#[{0}]({1})", reference, list[0].Attributes["id"].Value);

                for (int i = 1; i < list.Count; i++)
                {
                    reference = String.Format("{0},{1}", reference, list[i].Attributes["label"].Value);
                    substitution = String.Format("{0}|{1}", substitution,
                            String.Format("#[{0}]({1})", list[i].Attributes["label"].Value, list[i].Attributes["id"].Value));
                }

                RefereesTextBox.Text = reference;
                RefereesHidden.Value = substitution;
            }
            catch
            {
            }
        }
    }
    
    protected void RadAjaxPanel1_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        // The argument is '|'-separated with the command first; commands other than the one below
        // are ignored.
        string[] values = e.Argument.Split('|');
        switch (values[0])
        {
            case "ApvLineDataUpdated":
                // The session copy replaces the hidden field, and Rebind then raises
                // NeedDataSource, which builds the rows from that field.
                ApvLineHidden.Value = (string)Session["ApvLineXml"];
                ApvLineGrid.Rebind();
                break;
        }
    }

    protected void ApvLineGrid_NeedDataSource(object sender, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        // The grid always reflects the hidden field's XML, so the field must be current before any
        // rebind.
        ApvLineManager manager = new ApvLineManager(ApvLineHidden.Value);

        ApvLineGrid.DataSource = manager.ApvLineData;
    }
    protected void ApvLineGrid_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
    {
        // Rows are styled per approval step: odd steps get rgRow and even steps rgAltRow, so
        // everyone in step 1 shares one colour and everyone in step 2 the other.
        if (e.Item is Telerik.Web.UI.GridDataItem)
        {
            Telerik.Web.UI.GridDataItem item = e.Item as Telerik.Web.UI.GridDataItem;
            ApvLinePerson apvPerson = (ApvLinePerson)((Telerik.Web.UI.GridDataItem)item).DataItem;

            // Filing entries are shown in bold, and referee and circulation entries are indented.
            if (apvPerson.AppRight == ApprovalPerson.AppRights.Filing)
            {
                item["AppRightName"].Font.Bold = true;
            }
            else if (apvPerson.AppRight == ApprovalPerson.AppRights.Referee || apvPerson.AppRight == ApprovalPerson.AppRights.ChargeOfCirculation)
            {
                item["AppRightName"].Style.Add("padding-left", "30px");
            }

            // StyleSheet의 .rgRow와 .rgAltRow이 이용하는 색상이 비슷한 관계로 조합하도록 구현.
            item.CssClass = (apvPerson.StepNo % 2 == 1) ? "rgRow" : "rgAltRow";
        }
    }

    static string GetRefereesXml(string hiddenValue)
    {
        // An empty field gives an empty string rather than an empty referees element.
        if (hiddenValue.Length == 0)
        {
            return "";
        }

        string xml = "";
        foreach (string token in hiddenValue.Split('|'))
        {
            if (token != "")
            {
                // Matches #[label](id): the label runs up to the first ']' and the id up to the
                // first ')'; the pattern is applied to each '|'-separated token, and every match
                // in a token is added.
                string pattern = "#\\x5b([^\\x5d]+)\\x5d\\x28([^\\x29]+)\\x29";
                Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
                for (Match match = regex.Match(token); match.Success;
                    match = match.NextMatch())
                {
                    // Escape replaces XML special characters, so quotes and angle brackets in a
                    // label or id stay inside the attribute value.
                    string label = System.Security.SecurityElement.Escape(match.Groups[1].ToString());
                    string id = System.Security.SecurityElement.Escape(match.Groups[2].ToString());
                    xml += String.Format("<referee label=\"{0}\" id=\"{1}\" />", label, id);
                }
            }
        }
        // For "#[A](1)|#[B](2)" this returns <referees><referee label="A" id="1" /><referee
        // label="B" id="2" /></referees>, the form LoadApvTemplate parses back.
        return String.Format("<referees>{0}</referees>", xml);
    }
}
