/*
 * Lists selected Windows services on a host and lets the user start or stop them. Host, domain and
 * account are read from the text boxes on every request, while the password is kept in session
 * state once Apply is clicked; until then the grid shows an empty service table. The grid's
 * data-source handler filters the retrieved services, and the command handler starts or stops one
 * service and rebinds the grid. The three state helpers turn a service state into the row's image,
 * command name and button text.
 */
using System;
using System.Data;
using System.Globalization;
using System.Management;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using TABS.MailCarrier.Console;
using System.Threading;
using static TABS.MailCarrier.StgBase.Mcsp;

public partial class MailServer_ServiceList : System.Web.UI.Page, IRequiresSessionState
{
	protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
	protected Localize Localize1;
	protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
	protected Localize Localize2;
	protected TextBox HostTextBox;
	protected Localize Localize3;
	protected Localize Localize4;
	protected TextBox AccountTextBox;
	protected Localize Localize5;
	protected TextBox PasswdTextBox;
	protected Localize Localize6;
	protected TextBox DomainTextBox;
	protected Localize Localize7;
	protected Button ApplyButton;
	protected Label ErrorLabel;
	protected Telerik.Web.UI.RadGrid ServiceGrid;
	protected HtmlForm form1;
	//--------------------------------------------------
	protected new System.Web.Profile.DefaultProfile Profile
	{
		get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax)Context.ApplicationInstance; }
	}

	/// <summary>
	/// Culture is set from the current user's UI language before the page's controls are created,
	/// so resource strings and formatting follow that language.
	/// </summary>
	protected override void InitializeCulture()
	{
		String selectedLanguage = WebUser.CurrentUser.UiLanguage;
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(selectedLanguage);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(selectedLanguage);
		base.InitializeCulture();
	}

	//--------------------------------------------------

	protected void Page_Load(object sender, EventArgs e)
	{
		// On first load, users who are not system administrators get a disabled Apply button. The
		// stored password is reset to empty, which makes the grid show the empty table.
		if (!IsPostBack)
		{
			if (WebUser.CurrentUser.GroupType != AccessGroupType.SystemAdmin)
			{
				ApplyButton.Enabled = false;
			}
			Session["wmi_password"] = "";			
		}
	}

	protected void ServiceGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		Win32Service wService = new Win32Service(DomainTextBox.Text, HostTextBox.Text, AccountTextBox.Text, (string)Session["wmi_password"]);

		// An empty stored password means no password has been applied yet, so no service query is
		// made.
		if ((string)Session["wmi_password"] == "")
		{
			ServiceGrid.DataSource = wService.GetEmptyServices();
			return;
		}
		
		try
		{
			DataTable allServices = wService.GetServices();
			// Only rows whose Name is in the fixed list are kept, sorted by Name.
			DataView servicesView = new DataView(allServices, "Name in ('mce7smtps', 'mce7avhost', 'mce7pop3', 'mce7smtpr', 'mce7imap', 'mce7mangr', 'OpenLDAP-slapd')", "Name", DataViewRowState.CurrentRows);
			ServiceGrid.DataSource = servicesView;
		}
		catch (ManagementException excpt)
		{
			ErrorLabel.Text = excpt.Message + "(" + excpt.ErrorCode + ")";
			ServiceGrid.DataSource = wService.GetEmptyServices();
		}
		catch (Exception ex)
		{
			ErrorLabel.Text = ex.Message;
			ServiceGrid.DataSource = wService.GetEmptyServices();
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		// An empty password box keeps the previously stored password, so Apply can refresh the
		// grid for new host fields without retyping it.
		if (PasswdTextBox.Text != "")
		{
			Session["wmi_password"] = PasswdTextBox.Text;
		}		
		ErrorLabel.Text = "";
		ServiceGrid.Rebind();
	}

	protected void SvcControlButton_Command(object sender, CommandEventArgs e)
	{
		string serviceName = e.CommandArgument.ToString();

		switch (e.CommandName)
		{
			case "Start":				
				ControlService(serviceName, true);
				break;
			case "Stop":
				ControlService(serviceName, false);
				break;
			default:
				break;
		}
	}

	protected void ControlService(string serviceName, bool start)
	{
		Win32Service wService = new Win32Service(DomainTextBox.Text, HostTextBox.Text, AccountTextBox.Text, (string)Session["wmi_password"]);

		try
		{
			int result = wService.ControlServices(serviceName, start);

			if (result == 0)
			{
				// After a zero result the page waits three seconds before rebinding, giving the
				// service time to change state. Any other result leaves the grid unchanged and
				// shows no message.
				Thread.Sleep(3000);
				ServiceGrid.Rebind();
			}
		}
		catch (ManagementException excpt)
		{
			ErrorLabel.Text = excpt.Message + "(" + excpt.ErrorCode + ")";
		}
		catch (Exception ex)
		{
			ErrorLabel.Text = ex.Message;
		}
	}

	/// <summary>
	/// For example, "Running" gives Stop.gif, command "Stop" and the stop text. Any other state,
	/// such as "Paused", gives the disabled image, command "None" and empty text, and
	/// SvcControlButton_Command ignores "None".
	/// </summary>
	protected string GetImageUrl(string state)
	{
		string url;

		switch (state)
		{
			case "Stopped":
				url="../Images/MailServer/Start.gif";
				break;
			case "Running":
				url="../Images/MailServer/Stop.gif";
				break;
			default:
				url = "../Images/MailServer/StopDisable.gif";
				break;
		}

		return url;
	}

	protected string GetCommandName(string state)
	{
		string name="None";

		switch (state)
		{
			case "Stopped":
				name="Start";
				break;
			case "Running":
				name="Stop";
				break;
			default:
				break;
		}

		return name;
	}

	protected string GetCommandText(string state)
	{
		string text = "";

		switch (state)
		{
			case "Stopped":
				text = Resources.McRes.ServiceStart;
				break;
			case "Running":
				text = Resources.McRes.ServiceStop;
				break;
			default:
				break;
		}

		return text;
	}
}
