<%@ Page Language="C#" Inherits="Domain_Access_AccessGroupConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Security group</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } select { min-width: 14em; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Label ID="TitleLabel" runat="server" Text="Security group" /> <asp:Localize ID="Localize1" runat="server" />
        <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab ID="Tab1" Text="General" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server">
            <p><asp:Localize ID="Localize2" runat="server" Text="Name" />
            <asp:TextBox ID="NameTextBox" runat="server" Columns="30" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NameTextBox" ErrorMessage="Enter a name." />
            <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" /></p>
            <p><asp:Localize ID="Localize3" runat="server" Text="Description" /> <asp:Localize ID="Localize4" runat="server" />
            <asp:Localize ID="Localize5" runat="server" /><asp:TextBox ID="DescTextBox" runat="server" Columns="50" /></p>
            <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
                <table><tr>
                    <td><asp:Localize ID="Localize6" runat="server" Text="Members" /><br />
                        <asp:ListBox ID="GroupListBox" runat="server" SelectionMode="Multiple" Rows="10" /></td>
                    <td><asp:Button ID="AddButton" runat="server" Text="&lt; Add" OnClick="AddButton_Click" CausesValidation="false" /><br />
                        <asp:Button ID="DelButton" runat="server" Text="Remove &gt;" OnClick="DelButton_Click" CausesValidation="false" /></td>
                    <td><asp:Localize ID="Localize7" runat="server" Text="Accounts of the domain" /><br />
                        <asp:ListBox ID="UserListBox" runat="server" SelectionMode="Multiple" Rows="10" /></td>
                </tr></table>
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" CausesValidation="false" />
    </form>
</body>
</html>
