using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// An editable list of addresses kept as one string, as the servers store it: entries ending in
    /// ';', each tagged by its first letter: "a" one address, "b" an address and mask
    /// ("b10.0.0.0,255.0.0.0", shown 10.0.0.0(255.0.0.0)), "c" a range ("c10.0.0.1,10.0.0.9",
    /// shown 10.0.0.1~10.0.0.9). An entry is typed as 10.0.0.1, 10.0.0.0/255.0.0.0 or
    /// 10.0.0.1-10.0.0.9.
    /// </summary>
    public class IpListBox : UserControl
    {
        private readonly ListBox _list = new ListBox { Location = new Point(0, 0), Size = new Size(300, 80), IntegralHeight = false };
        private readonly TextBox _entry = new TextBox { Location = new Point(0, 86), Width = 200 };
        private readonly Button _add = new Button { Text = "Add", Location = new Point(206, 84), Width = 45 };
        private readonly Button _remove = new Button { Text = "Remove", Location = new Point(306, 0), Width = 70 };

        public event EventHandler Changed;

        public IpListBox()
        {
            Size = new Size(380, 112);
            Controls.AddRange(new Control[] { _list, _entry, _add, _remove });
            _add.Click += (s, e) => AddEntry();
            _remove.Click += (s, e) =>
            {
                if (_list.SelectedIndex >= 0)
                {
                    _list.Items.RemoveAt(_list.SelectedIndex);
                    OnChanged();
                }
            };
        }

        public TextBox Entry
        {
            get { return _entry; }
        }

        public string Value
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (Item item in _list.Items)
                {
                    sb.Append(item.Stored).Append(';');
                }
                return sb.ToString();
            }
            set
            {
                _list.Items.Clear();
                foreach (string part in (value ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = part.Substring(1).Split(',');
                    switch (part[0])
                    {
                        case 'a': _list.Items.Add(new Item(part, pair[0])); break;
                        case 'b': _list.Items.Add(new Item(part, string.Format("{0}({1})", pair[0], pair[1]))); break;
                        case 'c': _list.Items.Add(new Item(part, string.Format("{0}~{1}", pair[0], pair[1]))); break;
                    }
                }
            }
        }

        /// <summary>Adds the typed entry; false (with a message) when it is no address, mask or range.</summary>
        public bool AddEntry()
        {
            string text = _entry.Text.Trim();
            string[] mask = text.Split('/');
            string[] range = text.Split('-');
            string stored = null;
            if (mask.Length == 2 && IsIp(mask[0]) && IsIp(mask[1]))
            {
                stored = "b" + mask[0].Trim() + "," + mask[1].Trim();
            }
            else if (range.Length == 2 && IsIp(range[0]) && IsIp(range[1]))
            {
                stored = "c" + range[0].Trim() + "," + range[1].Trim();
            }
            else if (IsIp(text))
            {
                stored = "a" + text;
            }
            if (stored == null)
            {
                MessageBox.Show(this, "Enter an address (10.0.0.1), an address and mask (10.0.0.0/255.0.0.0) or a range (10.0.0.1-10.0.0.9).",
                    Resource1.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            string before = Value;
            Value = before + stored + ";";
            _entry.Text = "";
            OnChanged();
            return true;
        }

        private static bool IsIp(string text)
        {
            IPAddress address;
            return IPAddress.TryParse(text.Trim(), out address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
                && text.Trim().Split('.').Length == 4;
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        private class Item
        {
            public readonly string Stored;
            private readonly string _shown;

            public Item(string stored, string shown)
            {
                Stored = stored;
                _shown = shown;
            }

            public override string ToString()
            {
                return _shown;
            }
        }
    }
}
