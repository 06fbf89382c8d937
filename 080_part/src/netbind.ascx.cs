using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class MailServer_NetBind : System.Web.UI.UserControl
{
	public string IP
	{
		get
		{
			if (AllowAllButton.Checked)
			{
				return "";
			}
			else
			{
				return IpTextBox.Text;
			}
		}

		set
		{
			this._ip = value;
		}
	}

	int _port = 0;
	public int Port
	{
		get
		{
			return Int32.Parse(PortTextBox.Text);
		}

		set
		{
			this._port = value;
		}
	}

	int _sslport = 0;
	public int SslPort
	{
		get
		{
			return Int32.Parse(SslPortTextBox.Text);
		}

		set
		{
			this._sslport = value;
		}
	}
	public string PortDesc1
	{
		set { PortDescLabel1.Text = value; }
	}

	public string PortDesc2
	{
		set { PortDescLabel2.Text = value; }
	}

	public string PortDesc3
	{
		set { PortDescLabel3.Text = value; }
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			if (_ip == "")
			{
				AllowAllButton.Checked = true;
			}
			else
			{
				AllowIpButton.Checked = true;
				IpTextBox.Text = _ip;
			}

			PortTextBox.Text = _port.ToString();

			SslPortTextBox.Text = _sslport.ToString();

			if (_sslport == 0)
			{
				SslPanel.Visible = false;
			}
		}
	}

	#region Code From Visual Studio Designer (DO NOT EDIT!)
	protected System.Web.UI.WebControls.Localize Localize1;
	protected System.Web.UI.WebControls.Localize Localize2;
	protected System.Web.UI.WebControls.RadioButton AllowAllButton;
	protected System.Web.UI.WebControls.Localize Localize4;
	protected System.Web.UI.WebControls.RadioButton AllowIpButton;
	protected System.Web.UI.WebControls.Localize Localize5;
	protected System.Web.UI.WebControls.TextBox IpTextBox;
	protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
	protected System.Web.UI.WebControls.Localize Localize6;
	protected System.Web.UI.WebControls.Label PortDescLabel1;
	protected System.Web.UI.WebControls.Label PortDescLabel2;
	protected System.Web.UI.WebControls.TextBox PortTextBox;
	protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
	protected System.Web.UI.WebControls.Panel SslPanel;
	protected System.Web.UI.WebControls.Label PortDescLabel3;
	protected System.Web.UI.WebControls.TextBox SslPortTextBox;
	protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
	protected System.Web.UI.WebControls.Localize Localize3;
	#endregion

	private string _ip = "";
}
