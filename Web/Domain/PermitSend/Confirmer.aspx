<%@ Page Language="C#" Inherits="Domain_PermitSend_Confirmer" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Confirmer</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } td { vertical-align: top; padding: 3px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Label ID="TitleLabel" runat="server" Text="Confirmer" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
        <Tabs><telerik:RadTab ID="Tab1" Text="Confirmer" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
        <telerik:RadPageView ID="PageView1" runat="server">
        <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
            <table>
                <tr><td>Confirmer</td><td><telerik:RadComboBox ID="ConfirmerComboBox" runat="server" /></td></tr>
                <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" Columns="50" /></td></tr>
                <tr><td>Senders whose mail the confirmer approves</td>
                    <td><telerik:RadListBox ID="ConfirmListBox" runat="server" SelectionMode="Multiple" Width="220px" /></td>
                    <td><asp:Button ID="AddButton" runat="server" Text="&lt; Add" OnClick="AddButton_Click" /><br />
                        <asp:Button ID="DelButton" runat="server" Text="Remove &gt;" OnClick="DelButton_Click" /></td>
                    <td><telerik:RadListBox ID="UserListBox" runat="server" SelectionMode="Multiple" Width="220px" /></td></tr>
            </table>
            <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
        </telerik:RadAjaxPanel>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
