/*
 * Sets up the report-style list view for the domain scope node. Initialization builds eight
 * columns, adds a new-domain action and, on newer schemas, a password policy action, then
 * subscribes to the node's Refresh event. Each refresh then re-applies the current sort, and
 * shutdown removes that subscription. Actions are routed by their string tag to the domain root
 * node.
 */
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

namespace Microsoft.ManagementConsole.MceSnapin
{
  internal class DomainListView : MceListView
  {
    public DomainListView()
    {
    }

    protected override void OnInitialize(AsyncStatus status)
    {
      base.OnInitialize(status);
      // The column at index 0 is retitled and resized rather than added, so the remaining columns
      // follow it in the order added here.
      this.Columns[0].Title = Resource1.DomainColumn1;
      this.Columns[0].SetWidth(200);
      this.Columns.Add(new MmcListViewColumn(Resource1.DomainColumn2, 150));
      this.Columns.Add(new MmcListViewColumn(Resource1.DomainColumn3, 100, MmcListViewColumnFormat.Centered));
      this.Columns.Add(new MmcListViewColumn(Resource1.DomainColumn4, 100, MmcListViewColumnFormat.Centered));
      this.Columns.Add(new MmcListViewColumn(Resource1.DomainColumn8, 100, MmcListViewColumnFormat.Centered));
      this.Columns.Add(new MmcListViewColumn(Resource1.DomainColumn5, 100, MmcListViewColumnFormat.Centered));
      this.Columns.Add(new MmcListViewColumn(Resource1.DomainColumn6, 100, MmcListViewColumnFormat.Centered));
      this.Columns.Add(new MmcListViewColumn(Resource1.DomainColumn7, 100, MmcListViewColumnFormat.Centered));
      this.Mode = MmcListViewMode.Report;
      this.ActionsPaneItems.Add(
          new Action(Resource1.NewDomain,
                     Resource1.NewDomainDesc,
                     3,
                     "NewDomain"));
      // The password policy action only exists when GlobalConfig.SchemaVersion is at least 715, so
      // with older schemas OnAction never receives that tag.
      if (GlobalConfig.SchemaVersion >= 715)
      {
        this.ActionsPaneItems.Add(
          new Action(Resource1.PasswordPolicy,
                      Resource1.PasswordPolicyDesc,
                      -1,
                      "PasswordPolicy"));
      }

      ((ScopeNodeEx)this.ScopeNode).Refresh += new EventHandler(DomainListView_OnRefresh);
    }

    /// <summary>
    /// Removing a newly created delegate still detaches the handler, because delegate removal
    /// matches on target and method.
    /// </summary>
    protected override void OnShutdown(SyncStatus status)
    {
      base.OnShutdown(status);
      ((ScopeNodeEx)this.ScopeNode).Refresh -= new EventHandler(DomainListView_OnRefresh);
    }

    private void DomainListView_OnRefresh(object sender, EventArgs e)
    {
      this.ApplySort();
    }

    /// <summary>
    /// Actions whose tag is not a string, or matches neither value, are ignored.
    /// </summary>
    protected override void OnAction(Action action, AsyncStatus status)
    {
      string strTag = action.Tag as string;
      if (strTag != null)
      {
        if (strTag == "NewDomain")
        {
            DomainRootNode node = this.ScopeNode as DomainRootNode;
            node.CreateNewDomain();
        }
        else if (strTag == "PasswordPolicy")
        {
          DomainRootNode node = this.ScopeNode as DomainRootNode;
          node.PasswordPolicy();
        }
      }
    }
  }
}
