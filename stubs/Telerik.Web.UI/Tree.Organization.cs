// Stand-in for Telerik.Web.UI's tree view, continued: the nodes are kept across postbacks (view
// state), one node can be selected by a click, nodes can carry check boxes, and a node dragged
// onto another posts back and raises NodeDrop. The client script finds the nodes by their order
// in the page (depth first), which is the order the server walks them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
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
        public bool Selected { get; set; }
        public bool Checkable { get; set; } = true;
        public bool Checked { get; set; }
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

    public partial class RadTreeView : IPostBackDataHandler, IPostBackEventHandler
    {
        public event RadTreeViewDragDropEventHandler NodeDrop;

        public bool CheckBoxes { get; set; }
        public bool EnableDragAndDrop { get; set; }

        /// <summary>The first selected node, depth first.</summary>
        public RadTreeNode SelectedNode
        {
            get { return All().Find(n => n.Selected); }
        }

        public RadTreeNode FindNodeByValue(string value)
        {
            return All().Find(n => n.Value == value);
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

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.RegisterRequiresPostBack(this);
        }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), Save(Nodes));
        }

        private static object[] Save(List<RadTreeNode> nodes)
        {
            var saved = new object[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                RadTreeNode n = nodes[i];
                saved[i] = new object[] { n.Text, n.Value, n.ImageUrl, n.Expanded, n.Selected, n.Checkable, n.Checked, n.ContextMenuID, Save(n.Nodes) };
            }
            return saved;
        }

        protected override void LoadViewState(object savedState)
        {
            Pair pair = savedState as Pair;
            if (pair == null) return;
            base.LoadViewState(pair.First);
            Nodes.Clear();
            Load(Nodes, (object[])pair.Second);
        }

        private static void Load(RadTreeNodeCollection nodes, object[] saved)
        {
            foreach (object[] s in saved)
            {
                var n = new RadTreeNode((string)s[0], (string)s[1])
                {
                    ImageUrl = (string)s[2], Expanded = (bool)s[3], Selected = (bool)s[4], Checkable = (bool)s[5], Checked = (bool)s[6], ContextMenuID = (string)s[7],
                };
                nodes.Add(n);
                Load(n.Nodes, (object[])s[8]);
            }
        }

        /// <summary>The selected node's and the ticked nodes' places, as the page's script keeps them.</summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string selected = postCollection[UniqueID + "$selected"];
            string ticked = postCollection[UniqueID + "$checked"];
            List<RadTreeNode> all = All();
            if (selected != null)
            {
                for (int i = 0; i < all.Count; i++) all[i].Selected = selected == i.ToString();
            }
            if (ticked != null)
            {
                var places = new List<string>(ticked.Split(','));
                for (int i = 0; i < all.Count; i++) all[i].Checked = places.Contains(i.ToString());
            }
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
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
            List<RadTreeNode> all = All();
            var ticked = new List<string>();
            var checkable = new StringBuilder();
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].Checked) ticked.Add(i.ToString());
                checkable.Append(CheckBoxes && all[i].Checkable ? (all[i].Checked ? "2" : "1") : "0");
            }
            RadTreeNode selected = SelectedNode;
            writer.Write("<input type=\"hidden\" id=\"{0}_selected\" name=\"{1}$selected\" value=\"{2}\" />", ClientID, UniqueID, selected == null ? "" : all.IndexOf(selected).ToString());
            writer.Write("<input type=\"hidden\" id=\"{0}_checked\" name=\"{1}$checked\" value=\"{2}\" />", ClientID, UniqueID, string.Join(",", ticked));
            writer.Write("<script type=\"text/javascript\">__radTreeInit('{0}', '{1}', '{2}', {3});</script>", ClientID, UniqueID, checkable, EnableDragAndDrop ? "true" : "false");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Page.ClientScript.GetPostBackEventReference(this, "");
            Page.ClientScript.RegisterClientScriptBlock(typeof(RadTreeView), "state",
                "function __radTreeInit(id, uid, checkable, drag) {\n"
                + "  var t = document.getElementById(id), sel = document.getElementById(id + '_selected'), chk = document.getElementById(id + '_checked');\n"
                + "  var as = t.querySelectorAll('a[data-value]');\n"
                + "  function mark() { for (var j = 0; j < as.length; j++) as[j].style.fontWeight = sel.value == '' + j ? 'bold' : ''; }\n"
                + "  function ticks() { var v = []; for (var j = 0; j < as.length; j++) if (as[j].__box && as[j].__box.checked) v.push(j); chk.value = v.join(','); }\n"
                + "  for (var i = 0; i < as.length; i++) (function (a, i) {\n"
                + "    a.__place = i; var click = a.onclick; a.onclick = function () { sel.value = '' + i; mark(); return click.call(a); };\n"
                + "    if (checkable.charAt(i) != '0') { var b = document.createElement('input'); b.type = 'checkbox'; b.checked = checkable.charAt(i) == '2';\n"
                + "      b.setAttribute('data-value', a.getAttribute('data-value')); b.onclick = ticks; a.__box = b; a.parentNode.insertBefore(b, a); }\n"
                + "    if (drag) { a.draggable = true; a.ondragstart = function (e) { e.dataTransfer.setData('text', '' + i); };\n"
                + "      a.ondragover = function (e) { e.preventDefault(); };\n"
                + "      a.ondrop = function (e) { e.preventDefault(); __doPostBack(uid, 'drop:' + e.dataTransfer.getData('text') + ':' + i); }; }\n"
                + "  })(as[i], i);\n"
                + "  mark();\n"
                + "}\n", true);
        }
    }
}
