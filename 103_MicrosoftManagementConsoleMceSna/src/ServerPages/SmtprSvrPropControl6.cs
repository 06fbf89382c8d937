using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// SMTP receive server, SSL: the certificate files (.pem in the install folder's Cert, named
    /// after the host, separated by ';') the server offers. Applying makes the missing ones from
    /// the machine's certificate store, and refuses the change when that fails.
    /// </summary>
    public class SmtprSvrPropControl6 : SvrPropControl
    {
        private readonly TextBox _certTextBox;

        public SmtprSvrPropControl6(PropertyPage propPage) : base(propPage)
        {
            AddText("Certificate files for STARTTLS, e.g. mail.example.com.pem; separate several with ';'.");
            _certTextBox = AddField("Certificate files:", new TextBox(), 270);
        }

        public override void SetData(IPropStorage propStg)
        {
            _certTextBox.Text = (string)propStg["ssl_certname"];
            _propPage.Dirty = false;
        }

        public override void GetData(IPropStorage propStg)
        {
            propStg["ssl_certname"] = _certTextBox.Text.Trim();
            _propPage.Dirty = false;
        }

        public override bool CanApplyChanges()
        {
            string error;
            if (!GlobalUtil.MakePemFileFromCertStore(_certTextBox.Text, out error))
            {
                return ShowError(_certTextBox, error);
            }
            return true;
        }
    }
}
