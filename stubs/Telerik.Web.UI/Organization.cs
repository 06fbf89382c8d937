// Stand-ins for Telerik.Web.UI's context menu, combo box, numeric text box, AJAX panel, tab strip
// and multi-page, as the organisation and approval pages use them: plain HTML controls that keep
// their items across postbacks and raise the same server events.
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

    public partial class RadComboBoxItem
    {
        public RadComboBoxItem() { }

        public RadComboBoxItem(string text) : this(text, text) { }

        public RadComboBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; } = "";
        public string Value { get; set; } = "";
        public bool Selected { get; set; }
    }

    public partial class RadComboBoxItemCollection : List<RadComboBoxItem>
    {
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

    /// <summary>A drop-down list (select) of items kept across postbacks.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public partial class RadComboBox : WebControl, IPostBackDataHandler
    {
        private string _oldValue, _oldText;

        public RadComboBox() : base(HtmlTextWriterTag.Select) { }

        public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadComboBoxItemCollection Items { get; } = new RadComboBoxItemCollection();

        public bool AutoPostBack { get; set; }

        public int SelectedIndex
        {
            get
            {
                int i = Items.FindIndex(item => item.Selected);
                return i < 0 && Items.Count > 0 ? 0 : i;
            }
            set
            {
                for (int i = 0; i < Items.Count; i++) Items[i].Selected = i == value;
            }
        }

        public RadComboBoxItem SelectedItem
        {
            get { return SelectedIndex < 0 ? null : Items[SelectedIndex]; }
        }

        public string SelectedValue
        {
            get { return SelectedItem == null ? "" : SelectedItem.Value; }
            set { SelectedIndex = Items.FindIndex(item => item.Value == value); }
        }

        public string Text
        {
            get { return SelectedItem == null ? "" : SelectedItem.Text; }
        }

        protected override object SaveViewState()
        {
            var items = new List<string>();
            foreach (RadComboBoxItem item in Items) items.Add(item.Value + "\n" + item.Text);
            return new Triplet(base.SaveViewState(), items.ToArray(), SelectedIndex);
        }

        protected override void LoadViewState(object savedState)
        {
            Triplet t = (Triplet)savedState;
            base.LoadViewState(t.First);
            Items.Clear();
            foreach (string s in (string[])t.Second)
            {
                string[] f = s.Split(new[] { '\n' }, 2);
                Items.Add(new RadComboBoxItem(f[1], f[0]));
            }
            SelectedIndex = (int)t.Third;
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            int index = posted == null ? -1 : Items.FindIndex(item => item.Value == posted);
            if (index < 0 || index == SelectedIndex) return false;
            _oldValue = SelectedValue;
            _oldText = Text;
            SelectedIndex = index;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, new RadComboBoxSelectedIndexChangedEventArgs(Text, _oldText, SelectedValue, _oldValue));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (AutoPostBack) writer.AddAttribute(HtmlTextWriterAttribute.Onchange, Page.ClientScript.GetPostBackEventReference(this, ""));
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int selected = SelectedIndex;
            for (int i = 0; i < Items.Count; i++)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, Items[i].Value);
                if (i == selected) writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(Items[i].Text);
                writer.RenderEndTag();
            }
        }
    }

    /// <summary>A text box of a number; Value is null when it is empty or no number.</summary>
    public partial class RadNumericTextBox : TextBox
    {
        public double? Value
        {
            get
            {
                double v;
                return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
            }
            set { Text = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : ""; }
        }

        public double MinValue { get; set; }
        public double MaxValue { get; set; }
    }

    /// <summary>
    /// A panel whose client $find(id).ajaxRequest(arg) posts the page back and raises AjaxRequest.
    /// </summary>
    public partial class RadAjaxPanel : Panel, IPostBackEventHandler
    {
        public event AjaxRequestDelegate AjaxRequest;

        public void RaisePostBackEvent(string eventArgument)
        {
            if (AjaxRequest != null) AjaxRequest(this, new AjaxRequestEventArgs(eventArgument));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScriptManager cs = Page.ClientScript;
            cs.GetPostBackEventReference(this, "");
            cs.RegisterClientScriptBlock(typeof(RadAjaxManager), "find",
                "window.__radAjax = window.__radAjax || {};\n"
                + "window.$find = window.$find || function (id) { var u = __radAjax[id]; return u ? { ajaxRequest: function (a) { __doPostBack(u, a); } } : null; };\n", true);
            cs.RegisterStartupScript(typeof(RadAjaxPanel), UniqueID,
                string.Format("__radAjax['{0}'] = __radAjax['{1}'] = '{2}';\n", ID, ClientID, UniqueID), true);
        }
    }

    public partial class RadTab
    {
        public string Text { get; set; } = "";
        public string PageViewID { get; set; }
    }

    public partial class RadTabCollection : List<RadTab>
    {
    }

    /// <summary>Tabs that show one page view of the RadMultiPage that MultiPageID names.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public partial class RadTabStrip : WebControl
    {
        public RadTabStrip() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadTabCollection Tabs { get; } = new RadTabCollection();

        public string MultiPageID { get; set; }

        public int SelectedIndex
        {
            get { return (int?)ViewState["SelectedIndex"] ?? 0; }
            set { ViewState["SelectedIndex"] = value; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            Control multi = NamingContainer.FindControl(MultiPageID ?? "");
            for (int i = 0; i < Tabs.Count; i++)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                writer.AddStyleAttribute("margin-right", "1em");
                writer.AddStyleAttribute("font-weight", i == SelectedIndex ? "bold" : "normal");
                if (multi != null)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format(
                        "var m = document.getElementById('{0}'); for (var c = m.firstChild, j = 0; c; c = c.nextSibling) if (c.nodeType == 1) c.style.display = j++ == {1} ? '' : 'none';"
                        + " var a = this.parentNode.getElementsByTagName('a'); for (var k = 0; k < a.length; k++) a[k].style.fontWeight = a[k] == this ? 'bold' : 'normal'; return false;",
                        multi.ClientID, i));
                }
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText(Tabs[i].Text);
                writer.RenderEndTag();
            }
        }
    }

    public partial class RadMultiPage : WebControl
    {
        public RadMultiPage() : base(HtmlTextWriterTag.Div) { }

        public int SelectedIndex
        {
            get { return (int?)ViewState["SelectedIndex"] ?? 0; }
            set { ViewState["SelectedIndex"] = value; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int i = 0;
            foreach (Control c in Controls)
            {
                RadPageView view = c as RadPageView;
                if (view != null) view.Style["display"] = i++ == SelectedIndex ? "" : "none";
            }
            base.RenderContents(writer);
        }
    }

    public partial class RadPageView : Panel
    {
    }
}
