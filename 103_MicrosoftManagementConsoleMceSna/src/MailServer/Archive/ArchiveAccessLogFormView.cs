/*
 * Hosts the access-log control in an MMC form view and links it to its scope node and the actions
 * pane. OnInitialize takes the control, adds an export action tagged ExportToCsv, subscribes to
 * the node's Refresh event and loads the first page; OnShutdown removes that subscription.
 * OnAction matches the tag, asks for a file name, and reports the outcome of the export in a
 * console message box.
 */
using System;
using System.Windows.Forms;

using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using Action = Microsoft.ManagementConsole.Action;

namespace Microsoft.ManagementConsole.MceSnapin.MailServer.Archive
{
    class ArchiveAccessLogFormView : FormView
    {
        private ArchiveAccessLogControl _control;

        public ArchiveAccessLogFormView()
            : base()
        {
        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            // Control is the instance built from the ControlType that ArchiveAccessLogNode
            // registers, so this cast matches that registration.
            _control = (ArchiveAccessLogControl)Control;

            ActionsPaneItems.Add(new Action(
                Resource1.ExportToCsv, Resource1.ExportToCsvDesc, -1, "ExportToCsv"));

            ((ArchiveAccessLogNode)ScopeNode).Refresh += ArchiveAccessLogFormView_OnRefresh;

            Refresh();
        }

        protected override void OnShutdown(SyncStatus status)
        {
            // The handler is detached so the node no longer calls Refresh on a view that has shut
            // down.
            base.OnShutdown(status);
            ((ArchiveAccessLogNode)ScopeNode).Refresh -= ArchiveAccessLogFormView_OnRefresh;
        }

        protected override void OnAction(Action action, AsyncStatus status)
        {
            string tag = action.Tag as string;

            if (tag == "ExportToCsv")
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = saveFileDialog.Filter = Resource1.FileFilter4Csv;  
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    MessageBoxParameters mboxParams = new MessageBoxParameters();
                    // An exception from the export becomes an error box showing its message
                    // instead of leaving OnAction.
                    try
                    {
                        _control.ExportToCsv(saveFileDialog.FileName);
                        mboxParams.Caption = Resource1.InfoTitle;
                        mboxParams.Text = Resource1.Msg001;
                        mboxParams.Icon = MessageBoxIcon.Warning;
                    }
                    catch (Exception e)
                    {
                        mboxParams.Caption = Resource1.ErrorTitle;
                        mboxParams.Text = e.Message;
                        mboxParams.Icon = MessageBoxIcon.Hand;
                    }
                    SnapIn.Console.ShowDialog(mboxParams);
                }
            }
        }

        protected void Refresh()
        {
            _control.RefreshData();
        }

        private void ArchiveAccessLogFormView_OnRefresh(object sender, EventArgs e)
        {
            Refresh();
        }
    }
}
