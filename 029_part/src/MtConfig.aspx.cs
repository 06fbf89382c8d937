/*
 * Loads the mail server's global settings into several child controls on the first request, and
 * writes them back when a system administrator clicks Apply. Page_Load reads the per-log keep-day
 * columns from the first row of McGlobalSelectAll, then reads the remaining settings as string
 * key/value pairs through McGlobalConfigGetValue. ApplyButton_Click writes the same keys back
 * through McGlobalConfigUpdate and then raises the option-change signals. User-defined domestic IP
 * ranges are read and written only from schema version 741, and web push settings only from 744.
 * Between load and apply, the AJAX handler adds IP ranges or generates web push keys inside the
 * child controls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TABS.HVTDB;
using TABS.MailCarrier;
using TABS.MailCarrier.StgBase;

public partial class MailServer_MtConfig : System.Web.UI.Page
{
    /// <summary>
    /// Runs before the controls are built, so the user's UiLanguage governs formatting and resource
    /// lookup for the whole request.
    /// </summary>
    protected override void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;
        // CreateSpecificCulture turns a neutral name such as "ko" into a specific culture such as
        // "ko-KR", because a neutral culture cannot be used for number and date formatting.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Page_Load runs before the click handler. Reloading from the database on a postback would
        // overwrite the user's edits before ApplyButton_Click reads them.
        if (!IsPostBack)
        {
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            {
                // Other users can still view the settings, but they cannot submit them.
                // ApplyButton_Click repeats this check on the server.
                ApplyButton.Enabled = false;     // 슈퍼 관리자만 적용 버튼 활성화
            }

            SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
            DataSet set = Mcsp.McGlobalSelectAll(cn);
            // If there is no row, the keep-day properties keep whatever values the MaintenancePage
            // control already holds.
            if (set.Tables[0].Rows.Count > 0)
            {
                DataRow row = set.Tables[0].Rows[0];

                // These direct casts need int columns. A DBNull or any other type throws
                // InvalidCastException and ends the load.
                MaintenancePage.KeepSmtpRLogDay = (int)row["KeepSmtpRLogDay"];
                MaintenancePage.KeepSmtpSLogDay =(int)row["KeepSmtpSLogDay"];
                MaintenancePage.KeepPop3LogDay = (int)row["KeepPop3LogDay"];
                MaintenancePage.KeepWebLogDay = (int)row["KeepWebLogDay"];
                MaintenancePage.KeepEventLogDay = (int)row["KeepEventLogDay"];
                MaintenancePage.KeepSendFailMailDay = (int)row["KeepSendFailMailDay"];
                MaintenancePage.KeepTrashboxDay = (int)row["KeepTrashboxDay"];
            }

            // The finally block closes the connection even when one of the int.Parse calls below
            // throws.
            try
            {
                cn.Open();

                // 대량 메일 첨부 삭제
                string sRetainDays;
                Mcsp.McGlobalConfigGetValue( cn, "MassMailAttachRetainDays", out sRetainDays );
                // int.Parse throws on a null or non-numeric stored value, so a missing key makes
                // the whole page fail to load.
                MaintenancePage.MassAttachRetainDay = int.Parse( sRetainDays );

                // 서버 보호 옵션
                string sProtectServerFlag;
                Mcsp.McGlobalConfigGetValue(cn, "ProtectServer", out sProtectServerFlag);
                ProtectServerPage.ProtectServerFlag = int.Parse(sProtectServerFlag);
                string sSendQueueThreshold;
                Mcsp.McGlobalConfigGetValue(cn, "ProtectServerSendQueueThreshold", out sSendQueueThreshold);
                ProtectServerPage.SendQueueThreshold = int.Parse(sSendQueueThreshold);

                // 저장소 사용량 알림, 관리자 알림 메일
                string sNotifyStorageUsageApply;
                // The notification settings are passed on as raw strings, so checking their format
                // is left to NotifyMailPage.
                Mcsp.McGlobalConfigGetValue(cn, "NotifyStorageUsageApply", out sNotifyStorageUsageApply);
                string sNotifyAdminEmails;
                Mcsp.McGlobalConfigGetValue(cn, "NotifyAdminEmails", out sNotifyAdminEmails);
                string sNotifyMailboxLimitApply;
                Mcsp.McGlobalConfigGetValue(cn, "NotifyMailboxLimitApply", out sNotifyMailboxLimitApply);
                string sNotifyMailboxLimitPercent;
                Mcsp.McGlobalConfigGetValue(cn, "NotifyMailboxLimitPercent", out sNotifyMailboxLimitPercent);
                string sNotifyPwdExpireApply;
                Mcsp.McGlobalConfigGetValue(cn, "NotifyPwdExpireApply", out sNotifyPwdExpireApply);
                string sNotifyPwdExpireDays;
                Mcsp.McGlobalConfigGetValue(cn, "NotifyPwdExpireDays", out sNotifyPwdExpireDays);

                NotifyMailPage.NotifyStorageUsageApply = sNotifyStorageUsageApply;
                NotifyMailPage.NotifyAdminEmails = sNotifyAdminEmails;
                NotifyMailPage.NotifyMailboxLimitApply = sNotifyMailboxLimitApply;
                NotifyMailPage.NotifyMailboxLimitPercent = sNotifyMailboxLimitPercent;
                NotifyMailPage.NotifyPasswordExpireApply = sNotifyPwdExpireApply;
                NotifyMailPage.NotifyPasswordExpireDays = sNotifyPwdExpireDays;

                // POP3 자동수신
                string sAutoPop3Retrieval;
                Mcsp.McGlobalConfigGetValue(cn, "AutoPop3Retrieval", out sAutoPop3Retrieval);
				string sAutoPop3RetrInterval;
                Mcsp.McGlobalConfigGetValue(cn, "AutoPop3RetrInterval", out sAutoPop3RetrInterval);
				string sAutoPop3MaxRetrCount;
                Mcsp.McGlobalConfigGetValue(cn, "AutoPop3MaxRetrCount", out sAutoPop3MaxRetrCount);
				string sAutoPop3RetrTimeoutSec;
                Mcsp.McGlobalConfigGetValue(cn, "AutoPop3RetrTimeoutSec", out sAutoPop3RetrTimeoutSec);

				Pop3RetrPage.AutoPop3Retrieval = sAutoPop3Retrieval;
				Pop3RetrPage.AutoPop3RetrInterval = sAutoPop3RetrInterval;
				Pop3RetrPage.AutoPop3MaxRetrCount = sAutoPop3MaxRetrCount;
				Pop3RetrPage.AutoPop3RetrTimeoutSec = sAutoPop3RetrTimeoutSec;

				// 보관 기간이 지난 모든 이메일 제거
				if (AppSetting.RemoveAllOldMsg)
				{
					string sRemoveAllMsgRetainDays;
					Mcsp.McGlobalConfigGetValue(cn, "RemoveAllMsgRetainDays", out sRemoveAllMsgRetainDays);
					// Read only when the feature is enabled in the application settings.
					// ApplyButton_Click uses the same condition when writing it back.
					MaintenancePage.RemoveAllMsgRetainDay = int.Parse(sRemoveAllMsgRetainDays);
				}
				else
				{
					// Zero stands in for the setting when the feature is off. Apply does not write
					// the key in that case, so the stored value stays as it is.
					MaintenancePage.RemoveAllMsgRetainDay = 0;
				}

                // 국내망 IP 설정
                if (GlobalConfig.SchemaVersion >= 741)
                {
                    // The user-defined range table is queried only from schema 741 onward. On
                    // older schemas the control starts with no ranges.
                    Ip4DomesticPage.AddIpRanges(Mcsp.McIp4DomesticUserDefinedSelect(cn));
                }

                // 브라우저 실시간 알림 설정
                if (GlobalConfig.SchemaVersion >= 744)
                {
                    string sWebPushApply;
                    // The web push keys exist only from schema 744 onward. Below that, WebPushPage
                    // keeps its own defaults, and Apply skips these keys too.
                    Mcsp.McGlobalConfigGetValue(cn, "WebPushApply", out sWebPushApply);
                    string sPublicKey;
                    Mcsp.McGlobalConfigGetValue(cn, "WebPushAppServerPublicKey", out sPublicKey);
                    string sPrivateKey;
                    Mcsp.McGlobalConfigGetValue(cn, "WebPushAppServerPrivateKey", out sPrivateKey);

                    WebPushPage.Apply = sWebPushApply;
                    WebPushPage.PublicKey = sPublicKey;
                    WebPushPage.PrivateKey = sPrivateKey;
                }
            }
            finally
            {
                cn.Close();
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Returning here means a non-admin postback writes nothing, even if the button event is
        // raised.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
        {
            return;     // 슈퍼 관리자만 적용 가능
        }

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            cn.Open();
            // All seven keep-day values go in one call. The argument order must match
            // McGlobalKeepDayUpdate's parameter order, because every argument is a plain int and a
            // mismatch would not fail to compile.
            Mcsp.McGlobalKeepDayUpdate(cn, MaintenancePage.KeepSmtpRLogDay, MaintenancePage.KeepSmtpSLogDay, MaintenancePage.KeepPop3LogDay, MaintenancePage.KeepWebLogDay, MaintenancePage.KeepEventLogDay, MaintenancePage.KeepSendFailMailDay, MaintenancePage.KeepTrashboxDay);
            Mcsp.McGlobalConfigUpdate(cn, "MassMailAttachRetainDays", MaintenancePage.MassAttachRetainDay.ToString());
            Mcsp.McGlobalConfigUpdate(cn, "ProtectServer", ProtectServerPage.ProtectServerFlag.ToString());
            Mcsp.McGlobalConfigUpdate(cn, "ProtectServerSendQueueThreshold", ProtectServerPage.SendQueueThreshold.ToString());
            Mcsp.McGlobalConfigUpdate(cn, "NotifyStorageUsageApply", NotifyMailPage.NotifyStorageUsageApply);
            Mcsp.McGlobalConfigUpdate(cn, "NotifyAdminEmails", NotifyMailPage.NotifyAdminEmails);
            Mcsp.McGlobalConfigUpdate(cn, "NotifyMailboxLimitApply", NotifyMailPage.NotifyMailboxLimitApply);
            Mcsp.McGlobalConfigUpdate(cn, "NotifyMailboxLimitPercent", NotifyMailPage.NotifyMailboxLimitPercent);
            Mcsp.McGlobalConfigUpdate(cn, "NotifyPwdExpireApply", NotifyMailPage.NotifyPasswordExpireApply);
            Mcsp.McGlobalConfigUpdate(cn, "NotifyPwdExpireDays", NotifyMailPage.NotifyPasswordExpireDays);

			Mcsp.McGlobalConfigUpdate(cn, "AutoPop3Retrieval", Pop3RetrPage.AutoPop3Retrieval);
			Mcsp.McGlobalConfigUpdate(cn, "AutoPop3RetrInterval", Pop3RetrPage.AutoPop3RetrInterval);
			Mcsp.McGlobalConfigUpdate(cn, "AutoPop3MaxRetrCount", Pop3RetrPage.AutoPop3MaxRetrCount);
			Mcsp.McGlobalConfigUpdate(cn, "AutoPop3RetrTimeoutSec", Pop3RetrPage.AutoPop3RetrTimeoutSec);

			if (AppSetting.RemoveAllOldMsg)
			{
				// Guarded by the same flag as the load, so the zero placeholder is never written.
				Mcsp.McGlobalConfigUpdate(cn, "RemoveAllMsgRetainDays", MaintenancePage.RemoveAllMsgRetainDay.ToString());
			}

            // 변경된 국내망 데이터베이스 반영
            if (GlobalConfig.SchemaVersion >= 741)
            {
                // Only ranges changed since loading come back. An "added" range is inserted with
                // both its numeric and text endpoints. Any other Operation value is treated as a
                // deletion, matched by the text endpoints.
                List<MailServer_Ip4Domestic.IpRange> IpRanges = Ip4DomesticPage.GetModifiedIpRanges();
                foreach (MailServer_Ip4Domestic.IpRange range in IpRanges)
                {
                    if (range.Operation == "added")
                    {
                        Mcsp.McIp4DomesticUserDefinedInsert(cn, range.IP1_Number, range.IP2_Number, range.IP1, range.IP2);
                    }
                    else
                    {
                        Mcsp.McIp4DomesticUserDefinedDelete(cn, range.IP1, range.IP2);
                    }
                }
            }
            if (GlobalConfig.SchemaVersion >= 744)
            {
                // Written under the same schema check as the load, so older databases never
                // receive these keys.
                Mcsp.McGlobalConfigUpdate(cn, "WebPushApply", WebPushPage.Apply);
                Mcsp.McGlobalConfigUpdate(cn, "WebPushAppServerPublicKey", WebPushPage.PublicKey);
                Mcsp.McGlobalConfigUpdate(cn, "WebPushAppServerPrivateKey", WebPushPage.PrivateKey);
            }

            // SmtpR/S 옵션 변경여부 알림
            Mcsp.McGlobalConfigUpdate(cn, "ServiceManagerNotify", "true");
            // These signals come after every write above, so any service that reacts to them reads
            // the updated values.
            Mcsp.McSmtprSetReqFlag(cn);
            OptionNotifier.NotifySmtprOptionChange();

            // After the postback this asks the browser to call OptionChangeApplied(). The key
            // "OptionChangeApplied" keeps the script from being registered twice in one response.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
        }
        finally
        {
            cn.Close();
        }
    }

    protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        string arg = e.Argument;
        string[] argv = arg.Split('|');
        if (argv[0] == "Ip4Domestic")
        {
            Ip4DomesticPage.AddIpRange(argv[1], argv[2]);
        }
        else if(argv[0] == "CreateWebPushKey")
        {
            // The keys are only generated in the control here. They reach the database when Apply
            // writes WebPushAppServerPublicKey and WebPushAppServerPrivateKey.
            WebPushPage.CreateKeys();
        }
    }
}
