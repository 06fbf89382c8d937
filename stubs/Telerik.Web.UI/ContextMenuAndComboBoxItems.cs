// Stand-in for Telerik.Web.UI's context menu, as the organisation pages use it, and the combo
// box's items in markup, its postback on a change and its SelectedIndexChanged event.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadMenuItem
    {
        public RadMenuItem() { }

        public RadMenuItem(string text)
        {
            Text = text;
        }

        public bool Visible = true;
    }

    public partial class RadMenuItemCollection : List<RadMenuItem>
    {
    }

    /// <summary>
    /// The actions a page offers on its tree's selected node, shown as a row of links under it;
    /// a click calls the client function OnClientItemClicked with (sender, args), where
    /// args.get_item().get_value() is the item's value.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public partial class RadContextMenu : WebControl
    {
        public RadContextMenu() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadMenuItemCollection Items { get; } = new RadMenuItemCollection();

        public string OnClientItemClicked { get; set; }

        protected override object SaveViewState()
        {
            // Items added in code stay; the markup's come again from the markup.
            var added = new List<string>();
            foreach (RadMenuItem item in Items) added.Add(item.Visible + "\n" + item.Value + "\n" + item.Text);
            return new Pair(base.SaveViewState(), added.ToArray());
        }

        protected override void LoadViewState(object savedState)
        {
            Pair pair = (Pair)savedState;
            base.LoadViewState(pair.First);
            string[] saved = (string[])pair.Second;
            for (int i = 0; i < saved.Length; i++)
            {
                string[] f = saved[i].Split(new[] { '\n' }, 3);
                if (i >= Items.Count) Items.Add(new RadMenuItem(f[2]) { Value = f[1] });
                Items[i].Visible = bool.Parse(f[0]);
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (RadMenuItem item in Items)
            {
                if (!item.Visible) continue;
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                writer.AddAttribute("data-value", item.Value);
                writer.AddStyleAttribute("margin-right", "1em");
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format(
                    "var v = this.getAttribute('data-value'); {0}(null, {{ get_item: function () {{ return {{ get_value: function () {{ return v; }} }}; }} }}); return false;",
                    OnClientItemClicked));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText(item.Text);
                writer.RenderEndTag();
            }
        }
    }

    /// <summary>Items may stand in the markup; AutoPostBack posts a change back at once.</summary>
    [ParseChildren(true, "Items"), PersistChildren(false)]
    public partial class RadComboBox : IPostBackDataHandler
    {
        private string _oldValue, _oldText;

        public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;

        public bool AutoPostBack { get; set; }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            _oldValue = SelectedValue;
            _oldText = SelectedItem == null ? "" : SelectedItem.Text;
            LoadPostData(postDataKey, postCollection);
            return SelectedValue != _oldValue;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, new RadComboBoxSelectedIndexChangedEventArgs(SelectedItem == null ? "" : SelectedItem.Text, _oldText, SelectedValue, _oldValue));
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (AutoPostBack) writer.AddAttribute(HtmlTextWriterAttribute.Onchange, Page.ClientScript.GetPostBackEventReference(this, ""));
            base.AddAttributesToRender(writer);
        }
    }

    public partial class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
    {
        public RadComboBoxSelectedIndexChangedEventArgs(string text, string oldText, string value, string oldValue)
        {
            Text = text;
            OldText = oldText;
            Value = value;
            OldValue = oldValue;
        }

        public string Text { get; private set; }
        public string OldText { get; private set; }
        public string Value { get; private set; }
        public string OldValue { get; private set; }
    }

    public delegate void RadComboBoxSelectedIndexChangedEventHandler(object sender, RadComboBoxSelectedIndexChangedEventArgs e);
}
