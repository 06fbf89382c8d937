using System;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>The root's overview; the root's Refresh verb reloads it.</summary>
    internal class OverallFormView : FormView
    {
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            ((MceSnapinRoot)ScopeNode).Refresh += OnRootRefresh;
        }

        protected override void OnShutdown(SyncStatus status)
        {
            ((MceSnapinRoot)ScopeNode).Refresh -= OnRootRefresh;
            base.OnShutdown(status);
        }

        private void OnRootRefresh(object sender, EventArgs e)
        {
            ((OverallControl)Control).RefreshData();
        }
    }
}
