using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// A property page showing one IPropControl over the node's settings. The control is made
    /// with (PropertyPage) or, given a tag, (PropertyPage, tag), and filled from the node. Apply
    /// runs page by page in list order: each page checks its control and writes its values into
    /// the node, and the page at the last position then saves the node, once for the sheet.
    /// </summary>
    public class McePropPage : PropertyPage
    {
        private static readonly Dictionary<IPropStorage, int> _lastIndex = new Dictionary<IPropStorage, int>();

        private readonly int _index;
        private readonly IPropStorage _storage;
        private readonly IPropControl _control;

        public McePropPage(string title, int index, IPropStorage storage, Type controlType)
            : this(title, index, storage, controlType, null)
        {
        }

        public McePropPage(string title, int index, IPropStorage storage, Type controlType, string tag)
        {
            Title = title;
            _index = index;
            _storage = storage;
            int last;
            if (!_lastIndex.TryGetValue(storage, out last) || index > last)
            {
                _lastIndex[storage] = index;
            }
            object[] args = tag == null ? new object[] { this } : new object[] { this, tag };
            _control = (IPropControl)Activator.CreateInstance(controlType, args);
            Control = (Control)_control;
            _control.SetData(storage);
        }

        protected override bool OnApply()
        {
            if (!_control.CanApplyChanges())
            {
                return false;
            }
            _control.GetData(_storage);
            MailSvrNode node = _storage as MailSvrNode;
            if (_index < _lastIndex[_storage] || node == null)
            {
                return true;
            }
            return node.UpdateToDatabase();
        }
    }
}
