namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// A list view whose rows are its scope node's children (name and sub-items), sorted by name.
    /// The console shows the view again when the children change.
    /// </summary>
    public class MceListView : MmcListView
    {
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            foreach (ScopeNode child in ScopeNode.Children)
            {
                ResultNode row = new ResultNode();
                row.DisplayName = child.DisplayName;
                foreach (string text in child.SubItemDisplayNames)
                {
                    row.SubItemDisplayNames.Add(text);
                }
                row.Tag = child;
                ResultNodes.Add(row);
            }
            ApplySort();
        }

        public void ApplySort()
        {
            Sort(0, false);
        }
    }
}
