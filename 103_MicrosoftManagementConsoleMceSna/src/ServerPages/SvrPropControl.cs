using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// What the server property pages share: a column of labelled fields laid out from the top,
    /// and the page's Dirty flag raised by any edit.
    /// </summary>
    public abstract class SvrPropControl : UserControl, IPropControl
    {
        protected readonly PropertyPage _propPage;
        private int _top = 12;

        protected SvrPropControl(PropertyPage propPage)
        {
            _propPage = propPage;
            AutoScroll = true;
        }

        public abstract void SetData(IPropStorage propStg);
        public abstract void GetData(IPropStorage propStg);

        public virtual bool CanApplyChanges()
        {
            return true;
        }

        /// <summary>A line of text across the page.</summary>
        protected Label AddText(string text)
        {
            Label label = new Label { Text = text, Location = new Point(12, _top), Size = new Size(440, 32) };
            Controls.Add(label);
            _top += 36;
            return label;
        }

        /// <summary>A field with its label on the left; the field's changes mark the page dirty.</summary>
        protected T AddField<T>(string label, T field, int width) where T : Control
        {
            if (label != null)
            {
                Controls.Add(new Label { Text = label, Location = new Point(12, _top + 3), Size = new Size(150, 20) });
            }
            field.Location = new Point(label != null ? 168 : 12, _top);
            field.Width = width;
            Controls.Add(field);
            _top += field.Height + 10;
            Watch(field);
            return field;
        }

        protected CheckBox AddCheck(string text)
        {
            return AddField(null, new CheckBox { Text = text, Height = 22 }, 440);
        }

        protected NumericUpDown AddNumber(string label, int min, int max)
        {
            return AddField(label, new NumericUpDown { Minimum = min, Maximum = max }, 90);
        }

        protected void Watch(Control field)
        {
            field.TextChanged += Changed;
            if (field is CheckBox)
            {
                ((CheckBox)field).CheckedChanged += Changed;
            }
            else if (field is RadioButton)
            {
                ((RadioButton)field).CheckedChanged += Changed;
            }
            else if (field is NumericUpDown)
            {
                ((NumericUpDown)field).ValueChanged += Changed;
            }
        }

        protected void Changed(object sender, EventArgs e)
        {
            _propPage.Dirty = true;
        }

        protected bool ShowError(Control field, string text)
        {
            MessageBox.Show(this, text, Resource1.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            field.Focus();
            return false;
        }
    }
}
