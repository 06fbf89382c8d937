// Stand-in for the MMC 3.0 SDK (Microsoft.ManagementConsole): view descriptions, views, list
// views, property pages and the console's dialogs, only the members the snap-in uses.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    [Flags]
    public enum MmcListViewOptions
    {
        None = 0,
        SingleSelect = 1,
        HideSelection = 2,
        ExcludeScopeNodes = 4,
        DisableUserInitiatedSort = 8,
    }

    public enum MmcListViewMode
    {
        LargeIcon = 0,
        SmallIcon = 1,
        List = 2,
        Report = 3,
    }

    public enum MmcListViewColumnFormat
    {
        Left = 0,
        Right = 1,
        Centered = 2,
    }

    public enum MessageViewIcon
    {
        None = 0,
        Error = 1,
        Question = 2,
        Warning = 3,
        Information = 4,
    }

    public abstract class ViewDescription
    {
        public string DisplayName { get; set; }
        public Type ViewType { get; set; }
    }

    public class FormViewDescription : ViewDescription
    {
        public Type ControlType { get; set; }
    }

    public class MmcListViewDescription : ViewDescription
    {
        public MmcListViewOptions Options { get; set; }
    }

    public class MessageViewDescription : ViewDescription
    {
        public string Title { get; set; }
        public string BodyText { get; set; }
        public MessageViewIcon IconId { get; set; }
    }

    public sealed class ViewDescriptionCollection : CollectionBase
    {
        public int DefaultIndex { get; set; }

        public ViewDescription this[int index]
        {
            get { return (ViewDescription)List[index]; }
        }

        public int Add(ViewDescription description)
        {
            return List.Add(description);
        }
    }

    public abstract class View
    {
        private readonly ActionsPaneItemCollection _actions = new ActionsPaneItemCollection();

        public ScopeNode ScopeNode { get; internal set; }

        public NamespaceSnapInBase SnapIn
        {
            get { return ScopeNode.SnapIn; }
        }

        public ActionsPaneItemCollection ActionsPaneItems
        {
            get { return _actions; }
        }

        public string DescriptionBarText { get; set; }

        protected virtual void OnInitialize(AsyncStatus status)
        {
        }

        protected virtual void OnShutdown(SyncStatus status)
        {
        }

        protected virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        internal void DoInitialize()
        {
            OnInitialize(new AsyncStatus());
        }

        internal void DoShutdown()
        {
            OnShutdown(new SyncStatus());
        }

        internal void DoAction(Action action)
        {
            OnAction(action, new AsyncStatus());
        }
    }

    public interface IFormViewControl
    {
        void Initialize(FormView view);
    }

    public class FormView : View
    {
        public Control Control { get; internal set; }
    }

    public class MmcListViewColumn
    {
        public MmcListViewColumn()
        {
        }

        public MmcListViewColumn(string title, int width)
            : this(title, width, MmcListViewColumnFormat.Left)
        {
        }

        public MmcListViewColumn(string title, int width, MmcListViewColumnFormat format)
        {
            Title = title;
            Width = width;
            Format = format;
        }

        public string Title { get; set; }
        public int Width { get; private set; }
        public MmcListViewColumnFormat Format { get; private set; }

        public void SetWidth(int width)
        {
            Width = width;
        }
    }

    public sealed class MmcListViewColumnCollection : CollectionBase
    {
        public MmcListViewColumn this[int index]
        {
            get { return (MmcListViewColumn)List[index]; }
        }

        public int Add(MmcListViewColumn column)
        {
            return List.Add(column);
        }
    }

    public sealed class SelectedNodeCollection : CollectionBase
    {
        public Node this[int index]
        {
            get { return (Node)List[index]; }
        }

        internal void Add(Node node)
        {
            List.Add(node);
        }
    }

    /// <summary>Data a snap-in shares with other snap-ins about a selection (none here).</summary>
    public class WritableSharedData
    {
    }

    /// <summary>What the view's selection offers: its key, verbs, help topic and actions.</summary>
    public class SelectionData
    {
        private readonly ActionsPaneItemCollection _actions = new ActionsPaneItemCollection();

        public object SelectionObject { get; private set; }
        public bool IsMultipleSelection { get; private set; }
        public StandardVerbs EnabledStandardVerbs { get; set; }
        public string HelpTopic { get; set; }

        public ActionsPaneItemCollection ActionsPaneItems
        {
            get { return _actions; }
        }

        public void Update(object selectionObject, bool isMultipleSelection, Guid[] nodeTypes, WritableSharedData sharedData)
        {
            SelectionObject = selectionObject;
            IsMultipleSelection = isMultipleSelection;
        }

        public void Clear()
        {
            SelectionObject = null;
            IsMultipleSelection = false;
            EnabledStandardVerbs = StandardVerbs.None;
            HelpTopic = null;
            _actions.Clear();
        }
    }

    public class MmcListView : View
    {
        private readonly MmcListViewColumnCollection _columns = new MmcListViewColumnCollection();
        private readonly ResultNodeCollection _resultNodes = new ResultNodeCollection();
        private readonly SelectedNodeCollection _selectedNodes = new SelectedNodeCollection();
        private readonly SelectionData _selectionData = new SelectionData();

        public MmcListView()
        {
            // The console gives every list view its first column, which the snap-in renames.
            _columns.Add(new MmcListViewColumn("Name", 150));
        }

        public MmcListViewColumnCollection Columns
        {
            get { return _columns; }
        }

        public ResultNodeCollection ResultNodes
        {
            get { return _resultNodes; }
        }

        public SelectedNodeCollection SelectedNodes
        {
            get { return _selectedNodes; }
        }

        public SelectionData SelectionData
        {
            get { return _selectionData; }
        }

        public MmcListViewMode Mode { get; set; }
        public MmcListViewOptions Options { get; internal set; }

        /// <summary>Orders the result nodes by a column's text (0 is the display name).</summary>
        public void Sort(int columnIndex, bool descending)
        {
            _resultNodes.Reorder((a, b) => (descending ? -1 : 1) * string.Compare(Text(a, columnIndex), Text(b, columnIndex), StringComparison.CurrentCultureIgnoreCase));
        }

        internal static string Text(Node node, int column)
        {
            if (column == 0)
            {
                return node.DisplayName;
            }
            return column <= node.SubItemDisplayNames.Count ? node.SubItemDisplayNames[column - 1] : "";
        }

        protected virtual void OnSelectionChanged(SyncStatus status)
        {
        }

        internal void DoSelectionChanged(IEnumerable nodes)
        {
            _selectedNodes.Clear();
            foreach (Node node in nodes)
            {
                _selectedNodes.Add(node);
            }
            OnSelectionChanged(new SyncStatus());
        }
    }

    public class PropertyPage
    {
        public string Title { get; set; }
        public Control Control { get; set; }
        public bool Dirty { get; set; }
        public string HelpTopic { get; set; }

        /// <summary>Apply: the changes are saved; false keeps the sheet open.</summary>
        protected virtual bool OnApply()
        {
            return true;
        }

        /// <summary>OK: the changes are saved and the sheet closes; false keeps it open.</summary>
        protected virtual bool OnOK()
        {
            return OnApply();
        }

        protected virtual void OnCancel()
        {
        }

        internal bool DoApply()
        {
            return OnApply();
        }

        internal bool DoOK()
        {
            return OnOK();
        }

        internal void DoCancel()
        {
            OnCancel();
        }
    }

    public sealed class PropertyPageCollection : CollectionBase
    {
        public PropertyPage this[int index]
        {
            get { return (PropertyPage)List[index]; }
        }

        public int Add(PropertyPage page)
        {
            return List.Add(page);
        }
    }
}

namespace Microsoft.ManagementConsole.Advanced
{
    public class MessageBoxParameters
    {
        public MessageBoxParameters()
        {
            Caption = "";
            Text = "";
            Buttons = MessageBoxButtons.OK;
            Icon = MessageBoxIcon.None;
        }

        public string Caption { get; set; }
        public string Text { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public MessageBoxIcon Icon { get; set; }
    }

    /// <summary>The console's modal dialogs, owned by the console window when there is one.</summary>
    public class Console
    {
        internal IWin32Window Owner { get; set; }

        internal Console()
        {
        }

        public DialogResult ShowDialog(Form form)
        {
            return form.ShowDialog(Owner);
        }

        public DialogResult ShowDialog(MessageBoxParameters parameters)
        {
            return MessageBox.Show(Owner, parameters.Text, parameters.Caption, parameters.Buttons, parameters.Icon);
        }

        public DialogResult ShowDialog(CommonDialog dialog)
        {
            return dialog.ShowDialog(Owner);
        }
    }
}
