// Stand-in for Telerik.Web.UI's tree view, continued: without check boxes a click selects a
// node (kept in a hidden field and posted back), nodes may be not checkable, and with
// EnableDragAndDrop a node dragged onto another posts back and raises NodeDrop. The client script
// finds the nodes by their order in the page (depth first), which is the order the server walks.
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public partial class RadTreeNodeCollection
    {
        public new void Insert(int index, RadTreeNode node)
        {
            node.ParentNode = _owner;
            node.TreeView = _tree;
            base.Insert(index, node);
        }
    }

    public partial class RadTreeNode
    {
        public bool Checkable { get; set; } = true;
        public string ContextMenuID { get; set; }

        /// <summary>The node above, or null at the top.</summary>
        public RadTreeNode Parent
        {
            get { return ParentNode; }
        }

        /// <summary>The next node of the same parent, or null.</summary>
        public RadTreeNode Next
        {
            get
            {
                List<RadTreeNode> siblings = ParentNode != null ? ParentNode.Nodes : TreeView != null ? TreeView.Nodes : null;
                int i = siblings == null ? -1 : siblings.IndexOf(this);
                return i >= 0 && i + 1 < siblings.Count ? siblings[i + 1] : null;
            }
        }
    }

    public partial class RadTreeNodeDragDropEventArgs : EventArgs
    {
        public RadTreeNode SourceDragNode { get; set; }
        public RadTreeNode DestDragNode { get; set; }
    }

    public delegate void RadTreeViewDragDropEventHandler(object sender, RadTreeNodeDragDropEventArgs e);

    public partial class RadTreeView : IPostBackEventHandler
    {
        public event RadTreeViewDragDropEventHandler NodeDrop;

        public bool EnableDragAndDrop { get; set; }

        public RadTreeNode FindNodeByValue(string value)
        {
            return Find(Nodes, n => n.Value == value);
        }

        /// <summary>Every node, depth first, as the page shows them.</summary>
        private List<RadTreeNode> All()
        {
            var all = new List<RadTreeNode>();
            AddAll(all, Nodes);
            return all;
        }

        private static void AddAll(List<RadTreeNode> all, List<RadTreeNode> nodes)
        {
            foreach (RadTreeNode node in nodes)
            {
                all.Add(node);
                AddAll(all, node.Nodes);
            }
        }

        /// <summary>The node the user clicked last (check box trees select with their radio buttons).</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string selected = Page.IsPostBack && !CheckBoxes ? Page.Request.Form[UniqueID + "$selected"] : null;
            if (selected != null)
            {
                List<RadTreeNode> all = All();
                for (int i = 0; i < all.Count; i++) all[i].Selected = selected == i.ToString();
            }
            Page.ClientScript.GetPostBackEventReference(this, "");
            Page.ClientScript.RegisterClientScriptBlock(typeof(RadTreeView), "state",
                "function __radTreeInit(id, uid, drag) {\n"
                + "  var t = document.getElementById(id), sel = document.getElementById(id + '_selected');\n"
                + "  var as = t.querySelectorAll('a[data-value]');\n"
                + "  function mark() { for (var j = 0; j < as.length; j++) as[j].style.fontWeight = sel.value == '' + j ? 'bold' : ''; }\n"
                + "  for (var i = 0; i < as.length; i++) (function (a, i) {\n"
                + "    var click = a.onclick; a.onclick = function () { sel.value = '' + i; mark(); return click.call(a); };\n"
                + "    if (drag) { a.draggable = true; a.ondragstart = function (e) { e.dataTransfer.setData('text', '' + i); };\n"
                + "      a.ondragover = function (e) { e.preventDefault(); };\n"
                + "      a.ondrop = function (e) { e.preventDefault(); __doPostBack(uid, 'drop:' + e.dataTransfer.getData('text') + ':' + i); }; }\n"
                + "  })(as[i], i);\n"
                + "  mark();\n"
                + "}\n", true);
        }

        /// <summary>"drop:source:destination", node places depth first.</summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            string[] args = eventArgument.Split(':');
            List<RadTreeNode> all = All();
            int source, dest;
            if (args.Length == 3 && args[0] == "drop" && int.TryParse(args[1], out source) && int.TryParse(args[2], out dest)
                && source >= 0 && source < all.Count && dest >= 0 && dest < all.Count && NodeDrop != null)
            {
                NodeDrop(this, new RadTreeNodeDragDropEventArgs { SourceDragNode = all[source], DestDragNode = all[dest] });
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (CheckBoxes) return;
            RadTreeNode selected = SelectedNode;
            writer.Write("<input type=\"hidden\" id=\"{0}_selected\" name=\"{1}$selected\" value=\"{2}\" />", ClientID, UniqueID, selected == null ? "" : All().IndexOf(selected).ToString());
            writer.Write("<script type=\"text/javascript\">__radTreeInit('{0}', '{1}', {2});</script>", ClientID, UniqueID, EnableDragAndDrop ? "true" : "false");
        }
    }
}
