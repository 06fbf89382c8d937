using System;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>A scope node whose Refresh verb tells its views (Refresh), and that shows database errors.</summary>
    public class ScopeNodeEx : ScopeNode
    {
        public event EventHandler Refresh;

        protected override void OnRefresh(AsyncStatus status)
        {
            if (Refresh != null)
            {
                Refresh(this, EventArgs.Empty);
            }
        }

        protected void ShowDbErrorMsg(string msg)
        {
            MessageBoxParameters parms = new MessageBoxParameters();
            parms.Caption = Resource1.DbErrorTitle;
            parms.Text = msg;
            parms.Icon = System.Windows.Forms.MessageBoxIcon.Hand;
            SnapIn.Console.ShowDialog(parms);
        }
    }
}
