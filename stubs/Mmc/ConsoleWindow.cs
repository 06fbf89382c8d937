// Stand-in for the MMC host's console window: the scope tree, the view of the selected node,
// the actions pane with the Refresh and Properties verbs, property sheets and the console's
// dialogs, all in one WinForms window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    public class ConsoleWindow : Form
    {
        private readonly NamespaceSnapInBase _snapIn;
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Left, Width = 260, HideSelection = false };
        private readonly Panel _viewPane = new Panel { Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel _actionsPane = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 200, FlowDirection = FlowDirection.TopDown, WrapContents = false, BorderStyle = BorderStyle.FixedSingle };
        private ScopeNode _node;
        private View _view;
        private ListView _list;
        private int _busy;
        private bool _reshow;
        private bool _refill;

        public ConsoleWindow(NamespaceSnapInBase snapIn)
        {
            _snapIn = snapIn;
            snapIn.Console.Owner = this;
            object[] settings = snapIn.GetType().GetCustomAttributes(typeof(SnapInSettingsAttribute), false);
            Text = settings.Length > 0 ? ((SnapInSettingsAttribute)settings[0]).DisplayName : "Console";
            Size = new Size(1100, 700);
            Controls.Add(_viewPane);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(_tree);
            Controls.Add(_actionsPane);
            _tree.AfterSelect += (s, e) => ShowNode((ScopeNode)e.Node.Tag);
            _tree.Nodes.Add(MakeTreeNode(snapIn.RootNode));
            _tree.Nodes[0].Expand();
            _tree.SelectedNode = _tree.Nodes[0];
        }

        public TreeView Tree
        {
            get { return _tree; }
        }

        /// <summary>The view of the selected node (null for a node without one).</summary>
        public View CurrentView
        {
            get { return _view; }
        }

        /// <summary>The rows of the current list view (null when the view is no list).</summary>
        public ListView ResultList
        {
            get { return _list; }
        }

        public Control ActionsPane
        {
            get { return _actionsPane; }
        }

        private TreeNode MakeTreeNode(ScopeNode node)
        {
            TreeNode item = new TreeNode(node.DisplayName) { Tag = node };
            foreach (ScopeNode child in node.Children)
            {
                item.Nodes.Add(MakeTreeNode(child));
            }
            node.ChildrenChanged += (s, e) => ChildrenChanged(item);
            node.Changed += (s, e) => item.Text = node.DisplayName;
            return item;
        }

        private void ChildrenChanged(TreeNode item)
        {
            ScopeNode node = (ScopeNode)item.Tag;
            item.Nodes.Clear();
            foreach (ScopeNode child in node.Children)
            {
                item.Nodes.Add(MakeTreeNode(child));
            }
            if (node == _node)
            {
                // The view shows the node's children: it is made again once the snap-in's work ends.
                _reshow = true;
                if (_busy == 0)
                {
                    ShowNode(_node);
                }
            }
        }

        /// <summary>Runs a call into the snap-in, then shows the view again if the node's children changed.</summary>
        private void Run(MethodInvoker call)
        {
            _busy++;
            try
            {
                call();
            }
            finally
            {
                _busy--;
            }
            if (_busy == 0 && _reshow)
            {
                ShowNode(_node);
            }
            else if (_busy == 0 && _refill && _list != null)
            {
                // The list view's rows changed (e.g. after an action): show them again.
                _refill = false;
                FillList((MmcListView)_view);
            }
        }

        private void ShowNode(ScopeNode node)
        {
            if (_view != null)
            {
                _view.DoShutdown();
            }
            _viewPane.Controls.Clear();
            _node = node;
            _view = null;
            _list = null;
            _reshow = false;
            if (node.ViewDescriptions.Count > 0)
            {
                ViewDescription description = node.ViewDescriptions[node.ViewDescriptions.DefaultIndex];
                Run(() => _viewPane.Controls.Add(MakeView(node, description)));
                _reshow = false;
            }
            ShowActions();
        }

        private Control MakeView(ScopeNode node, ViewDescription description)
        {
            MessageViewDescription message = description as MessageViewDescription;
            if (message != null)
            {
                Label title = new Label { Text = message.Title, Dock = DockStyle.Top, Height = 32, Font = new Font(Font.FontFamily, 12, FontStyle.Bold) };
                Label body = new Label { Text = message.BodyText, Dock = DockStyle.Fill };
                Panel panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12) };
                panel.Controls.Add(body);
                panel.Controls.Add(title);
                return panel;
            }
            _view = (View)Activator.CreateInstance(description.ViewType, true);
            _view.ScopeNode = node;
            FormViewDescription form = description as FormViewDescription;
            if (form != null)
            {
                FormView formView = (FormView)_view;
                formView.Control = (Control)Activator.CreateInstance(form.ControlType, true);
                formView.Control.Dock = DockStyle.Fill;
                IFormViewControl control = formView.Control as IFormViewControl;
                if (control != null)
                {
                    control.Initialize(formView);
                }
                _view.DoInitialize();
                return formView.Control;
            }
            MmcListView listView = (MmcListView)_view;
            listView.Options = ((MmcListViewDescription)description).Options;
            _view.DoInitialize();
            _list = new ListView { Dock = DockStyle.Fill, FullRowSelect = true, HideSelection = false };
            _list.MultiSelect = (listView.Options & MmcListViewOptions.SingleSelect) == 0;
            _list.View = listView.Mode == MmcListViewMode.Report ? System.Windows.Forms.View.Details : System.Windows.Forms.View.LargeIcon;
            FillList(listView);
            listView.ResultNodes.Changed += (s, e) => _refill = _view == listView;
            _list.SelectedIndexChanged += (s, e) =>
            {
                List<Node> selected = new List<Node>();
                foreach (ListViewItem item in _list.SelectedItems)
                {
                    selected.Add((Node)item.Tag);
                }
                Run(() => listView.DoSelectionChanged(selected));
                ShowActions();
            };
            return _list;
        }

        private void FillList(MmcListView listView)
        {
            _list.Columns.Clear();
            _list.Items.Clear();
            foreach (MmcListViewColumn column in listView.Columns)
            {
                HorizontalAlignment align = column.Format == MmcListViewColumnFormat.Centered ? HorizontalAlignment.Center
                    : column.Format == MmcListViewColumnFormat.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                _list.Columns.Add(column.Title, column.Width, align);
            }
            List<Node> rows = new List<Node>();
            if ((listView.Options & MmcListViewOptions.ExcludeScopeNodes) == 0)
            {
                foreach (ScopeNode child in listView.ScopeNode.Children)
                {
                    rows.Add(child);
                }
            }
            foreach (ResultNode result in listView.ResultNodes)
            {
                rows.Add(result);
            }
            foreach (Node row in rows)
            {
                ListViewItem item = new ListViewItem(row.DisplayName) { Tag = row };
                for (int i = 1; i < listView.Columns.Count; i++)
                {
                    item.SubItems.Add(MmcListView.Text(row, i));
                }
                _list.Items.Add(item);
            }
        }

        /// <summary>The actions pane: the node's and the view's actions, then the enabled verbs.</summary>
        private void ShowActions()
        {
            _actionsPane.Controls.Clear();
            _actionsPane.Controls.Add(new Label { Text = _node.DisplayName, Font = new Font(Font, FontStyle.Bold), AutoSize = true });
            foreach (Action action in _node.ActionsPaneItems)
            {
                AddAction(action.DisplayName, () => _node.DoAction(action));
            }
            if (_view != null)
            {
                foreach (Action action in _view.ActionsPaneItems)
                {
                    View view = _view;
                    AddAction(action.DisplayName, () => view.DoAction(action));
                }
            }
            if ((_node.EnabledStandardVerbs & StandardVerbs.Refresh) != 0)
            {
                AddAction("Refresh", RefreshNode);
            }
            if ((_node.EnabledStandardVerbs & StandardVerbs.Properties) != 0)
            {
                AddAction("Properties", ShowProperties);
            }
        }

        private void AddAction(string text, MethodInvoker call)
        {
            Button button = new Button { Text = text, Width = 180, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft };
            button.Click += (s, e) => Run(call);
            _actionsPane.Controls.Add(button);
        }

        /// <summary>The Refresh verb: the node reloads, and a list or message view shows it again.</summary>
        public void RefreshNode()
        {
            Run(_node.DoRefresh);
            MmcListView listView = _view as MmcListView;
            if (listView != null && _list != null)
            {
                FillList(listView);
            }
            else if (_view == null)
            {
                // A message view shows the node's description, which its refresh may have replaced.
                ShowNode(_node);
            }
        }

        /// <summary>The Properties verb: a sheet with a tab per page the node adds.</summary>
        public void ShowProperties()
        {
            PropertyPageCollection pages = new PropertyPageCollection();
            _node.DoAddPropertyPages(pages);
            if (pages.Count == 0)
            {
                return;
            }
            using (Form sheet = new Form { Text = _node.DisplayName + " Properties", Size = new Size(520, 560), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                foreach (PropertyPage page in pages)
                {
                    TabPage tab = new TabPage(page.Title);
                    if (page.Control != null)
                    {
                        page.Control.Dock = DockStyle.Fill;
                        tab.Controls.Add(page.Control);
                    }
                    tabs.TabPages.Add(tab);
                }
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                Button apply = new Button { Text = "Apply" };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                Button ok = new Button { Text = "OK" };
                apply.Click += (s, e) => { foreach (PropertyPage page in pages) { if (!page.DoApply()) return; } };
                ok.Click += (s, e) =>
                {
                    foreach (PropertyPage page in pages)
                    {
                        if (!page.DoOK()) return;
                    }
                    sheet.DialogResult = DialogResult.OK;
                };
                cancel.Click += (s, e) => { foreach (PropertyPage page in pages) page.DoCancel(); };
                buttons.Controls.AddRange(new Control[] { apply, cancel, ok });
                sheet.Controls.Add(tabs);
                sheet.Controls.Add(buttons);
                sheet.CancelButton = cancel;
                sheet.ShowDialog(this);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_view != null)
            {
                _view.DoShutdown();
                _view = null;
            }
            base.OnFormClosed(e);
        }
    }
}
