// Stand-in for Telerik.Web.UI's time picker, and the tree view's check boxes, selection and nodes
// kept across postbacks: plain HTML forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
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
            if (node.Checkable)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
                writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$c" + path);
                writer.AddAttribute(HtmlTextWriterAttribute.Value, node.Value);
                if (node.Checked) writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
            }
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
