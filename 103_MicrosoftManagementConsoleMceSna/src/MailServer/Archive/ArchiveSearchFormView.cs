/*
 * Hosts the archive search control in a console form view and keeps it current. On initialize it
 * takes the control, subscribes to the scope node's Refresh event and loads data once; shutdown
 * unsubscribes.
 */
using Microsoft.ManagementConsole;


namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
  internal class ArchiveSearchFormView : FormView
  {
    private ArchiveSearchControl _control;


    public ArchiveSearchFormView()
    {
    }

    protected override void OnInitialize(AsyncStatus status)
    {
      base.OnInitialize(status);
      // The cast relies on the node's view description naming ArchiveSearchControl as ControlType,
      // as ArchiveSearchNode does.
      _control = (ArchiveSearchControl)this.Control;
      ((ArchiveSearchNode)this.ScopeNode).Refresh += new System.EventHandler(ArchiveSearchFormView_OnRefresh);
      Refresh();
    }

    protected override void OnShutdown(SyncStatus status)
    {
      base.OnShutdown(status);
      ((ArchiveSearchNode)this.ScopeNode).Refresh -= new System.EventHandler(ArchiveSearchFormView_OnRefresh);
    }

    protected void Refresh()
    {
      _control.RefreshData();
    }

    private void ArchiveSearchFormView_OnRefresh(object sender, System.EventArgs e)
    {
      Refresh();
    }
  }
}
