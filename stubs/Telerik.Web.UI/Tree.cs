// Stand-in for Telerik.Web.UI's tree view: nested lists of links. A click calls the page's
// OnClientNodeClicked function with the vendor's (sender, args) shape: args.get_node().get_value().
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadTreeNodeCollection : List<RadTreeNode>
    {
        private readonly RadTreeNode _owner;
        private readonly RadTreeView _tree;

        internal RadTreeNodeCollection(RadTreeView tree, RadTreeNode owner)
        {
            _tree = tree;
            _owner = owner;
        }

        public new void Add(RadTreeNode node)
        {
            node.ParentNode = _owner;
            node.TreeView = _tree;
            base.Add(node);
        }
    }

    public partial class RadTreeNode
    {
        public RadTreeNode() : this("", "") { }

        public RadTreeNode(string text) : this(text, "") { }

        public RadTreeNode(string text, string value)
        {
            Text = text;
            Value = value;
            Nodes = new RadTreeNodeCollection(null, this);
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string ImageUrl { get; set; }
        public bool Expanded { get; set; }
        public RadTreeNodeCollection Nodes { get; private set; }
        public RadTreeNode ParentNode { get; internal set; }
        private RadTreeView _treeView;

        /// <summary>The tree the node is in, also for nodes below the top level.</summary>
        public RadTreeView TreeView
        {
            get { return _treeView ?? (ParentNode != null ? ParentNode.TreeView : null); }
            internal set { _treeView = value; }
        }

        /// <summary>Takes the node out of its parent's nodes, or the tree's.</summary>
        public void Remove()
        {
            if (ParentNode != null) ParentNode.Nodes.Remove(this);
            else if (TreeView != null) TreeView.Nodes.Remove(this);
        }
    }

    public partial class RadTreeView : WebControl
    {
        public RadTreeView() : base(HtmlTextWriterTag.Div)
        {
            Nodes = new RadTreeNodeCollection(this, null);
        }

        public RadTreeNodeCollection Nodes { get; private set; }

        /// <summary>Name of the client function called on a click.</summary>
        public string OnClientNodeClicked { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(RadTreeView), "click",
                "function __radTreeClick(a, fn) { var n = { get_value: function () { return a.getAttribute('data-value'); }, get_text: function () { return a.innerText; } };\n"
                + "  if (fn && window[fn]) window[fn](null, { get_node: function () { return n; } }); return false; }\n"
                + "function __radTreeToggle(s) { var u = s.parentNode.getElementsByTagName('ul')[0]; if (u) { var o = u.style.display == 'none'; u.style.display = o ? '' : 'none'; s.innerHTML = o ? '-' : '+'; } }\n", true);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "RadTreeView");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            Render(writer, Nodes, true);
        }

        /// <summary>What a node shows before its text besides the image (check boxes).</summary>
        partial void RenderNodeState(HtmlTextWriter writer, RadTreeNode node);

        private void Render(HtmlTextWriter writer, List<RadTreeNode> nodes, bool shown)
        {
            writer.AddStyleAttribute("list-style", "none");
            writer.AddStyleAttribute("padding-left", "1em");
            if (!shown) writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (RadTreeNode node in nodes)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "__radTreeToggle(this)");
                writer.AddStyleAttribute("cursor", "pointer");
                writer.AddStyleAttribute("display", "inline-block");
                writer.AddStyleAttribute("width", "1em");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(node.Nodes.Count == 0 ? "" : node.Expanded ? "-" : "+");
                writer.RenderEndTag();
                if (!string.IsNullOrEmpty(node.ImageUrl))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(node.ImageUrl));
                    writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
                    writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    writer.RenderEndTag();
                }
                RenderNodeState(writer, node);
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                writer.AddAttribute("data-value", node.Value);
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "return __radTreeClick(this, '" + OnClientNodeClicked + "')");
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText(node.Text);
                writer.RenderEndTag();
                if (node.Nodes.Count > 0) Render(writer, node.Nodes, node.Expanded);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }
}
