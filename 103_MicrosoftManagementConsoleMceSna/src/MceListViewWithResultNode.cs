/*
 * A base list view and result node type for an MMC snap-in. When the selection changes, the view
 * joins the keys of the selected nodes into one selection key and passes it to MMC. Rename is
 * offered only for a single selected row, and the help topic comes from the subclass-set
 * _helpTopic. Result nodes supply their keys through the overridable GetKey and report database
 * errors in a console message box.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Management;
using System.Text;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.MceSnapin {
public class MceListViewWithResultNode : MceListView {

    /// <summary>
    /// 各类具体节点类需设置其具体的帮助主题路径
    /// </summary>
    protected string _helpTopic = "";

    //prepare result nodes
    public MceListViewWithResultNode() {
    }

    protected override void OnInitialize(AsyncStatus status) {
        base.OnInitialize(status);

        // Properties and Rename are enabled before any selection exists, matching the single-row
        // case in OnSelectionChanged.
        SelectionData.EnabledStandardVerbs = (StandardVerbs.Properties | StandardVerbs.Rename);

        // Note:
        // 一般来说 这两行代码可有可无
        // 只有视图的Mode和SelectionData.EnabledStandardVerbs有关联时
        // 才有这个要求。
        // 如果没有这个要求, 二者可以在任何程序调用中设定。
        // http://technet.microsoft.com/en-us/magazine/cc300416.aspx
        this.Mode = MmcListViewMode.LargeIcon;
    }

    protected override void OnSelectionChanged(SyncStatus status) {
        if (SelectedNodes.Count == 0) {
            // Clear and return, to avoid NullReferenceException
            SelectionData.Clear();
            return;
        }

        // The second argument is true only when more than one node is selected, which marks the
        // selection as multiple.
        SelectionData.Update(GetSelectionObjectKey(),
            (SelectedNodes.Count > 1), /*no verb for multiple selection*/
            null, /*No selection group*/
            null /*No propertychange callback method exists*/);

        // 主要用于设置标准动词是否可用
        if (SelectedNodes.Count == 1) {
            // Rename is offered only for one row; with two or more rows only Properties stays
            // enabled.
            SelectionData.EnabledStandardVerbs = (StandardVerbs.Properties | StandardVerbs.Rename);
        }
        else {
            // multiple rows
            SelectionData.EnabledStandardVerbs = StandardVerbs.Properties;
        }
        // 右击菜单中的帮助项为黑体时此帮助文件才可打开
        SelectionData.HelpTopic = _helpTopic;
    }

    /// <summary>
    /// 取得对象的key，与GetKey不同在于，此key对于一个选择过程中会对相同或无关
    /// 对象返回相同key, 用于判断选择的对象是否和前一次选择的对象相同
    /// 这种情况常发生在刷新时， 生成节点清单相同的情况
    /// </summary>
    /// <returns></returns>
    protected string GetSelectionObjectKey() {
        StringBuilder keys = new StringBuilder();
        // The foreach casts each selected node to ResultNodeEx, so any other node type here would
        // raise InvalidCastException.
        foreach (ResultNodeEx node in SelectedNodes) {
            // Keys "a" and "b" give "a\nb\n"; with the base GetKey each node adds only "\n", so
            // any two selections of equal size match.
            keys.Append(node.GetKey() + "\n");
        }
        return keys.ToString();
    }
}

   /// <summary>
    /// 结果节点类
    /// </summary>
    public class ResultNodeEx : ResultNode
    {
        public ResultNodeEx()
        {
        }

        /// <summary>
        /// 取得节点关键码，根据节点关键码可重新计算节点属性
        /// </summary>
        /// <returns></returns>
        public virtual string GetKey()
        {
            // The empty default must be overridden for selection keys to tell nodes apart.
            return "";
        }

        /// <summary>
        /// Shows msg modally through the snap-in console, under the database-error caption with the
        /// Hand icon.
        /// </summary>
        protected void ShowDbErrorMsg(string msg) {
            MessageBoxParameters parms = new MessageBoxParameters();
            parms.Caption = Resource1.DbErrorTitle;
            parms.Text = msg;
            parms.Icon = System.Windows.Forms.MessageBoxIcon.Hand;
            SnapIn.Console.ShowDialog(parms);
        }
    }

}
