using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// Edits the password policy: the shortest length, the days a password lasts, and how many
    /// kinds of characters (2 to 4) it must mix.
    /// </summary>
    public class PasswordPolicyForm : Form
    {
        private readonly NumericUpDown _minLen = new NumericUpDown { Location = new Point(220, 17), Minimum = 1, Maximum = 64 };
        private readonly NumericUpDown _maxAge = new NumericUpDown { Location = new Point(220, 49), Minimum = 0, Maximum = 9999 };
        private readonly NumericUpDown _matchCount = new NumericUpDown { Location = new Point(220, 81), Minimum = 2, Maximum = 4 };

        public PasswordPolicyForm(int minPasswordLen, int maxPasswordAge, int matchRuleCount)
        {
            Text = Resource1.PasswordPolicy.TrimEnd('.');
            ClientSize = new Size(360, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            _minLen.Value = minPasswordLen;
            _maxAge.Value = maxPasswordAge;
            _matchCount.Value = matchRuleCount;
            Button ok = new Button { Text = "OK", Location = new Point(184, 120), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Location = new Point(265, 120), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] {
                new Label { Text = "Minimum length", Location = new Point(12, 20), AutoSize = true }, _minLen,
                new Label { Text = "Maximum age (days)", Location = new Point(12, 52), AutoSize = true }, _maxAge,
                new Label { Text = "Character kinds to mix", Location = new Point(12, 84), AutoSize = true }, _matchCount,
                ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public int MinPasswordLen
        {
            get { return (int)_minLen.Value; }
        }

        public int MaxPasswordAge
        {
            get { return (int)_maxAge.Value; }
        }

        public int MatchRuleCount
        {
            get { return (int)_matchCount.Value; }
        }
    }
}
