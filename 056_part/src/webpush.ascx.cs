/*
 * Exposes web push settings to the hosting page as strings: an enable checkbox and public and
 * private key text boxes. CreateKeys fills the key boxes from an external tool's output, or writes
 * the output or error to ErrorLabel. PreRender registers those controls for AJAX refresh.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using Telerik.Web.UI;

public partial class MailServer_WebPush : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
	// Only on the first request, so postbacks do not re-check the schema version.
	if(!IsPostBack)
	{
		if(GlobalConfig.SchemaVersion >= 744)
		{
			CreateKeyButton.Enabled = true;
		}
	}
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
	RadAjaxManager ajaxManager = RadAjaxManager.GetCurrent(Page);
	// Lets requests raised through the manager redraw these controls, so new keys or errors can
	// show without a full reload.
	ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, PublicKeyTextBox);
	ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, PrivateKeyTextBox);
	ajaxManager.AjaxSettings.AddAjaxSetting(ajaxManager, ErrorLabel);
    }

    public string Apply
    {
	get
	{
		if(WebPushCheckBox.Checked == true)
		{
			return "true";
		}
		return "false";
	}
	set
	{
		// Any other value, including null or "True", unchecks the box.
		if(value == "true")
		{
			WebPushCheckBox.Checked = true;
		}
		else
		{
			WebPushCheckBox.Checked = false;
		}
	}
    }

    public string PublicKey
    {
	get
	{
		return PublicKeyTextBox.Text;
	}
	set
	{
		PublicKeyTextBox.Text = value;
	}
    }

    public string PrivateKey
    {
	get
	{
		return PrivateKeyTextBox.Text;
	}
	set
	{
		PrivateKeyTextBox.Text = value;
	}
    }

    public void CreateKeys()
    {
	// Call WebPush Generate Key Executable
	System.Diagnostics.Process webpushCreateKeyProcess = new System.Diagnostics.Process();
        webpushCreateKeyProcess.StartInfo.FileName = System.IO.Path.Combine(AppSetting.AppPath, "Tools", "WebPush", "mc7webpush.exe");
        webpushCreateKeyProcess.StartInfo.Arguments = "createkey";
        webpushCreateKeyProcess.StartInfo.RedirectStandardOutput = true;
        webpushCreateKeyProcess.StartInfo.RedirectStandardInput = false;
        webpushCreateKeyProcess.StartInfo.UseShellExecute = false;
        webpushCreateKeyProcess.StartInfo.CreateNoWindow = true;
	try
	{
      	webpushCreateKeyProcess.Start();
        string webpushCreateKeyOutput = webpushCreateKeyProcess.StandardOutput.ReadToEnd();
	// Output must begin with "OK". For example, "OK abc xyz" splits on single spaces into three
	// parts, giving public key "abc" and private key "xyz". Any other part count shows the raw
	// output instead.
	if(webpushCreateKeyOutput.IndexOf("OK") == 0)
	{
		string[] result = webpushCreateKeyOutput.Split(' ');
		if(result.Length == 3)
		{
       		PublicKeyTextBox.Text = result[1];
	        PrivateKeyTextBox.Text = result[2];
		}
		else
		{
			ErrorLabel.Text = webpushCreateKeyOutput;
		}
	}
	else
	{
		ErrorLabel.Text = webpushCreateKeyOutput;
	}
	webpushCreateKeyProcess.Close();
	}
	catch(System.ComponentModel.Win32Exception ex)
	{
		// Only a Win32Exception is caught here, such as when the tool cannot be started. Close is
		// then skipped.
		ErrorLabel.Text = ex.Message;
	}
    }   
}
