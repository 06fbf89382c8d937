// Stand-in for Telerik.Web.UI's tab strip, multi-page, AJAX panel and time picker, and the tree
// view's check boxes, selection and nodes kept across postbacks: plain HTML forms and a few lines
// of script. The tab strip shows one page view of its multi-page at a time; the choice is posted
// back in a hidden field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>A part of the page updated by AJAX in the vendor's product; here a plain block posted back whole.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadAjaxPanel : WebControl
    {
        public RadAjaxPanel() : base(HtmlTextWriterTag.Div) { }
    }

    [ParseChildren(false), PersistChildren(true)]
    public partial class RadTab : WebControl
    {
        public RadTab() : base(HtmlTextWriterTag.A) { }

        public string Text { get; set; } = "";
    }

    /// <summary>Links, one a tab (RadTab children), each showing the page view of the same index.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadTabStrip : WebControl
    {
        public RadTabStrip() : base(HtmlTextWriterTag.Div) { }

        public string MultiPageID { get; set; } = "";

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(RadTabStrip), "tabs",
                "function __radTab(strip, mp, i) { var v = document.getElementById(mp), n = 0;\n"
                + "  if (v) { for (var c = v.firstChild; c; c = c.nextSibling) if (c.nodeType == 1 && c.tagName == 'DIV') c.style.display = (n++ == i) ? '' : 'none';\n"
                + "    document.getElementById(mp + '_sel').value = i; }\n"
                + "  var t = document.getElementById(strip).getElementsByTagName('a'); for (var k = 0; k < t.length; k++) t[k].style.fontWeight = k == i ? 'bold' : '';\n"
                + "  return false; }\n", true);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RadMultiPage pages = NamingContainer.FindControl(MultiPageID) as RadMultiPage;
            int index = 0;
            foreach (Control c in Controls)
            {
                RadTab tab = c as RadTab;
                if (tab == null) continue;
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format("return __radTab('{0}', '{1}', {2})",
                    ClientID, pages == null ? "" : pages.ClientID, index));
                writer.AddStyleAttribute("margin-right", "1.5em");
                if (pages != null && pages.SelectedIndex == index) writer.AddStyleAttribute("font-weight", "bold");
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText(tab.Text);
                writer.RenderEndTag();
                index++;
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

    /// <summary>Page views (RadPageView children), the selected one shown.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadMultiPage : WebControl, IPostBackDataHandler
    {
        public RadMultiPage() : base(HtmlTextWriterTag.Div) { }

        public int SelectedIndex
        {
            get { return (int?)ViewState["SelectedIndex"] ?? 0; }
            set { ViewState["SelectedIndex"] = value; }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int index;
            if (int.TryParse(postCollection[postDataKey], out index)) SelectedIndex = index;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_sel");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedIndex.ToString(CultureInfo.InvariantCulture));
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            int index = 0;
            foreach (Control c in Controls)
            {
                RadPageView view = c as RadPageView;
                if (view == null) continue;
                view.Style["display"] = index++ == SelectedIndex ? "" : "none";
            }
            base.RenderContents(writer);
        }
    }

    /// <summary>A time of day, typed as HH:mm; the date part is today.</summary>
    public partial class RadTimePicker : WebControl, IPostBackDataHandler
    {
        public RadTimePicker() : base(HtmlTextWriterTag.Input) { }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)ViewState["SelectedDate"]; }
            set { ViewState["SelectedDate"] = value; }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            TimeSpan time;
            string text = (postCollection[postDataKey] ?? "").Trim();
            SelectedDate = TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out time) ? DateTime.Today.Add(time) : (DateTime?)null;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "time");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate.HasValue ? SelectedDate.Value.ToString("HH:mm", CultureInfo.InvariantCulture) : "");
        }
    }

    public partial class RadTreeNode
    {
        public bool Checked { get; set; }
        public bool Selected { get; set; }
    }

    /// <summary>
    /// The tree keeps its nodes in the view state. With CheckBoxes each node has a check box and a
    /// radio button that selects it.
    /// </summary>
    public partial class RadTreeView : IPostBackDataHandler
    {
        public bool CheckBoxes { get; set; }

        public RadTreeNode SelectedNode
        {
            get { return Find(Nodes, n => n.Selected); }
        }

        private static RadTreeNode Find(List<RadTreeNode> nodes, Predicate<RadTreeNode> match)
        {
            foreach (RadTreeNode node in nodes)
            {
                if (match(node)) return node;
                RadTreeNode found = Find(node.Nodes, match);
                if (found != null) return found;
            }
            return null;
        }

        private static string Path(RadTreeNode node)
        {
            List<RadTreeNode> siblings = node.ParentNode != null ? node.ParentNode.Nodes : (List<RadTreeNode>)node.TreeView.Nodes;
            string index = siblings.IndexOf(node).ToString(CultureInfo.InvariantCulture);
            return node.ParentNode == null ? index : Path(node.ParentNode) + "." + index;
        }

        partial void RenderNodeState(HtmlTextWriter writer, RadTreeNode node)
        {
            if (!CheckBoxes) return;
            string path = Path(node);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$c" + path);
            if (node.Checked) writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, path);
            writer.AddAttribute(HtmlTextWriterAttribute.Title, "select");
            if (node.Selected) writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (CheckBoxes) LoadState(Nodes, postCollection);
            return false;
        }

        private void LoadState(List<RadTreeNode> nodes, NameValueCollection post)
        {
            foreach (RadTreeNode node in nodes)
            {
                string path = Path(node);
                node.Checked = post[UniqueID + "$c" + path] != null;
                node.Selected = post[UniqueID] == path;
                LoadState(node.Nodes, post);
            }
        }

        public void RaisePostDataChangedEvent() { }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), Save(Nodes));
        }

        protected override void LoadViewState(object savedState)
        {
            Pair pair = (Pair)savedState;
            base.LoadViewState(pair.First);
            Nodes.Clear();
            Load(Nodes, (ArrayList)pair.Second);
        }

        private static ArrayList Save(List<RadTreeNode> nodes)
        {
            ArrayList list = new ArrayList();
            foreach (RadTreeNode n in nodes)
            {
                list.Add(new object[] { n.Text, n.Value, n.ImageUrl, n.Expanded, n.Checked, n.Selected, Save(n.Nodes) });
            }
            return list;
        }

        private static void Load(RadTreeNodeCollection nodes, ArrayList list)
        {
            foreach (object[] s in list)
            {
                RadTreeNode n = new RadTreeNode((string)s[0], (string)s[1])
                {
                    ImageUrl = (string)s[2], Expanded = (bool)s[3], Checked = (bool)s[4], Selected = (bool)s[5],
                };
                nodes.Add(n);
                Load(n.Nodes, (ArrayList)s[6]);
            }
        }
    }
}
