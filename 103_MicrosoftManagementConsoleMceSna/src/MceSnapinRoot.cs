/*
 * The root scope node shows one form view and offers only the Refresh verb. A refresh does no work
 * of its own: it raises the Refresh event so subscribers can reload their data. It also holds a
 * helper that counts the distinct device ids in the key cache table over a caller-supplied open
 * connection.
 */
using System;
using System.Management;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.MceSnapin {
public class MceSnapinRoot : ScopeNode {

    public event EventHandler Refresh;

    //prepare result nodes
    public MceSnapinRoot() {
        //Init tree content
        DisplayName = string.Format("{0} {1}", Resource1.TreeRootTitle, GlobalConfig.MainVersion);
        ImageIndex = SelectedImageIndex = 0;
        EnabledStandardVerbs = StandardVerbs.Refresh;
        HelpTopic = "";

        FormViewDescription viewDescription = new FormViewDescription();
        viewDescription.DisplayName = DisplayName;
        viewDescription.ViewType = typeof(OverallFormView);
        viewDescription.ControlType = typeof(OverallControl);
        ViewDescriptions.Add(viewDescription);
        // The form view is the only description, so index 0 always selects it.
        ViewDescriptions.DefaultIndex = 0;
    }

    /// <summary>
    /// 刷新各项统计信息
    /// </summary>
    /// <param name="status"></param>
    protected override void OnRefresh(AsyncStatus status) {
        // 触发Selection.Refresh()的调用
        if (Refresh != null) {
            // Subscribers get a null sender, so they must not rely on it to find the root node.
            Refresh(null, EventArgs.Empty);
        }
    }

    internal int AsSyncKeyCacheGetDeviceCount(SqlConnection connection) {
        string sql = @"SELECT COUNT(DISTINCT sc_deviceid) FROM dbo.AsSyncKeyCache";
        SqlCommand sqlComand = new SqlCommand(sql, connection);
        SqlDataAdapter sqlData = new SqlDataAdapter(sqlComand);
        DataSet dataSet = new DataSet();
        sqlData.Fill(dataSet, "AsSyncKeyCache");
        // COUNT returns one row with an int column, so the direct cast to int is valid.
        int row = (int)dataSet.Tables[0].Rows[0][0];
        return row;
    }
}
}
