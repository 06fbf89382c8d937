/*
 * Defines two console tree nodes for the SMTPR mail server: a log node that shows one form view,
 * and a server node that loads its settings from SQL Server into keyed values, shows them on ten
 * property pages, and writes them back. Opening the property pages reloads from the database
 * first, so each page starts from the stored values. The pages and UpdateToDatabase use the same
 * keys, and UpdateToDatabase sends them through several Mcsp calls. The maximum received message
 * size is held in megabytes on the node but stored in bytes in the global config.
 */
using System;
using System.Data;
using System.Resources;
using System.Data.SqlClient;
using System.Management;
using Microsoft.ManagementConsole;
using System.Windows.Forms;
using TABS;
using TABS.MailCarrier.StgBase;

namespace Microsoft.ManagementConsole.MceSnapin
{
	public class SmtprLogNode : ScopeNodeEx
	{
		public SmtprLogNode()
		{
			DisplayName = Resource1.TreeMailServerLog;
			// One index serves both the normal and the selected state, so the icon stays the same
			// when the node is selected.
			ImageIndex = SelectedImageIndex = 7;
			EnabledStandardVerbs = StandardVerbs.Refresh;
            //  help file
            HelpTopic = "e787dfd4-c747-4a68-b9a1-88411fed36ae";

			// This is the node's only view, so DefaultIndex 0 makes it the one shown when the node
			// is selected.
			FormViewDescription successMsgFormViewDescription1 = new FormViewDescription();
			successMsgFormViewDescription1.DisplayName = Resource1.SmtprLogList;
			successMsgFormViewDescription1.ViewType = typeof(SmtprLogFormView);
			successMsgFormViewDescription1.ControlType = typeof(SmtprLogControl);
			ViewDescriptions.Add(successMsgFormViewDescription1);
			
			ViewDescriptions.DefaultIndex = 0;
		}
	}

	public class SmtprSvrNode : MailSvrNode
	{
		/// <summary>
		/// Copied from the "ssl_certname" value each time LoadFromDatabase finds a row.
		/// </summary>
		string _ovCertName = "";

		public SmtprSvrNode(Guid serverId, string serverName) : base(serverId, serverName, "mce7smtpr")
		{
			MessageViewDescription smtprSvrView = new MessageViewDescription();
			smtprSvrView.DisplayName = Resource1.TreeMailServerSmtpr;
			smtprSvrView.Title = serverName;
			smtprSvrView.BodyText = Resource1.MailServerSmtprView;
			smtprSvrView.IconId = MessageViewIcon.Information;

            //  help file
            HelpTopic = "b2998ac2-b7de-4701-af54-07df76dd6fb4";

			ViewDescriptions.Add(smtprSvrView);
			ViewDescriptions.DefaultIndex = 0;
		}

		/// <summary>
		/// Reloading first means each page reads current database values rather than values from an
		/// earlier session; the integer argument is the page's position, 0 through 9.
		/// </summary>
		protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
		{
			LoadFromDatabase();

			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage1, 0, this, typeof(SmtprSvrPropControl1)));
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage2, 1, this, typeof(SmtprSvrPropControl2)));
			// The auth, IP access and lock pages take an extra "SMTPR" argument, unlike the
			// SMTPR-specific controls.
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage3, 2, this, typeof(SvrPropAuth), "SMTPR"));
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage4, 3, this, typeof(SvrPropIpAccess), "SMTPR"));
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage5, 4, this, typeof(SmtprSvrPropControl5)));
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage9, 5, this, typeof(SmtprSvrPropControl9)));
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage6, 6, this, typeof(SvrPropLock), "SMTPR"));
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage7, 7, this, typeof(SmtprSvrPropControl7)));
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage10, 8, this, typeof(SmtprSvrPropControl6)));
			propertyPageCollection.Add(new McePropPage(Resource1.SmtprPage8, 9, this, typeof(SmtprSvrPropControl8)));
		}

		/// <summary>
		/// isSucceed becomes true only after a row for _serverId has been copied, so an empty
		/// result returns false; a later failure while reading the size setting still returns true
		/// once the message is shown.
		/// </summary>
		public override bool LoadFromDatabase()
		{
			base.LoadFromDatabase();

			base.LoadFromDatabase();
			bool isSucceed = false;

			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			try
			{
				conn.Open();
				DataSet ds = TABS.MailCarrier.StgBase.Mcsp.McSmtpRSelectById(conn, _serverId);
				if(ds.Tables[0].Rows.Count > 0)
				{
					DataRow row = ds.Tables[0].Rows[0];
					// Each column is cast directly, so a DBNull value throws into the catch. Some
					// keys drop the column's sr_ prefix (authType, listenType, uselock,
					// ssl_certname), and UpdateToDatabase reads these same keys.
					this["sr_ip"] = (string)row["sr_ip"];
					this["sr_port"] = (int)row["sr_port"];
					this["sr_dnsIp1"] = (string)row["sr_dnsIp1"];
					this["sr_dnsIp2"] = (string)row["sr_dnsIp2"];
					this["authType"] = (int)row["sr_authType"];
					this["listenType"] = (int)row["sr_listenType"];
					this["listenAllowIps"] = (string)row["sr_listenAllowIps"];
					this["listenDenyIps"] = (string)row["sr_listenDenyIps"];
					this["sr_relayType"] = (int)row["sr_relayType"];
					this["sr_relayAllowIps"] = (string)row["sr_relayAllowIps"];
					this["sr_relayDenyIps"] = (string)row["sr_relayDenyIps"];
					this["uselock"] = (int)row["sr_uselock"];
					this["locktime"] = (int)row["sr_locktime"];
					this["lockfail"] = (int)row["sr_lockfail"];
					this["sr_intranet"] = (int)row["sr_intranet"];
					this["sr_intranet_ips"] = (string)row["sr_intranet_ips"];
					this["sr_etcflag"] = (int)row["sr_etcflag"];
					this["ssl_certname"] = (string)row["sr_ssl_certname"];
					_ovCertName = (string)this["ssl_certname"];
					isSucceed = true;
					
				}				
				int maxSmtpRecvMsgSize = 0;
				string stringValue;
				TABS.MailCarrier.StgBase.Mcsp.McGlobalConfigGetValue(conn, "MaxSmtpRecvMsgSize", out stringValue);
				// The size setting is read even when no server row exists. Example: "10485760"
				// becomes 10; integer division truncates, so 1572864 (1.5 MB) becomes 1, and a
				// missing or non-numeric value gives 0.
				if (Int32.TryParse(stringValue, out maxSmtpRecvMsgSize))
				{
					this["MaxSmtpRecvMsgSize"] = maxSmtpRecvMsgSize / 1048576; // byte -> mega byte
				}
				else
				{
					this["MaxSmtpRecvMsgSize"] = 0;
				}
			}
			catch(Exception ex)
			{
				ShowDbErrorMsg(ex.Message);
			}
			finally
			{
				conn.Close();
			}
			return isSucceed;
		}

		/// <summary>
		/// The calls share one connection and run in order; if one throws, the later ones are
		/// skipped, the error message is shown and false is returned.
		/// </summary>
		public override bool UpdateToDatabase()
		{
			bool isSucceed = false;

			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			try
			{
				conn.Open();
				Mcsp.ServiceRequestFlag flag = Mcsp.ServiceRequestFlag.SERVICE_REQUEST_FLAG_SET_CLEAR;
				TABS.MailCarrier.StgBase.Mcsp.McSmtpRUpdate(conn, _serverId, (string)this["sr_ip"], (int)this["sr_port"], (int)flag, (string)this["sr_dnsIp1"], (string)this["sr_dnsIp2"] ,(int)this["listenType"], (string)this["listenAllowIps"] ,(string)this["listenDenyIps"],
					(int)this["sr_relayType"], (string)this["sr_relayAllowIps"], (string)this["sr_relayDenyIps"], (int)this["authType"], (int)this["sr_etcflag"]);
				TABS.MailCarrier.StgBase.Mcsp.McSmtpRUpdate2(conn, _serverId, (int)flag, (int)this["uselock"], (int)this["locktime"], (int)this["lockfail"]);
				TABS.MailCarrier.StgBase.Mcsp.McSmtpRUpdate3(conn, _serverId, (int)this["sr_intranet"], (string)this["sr_intranet_ips"]);
				TABS.MailCarrier.StgBase.Mcsp.McSmtpRUpdate4(conn, _serverId, (string)this["ssl_certname"]);
				// Example: 10 becomes 10485760. In an unchecked context, 2048 or more overflows
				// Int32 and wraps to a negative number.
				Int32 maxSmtpRecvMsgSize = (int)this["MaxSmtpRecvMsgSize"] * 1048576; //mega byte -> byte
				TABS.MailCarrier.StgBase.Mcsp.McGlobalConfigUpdate(conn, "MaxSmtpRecvMsgSize", maxSmtpRecvMsgSize.ToString());
				// The change notice and the access log entry are sent only after every write above
				// has succeeded.
				GlobalUtil.NotifySmtprOptionChange();
				// The log text records the IP, port and auth type as saved.
				GlobalUtil.WriteAdminAccessLog((int)AdminAccessLogType.MODIFY_CONFIGURATION, String.Format("SMTPR 서버 설정 수정: IP({0}) Port({1}) Auth({2})", (string)this["sr_ip"], (int)this["sr_port"], (int)this["authType"]));
				isSucceed = true;
			}
			catch(Exception ex)
			{
				ShowDbErrorMsg(ex.Message);
			}
			finally
			{
				conn.Close();
			}
		
			return isSucceed;
		}
	}
}
