// Stand-in for Telerik's RadTabStrip, RadMultiPage, RadAjaxPanel, RadWindow and RadCodeBlock
// (no Telerik build here): plain HTML with the members and events the pages use.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadTab
    {
        public string ID { get; set; }
        public string Text { get; set; } = "";
        public string Value { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
    }

    public partial class RadTabCollection : List<RadTab>
    {
    }

    /// <summary>Tabs that show one page view of the multi-page MultiPageID names; the choice is posted back.</summary>
    [ParseChildren(true)]
    public partial class RadTabStrip : WebControl, IPostBackDataHandler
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

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int i;
            if (int.TryParse(postCollection[UniqueID], out i)) SelectedIndex = i;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        /// <summary>The tabs' Visible and Enabled are kept across postbacks.</summary>
        protected override object SaveViewState()
        {
            var tabs = new object[Tabs.Count * 2];
            for (int i = 0; i < Tabs.Count; i++)
            {
                tabs[2 * i] = Tabs[i].Visible;
                tabs[2 * i + 1] = Tabs[i].Enabled;
            }
            return new Pair(base.SaveViewState(), tabs);
        }

        protected override void LoadViewState(object savedState)
        {
            Pair state = (Pair)savedState;
            base.LoadViewState(state.First);
            object[] tabs = (object[])state.Second;
            for (int i = 0; i < Tabs.Count && 2 * i < tabs.Length; i++)
            {
                Tabs[i].Visible = (bool)tabs[2 * i];
                Tabs[i].Enabled = (bool)tabs[2 * i + 1];
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Page.RegisterRequiresPostBack(this);
        }

        private RadMultiPage MultiPage
        {
            get { return MultiPageID == null ? null : NamingContainer.FindControl(MultiPageID) as RadMultiPage; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(RadTabStrip), "tabs",
                "function __radTab(strip, page, i) { document.getElementById(strip + '_index').value = i;\n"
                + "  var p = document.getElementById(page); if (p) for (var k = 0, n = 0; k < p.childNodes.length; k++) { var v = p.childNodes[k]; if (v.nodeType == 1) { v.style.display = n == i ? '' : 'none'; n++; } }\n"
                + "  return false; }\n", true);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RadMultiPage page = MultiPage;
            if (page != null && !page.SelectedIndexSet) page.SelectedIndex = SelectedIndex;
            writer.Write("<input type=\"hidden\" id=\"{0}_index\" name=\"{1}\" value=\"{2}\" />", ClientID, UniqueID, page != null ? page.SelectedIndex : SelectedIndex);
            for (int i = 0; i < Tabs.Count; i++)
            {
                RadTab tab = Tabs[i];
                if (!tab.Visible) continue;
                if (tab.Enabled)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format("return __radTab('{0}', '{1}', {2})", ClientID, page != null ? page.ClientID : "", i));
                }
                writer.AddStyleAttribute("margin-right", "1em");
                writer.RenderBeginTag(tab.Enabled ? HtmlTextWriterTag.A : HtmlTextWriterTag.Span);
                writer.WriteEncodedText(tab.Text);
                writer.RenderEndTag();
            }
        }
    }

    /// <summary>Page views, of which the one at SelectedIndex shows.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadMultiPage : WebControl
    {
        public RadMultiPage() : base(HtmlTextWriterTag.Div) { }

        internal bool SelectedIndexSet;

        public int SelectedIndex
        {
            get { return (int?)ViewState["SelectedIndex"] ?? 0; }
            set { ViewState["SelectedIndex"] = value; SelectedIndexSet = true; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int n = 0;
            foreach (Control c in Controls)
            {
                RadPageView view = c as RadPageView;
                if (view == null) continue;
                view.Style["display"] = n++ == SelectedIndex ? "" : "none";
                view.RenderControl(writer);
            }
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public partial class RadPageView : WebControl
    {
        public RadPageView() : base(HtmlTextWriterTag.Div) { }

        /// <summary>Unindented, so that a text area's text does not gain the indentation on each postback.</summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            int indent = writer.Indent;
            writer.Indent = 0;
            base.RenderContents(writer);
            writer.Indent = indent;
        }
    }

    /// <summary>A panel whose AjaxRequest is an ordinary postback; Alert shows a message on the answer.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadAjaxPanel : WebControl, IPostBackEventHandler
    {
        public RadAjaxPanel() : base(HtmlTextWriterTag.Div) { }

        public event AjaxRequestDelegate AjaxRequest;

        public string LoadingPanelID { get; set; }

        public void Alert(string message)
        {
            Page.ClientScript.RegisterStartupScript(typeof(RadAjaxPanel), UniqueID + "alert",
                "alert('" + (message ?? "").Replace("\\", "\\\\").Replace("'", "\\'") + "');", true);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (AjaxRequest != null) AjaxRequest(this, new AjaxRequestEventArgs(eventArgument));
        }
    }

    /// <summary>A pop-up window; the pages open it with window.open, so it renders nothing.</summary>
    public partial class RadWindow : Control
    {
        public string NavigateUrl { get; set; }
        public string Title { get; set; }
        protected override void Render(HtmlTextWriter writer) { }
    }

    public partial class RadWindowManager : Control
    {
        protected override void Render(HtmlTextWriter writer) { }
    }

    /// <summary>Holds markup with code blocks; renders it as it is.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadCodeBlock : Control
    {
    }

    public partial class GridColumn
    {
        public bool Visible { get; set; } = true;
        public bool AllowSorting { get; set; }
        public TableItemStyle HeaderStyle { get; } = new TableItemStyle();
        public TableItemStyle ItemStyle { get; } = new TableItemStyle();
    }

    public partial class GridColumnCollection
    {
        public void AddAt(int index, GridColumn column)
        {
            Insert(index, column);
        }
    }
}
