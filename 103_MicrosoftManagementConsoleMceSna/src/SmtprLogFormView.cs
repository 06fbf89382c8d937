using System;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>The SMTP receive log's view; the node's Refresh verb reads the page again.</summary>
    internal class SmtprLogFormView : FormView
    {
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            ((SmtprLogNode)ScopeNode).Refresh += OnNodeRefresh;
        }

        protected override void OnShutdown(SyncStatus status)
        {
            ((SmtprLogNode)ScopeNode).Refresh -= OnNodeRefresh;
            base.OnShutdown(status);
        }

        private void OnNodeRefresh(object sender, EventArgs e)
        {
            ((SmtprLogControl)Control).RefreshData();
        }
    }
}
