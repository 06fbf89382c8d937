using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>Asks the new domain's name and description; OK needs a name.</summary>
    public class DomainWizard : Form
    {
        private readonly TextBox _nameTextBox = new TextBox { Location = new Point(110, 17), Width = 250 };
        private readonly TextBox _descTextBox = new TextBox { Location = new Point(110, 49), Width = 250 };

        public DomainWizard()
        {
            Text = Resource1.NewDomain.TrimEnd('.');
            ClientSize = new Size(380, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", Location = new Point(204, 90) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(285, 90), DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                if (DomainName != "")
                {
                    DialogResult = DialogResult.OK;
                }
            };
            Controls.AddRange(new Control[] {
                new Label { Text = Resource1.DomainColumn1, Location = new Point(12, 20), AutoSize = true }, _nameTextBox,
                new Label { Text = Resource1.DomainColumn2, Location = new Point(12, 52), AutoSize = true }, _descTextBox,
                ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string DomainName
        {
            get { return _nameTextBox.Text.Trim(); }
        }

        public string Description
        {
            get { return _descTextBox.Text; }
        }
    }
}
