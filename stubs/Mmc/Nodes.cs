// Stand-in for the MMC 3.0 SDK (Microsoft.ManagementConsole): snap-ins, nodes and their
// collections, only the members the snap-in uses. ConsoleWindow (ConsoleWindow.cs) is the host.
using System;
using System.Collections;
using System.Collections.ObjectModel;

namespace Microsoft.ManagementConsole
{
    [Flags]
    public enum StandardVerbs
    {
        None = 0,
        Copy = 1,
        Paste = 2,
        Delete = 4,
        Properties = 8,
        Rename = 16,
        Refresh = 32,
        Print = 64,
    }

    /// <summary>Passed to the snap-in's asynchronous handlers; the host runs them to the end.</summary>
    public class AsyncStatus
    {
        internal AsyncStatus() { }
    }

    /// <summary>Passed to the snap-in's synchronous handlers.</summary>
    public class SyncStatus
    {
        internal SyncStatus() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string snapInGuid)
        {
            SnapInGuid = new Guid(snapInGuid);
        }

        public Guid SnapInGuid { get; private set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }

    public abstract class SnapInBase
    {
        /// <summary>The snap-in being made: nodes built in its constructor reach it before they join the tree.</summary>
        internal static NamespaceSnapInBase Loading;

        private readonly Advanced.Console _console;

        protected SnapInBase()
        {
            _console = new Advanced.Console();
        }

        public Advanced.Console Console
        {
            get { return _console; }
        }
    }

    public abstract class NamespaceSnapInBase : SnapInBase
    {
        private ScopeNode _rootNode;

        protected NamespaceSnapInBase()
        {
            Loading = this;
        }

        public ScopeNode RootNode
        {
            get { return _rootNode; }
            set
            {
                _rootNode = value;
                value.Attach(this, null);
            }
        }
    }

    public class SnapIn : NamespaceSnapInBase
    {
    }

    public abstract class Node
    {
        private string _displayName = "";
        private readonly NodeSubItemDisplayNameCollection _subItems = new NodeSubItemDisplayNameCollection();
        internal NamespaceSnapInBase _snapIn;

        /// <summary>Raised when a shown property changes, so the host redraws the node.</summary>
        internal event EventHandler Changed;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; OnChanged(); }
        }

        public int ImageIndex { get; set; }
        public object Tag { get; set; }
        public StandardVerbs EnabledStandardVerbs { get; set; }

        public NodeSubItemDisplayNameCollection SubItemDisplayNames
        {
            get { return _subItems; }
        }

        public NamespaceSnapInBase SnapIn
        {
            get { return _snapIn ?? SnapInBase.Loading; }
        }

        internal void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    public sealed class NodeSubItemDisplayNameCollection : Collection<string>
    {
        public void AddRange(string[] items)
        {
            foreach (string item in items)
            {
                Add(item);
            }
        }
    }

    public class ScopeNode : Node
    {
        private readonly ScopeNodeCollection _children;
        private readonly ViewDescriptionCollection _viewDescriptions = new ViewDescriptionCollection();
        private readonly ActionsPaneItemCollection _actions = new ActionsPaneItemCollection();

        public ScopeNode()
        {
            _children = new ScopeNodeCollection(this);
        }

        public int SelectedImageIndex { get; set; }
        public string HelpTopic { get; set; }
        public ScopeNode Parent { get; internal set; }

        public ScopeNodeCollection Children
        {
            get { return _children; }
        }

        public ViewDescriptionCollection ViewDescriptions
        {
            get { return _viewDescriptions; }
        }

        public ActionsPaneItemCollection ActionsPaneItems
        {
            get { return _actions; }
        }

        /// <summary>Raised when children are added or removed, so the host redraws the branch.</summary>
        internal event EventHandler ChildrenChanged;

        internal void Attach(NamespaceSnapInBase snapIn, ScopeNode parent)
        {
            _snapIn = snapIn;
            Parent = parent;
            foreach (ScopeNode child in _children)
            {
                child.Attach(snapIn, this);
            }
        }

        internal void OnChildrenChanged()
        {
            if (ChildrenChanged != null)
            {
                ChildrenChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnRefresh(AsyncStatus status)
        {
        }

        protected virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
        }

        protected virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        internal void DoRefresh()
        {
            OnRefresh(new AsyncStatus());
        }

        internal void DoAddPropertyPages(PropertyPageCollection pages)
        {
            OnAddPropertyPages(pages);
        }

        internal void DoAction(Action action)
        {
            OnAction(action, new AsyncStatus());
        }
    }

    public class ResultNode : Node
    {
    }

    public sealed class ScopeNodeCollection : CollectionBase
    {
        private readonly ScopeNode _owner;

        internal ScopeNodeCollection(ScopeNode owner)
        {
            _owner = owner;
        }

        public ScopeNode this[int index]
        {
            get { return (ScopeNode)List[index]; }
        }

        public int Add(ScopeNode node)
        {
            return List.Add(node);
        }

        public void Remove(ScopeNode node)
        {
            List.Remove(node);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((ScopeNode)value).Attach(_owner._snapIn, _owner);
            _owner.OnChildrenChanged();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            _owner.OnChildrenChanged();
        }

        protected override void OnClearComplete()
        {
            _owner.OnChildrenChanged();
        }
    }

    public sealed class ResultNodeCollection : CollectionBase
    {
        /// <summary>Raised when rows are added or removed, so the host shows the list again.</summary>
        internal event EventHandler Changed;

        protected override void OnInsertComplete(int index, object value)
        {
            OnChanged();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            OnChanged();
        }

        protected override void OnClearComplete()
        {
            OnChanged();
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        public ResultNode this[int index]
        {
            get { return (ResultNode)List[index]; }
        }

        public int Add(ResultNode node)
        {
            return List.Add(node);
        }

        public void Remove(ResultNode node)
        {
            List.Remove(node);
        }

        internal void Reorder(Comparison<ResultNode> comparison)
        {
            ((ArrayList)InnerList).Sort(Comparer.Create(comparison));
        }

        private sealed class Comparer : IComparer
        {
            private Comparison<ResultNode> _comparison;

            public static Comparer Create(Comparison<ResultNode> comparison)
            {
                return new Comparer { _comparison = comparison };
            }

            public int Compare(object x, object y)
            {
                return _comparison((ResultNode)x, (ResultNode)y);
            }
        }
    }

    /// <summary>An entry of the actions pane; a click calls the view's or node's OnAction.</summary>
    public class Action
    {
        public Action()
        {
        }

        public Action(string displayName, string description, int imageIndex, object tag)
        {
            DisplayName = displayName;
            Description = description;
            ImageIndex = imageIndex;
            Tag = tag;
        }

        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int ImageIndex { get; set; }
        public object Tag { get; set; }
    }

    public sealed class ActionsPaneItemCollection : CollectionBase
    {
        public Action this[int index]
        {
            get { return (Action)List[index]; }
        }

        public int Add(Action action)
        {
            return List.Add(action);
        }
    }
}
