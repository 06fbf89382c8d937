<%@ Page Language="C#" Inherits="Domain_Organization_OrganizationEdit" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Organisation chart</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .RadTreeView a { color: #000; text-decoration: none; } td { vertical-align: top; padding-right: 2em; }</style>
    <script type="text/javascript">
        function AjaxRequest(arg) { $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest(arg); return false; }
        // The selected node's value: "type|department or member node id|account id" (type 1 = department).
        function SelectedValue() {
            var t = document.getElementById('<%= OrgzTree.ClientID %>'), i = document.getElementById('<%= OrgzTree.ClientID %>_selected').value;
            return i === '' ? null : t.querySelectorAll('a[data-value]')[i].getAttribute('data-value');
        }
        function OpenDialog(url) { window.open(url, 'OrgzDialog', 'width=520,height=420,resizable=yes,scrollbars=yes'); }
        function PartMenu_ItemClicked(sender, args) {
            var item = args.get_item().get_value(), v = SelectedValue();
            if (item == 'Refresh') return AjaxRequest('Refresh');
            if (!v) { alert('Select a department or member first.'); return; }
            var f = v.split('|'), orid = '<%= _orId %>', domain = '<%= _domainId %>';
            var empty = '00000000-0000-0000-0000-000000000000';
            switch (item) {
                case 'NewPart': case 'NewExtMember':
                    if (f[0] != '1') { alert('Select a department.'); return; }
                    AjaxRequest(item); break;
                case 'Edit':
                    if (f[1] == empty) return;
                    OpenDialog((f[0] == '1' ? 'OrgzPartItem.aspx?id=' : 'OrgzItem.aspx?orid=' + orid + '&id=') + f[1]); break;
                case 'Move':
                    if (f[0] != '1' || f[1] == empty) { alert('Select a department to move.'); return; }
                    OpenDialog('OrgzPartSelect.aspx?orid=' + orid + '&id=' + f[1]); break;
                case 'Delete':
                    if (f[1] != empty && confirm('Delete the selected node and all below it?')) AjaxRequest('Delete'); break;
                case 'AddSendMailReferer':
                    if (f[1] != empty) OpenDialog('AddSendMailReferer.aspx?id=' + f[1] + '&orid=' + orid + '&domain=' + domain); break;
            }
        }
        // Called by the dialogs (OrgzPartSelect, OrgzPartItem, OrgzItem) when they have saved.
        function MovePart(orzId, parentId) { AjaxRequest('MovePart|' + orzId + '|' + parentId); }
        function RefreshNode() { AjaxRequest('RefreshNode'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <h3>Organisation chart</h3>
    <table>
        <tr>
            <td>
                <telerik:RadContextMenu ID="PartMenu" runat="server" OnClientItemClicked="PartMenu_ItemClicked">
                    <Items>
                        <telerik:RadMenuItem Text="New department" Value="NewPart" />
                        <telerik:RadMenuItem Text="Rename" Value="Edit" />
                        <telerik:RadMenuItem Text="Move" Value="Move" />
                        <telerik:RadMenuItem Text="Delete" Value="Delete" />
                        <telerik:RadMenuItem Text="New external mail" Value="NewExtMember" />
                        <telerik:RadMenuItem Text="Refresh" Value="Refresh" />
                    </Items>
                </telerik:RadContextMenu>
                <telerik:RadTreeView ID="OrgzTree" runat="server" EnableDragAndDrop="true" OnNodeDrop="OrgzTree_NodeDrop" />
                <asp:CheckBox ID="ViewOrderCheckBox" runat="server" Text="Show the view order" AutoPostBack="true" OnCheckedChanged="ViewOrderCheckBox_CheckedChanged" /><br />
                <asp:TextBox ID="PartTextBox" runat="server" />
                <asp:Button ID="PartAddButton" runat="server" Text="Add department" OnClientClick="return AjaxRequest('AddPart');" />
            </td>
            <td>
                <asp:TextBox ID="NameFilterTextBox" runat="server" />
                <asp:Button ID="FilterButton" runat="server" Text="Filter" OnClick="FilterButton_Click" />
                <asp:Button ID="MemberRefreshButton" runat="server" Text="Refresh" OnClick="MemberRefreshButton_Click" /><br />
                <asp:ListBox ID="MemberList" runat="server" SelectionMode="Multiple" Rows="16" Width="260" /><br />
                <asp:Button ID="MemberAddButton" runat="server" Text="Add to the selected department" OnClientClick="return AjaxRequest('AddMember');" />
                <asp:Button ID="DeleteUserButton" runat="server" Text="Delete accounts"
                    OnClientClick="return confirm('Delete the selected accounts?') ? AjaxRequest('DeleteUser') : false;" />
            </td>
        </tr>
    </table>
    </form>
</body>
</html>
