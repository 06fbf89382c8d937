<%@ Page Language="C#" Inherits="Domain_Board_BoardConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ResourceAccess" Src="~/Domain/Access/ResourceAccess.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Shared board</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } td { vertical-align: top; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Localize ID="Localize1" runat="server" Text="Shared board" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab ID="Tab1" Text="General" /><telerik:RadTab ID="Tab2" Text="Rights" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server">
            <table>
            <tr><td><asp:Localize ID="Localize2" runat="server" Text="Id" /></td><td><asp:Label ID="IDLabel" runat="server" /></td></tr>
            <tr><td><asp:Localize ID="Localize3" runat="server" Text="Name" /></td><td><asp:TextBox ID="NameTextBox" runat="server" Columns="40" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="NameTextBox" ErrorMessage="Enter a name." /></td></tr>
            <tr><td><asp:Localize ID="Localize4" runat="server" Text="Description" /></td><td><asp:TextBox ID="DescTextBox" runat="server" Columns="60" /></td></tr>
            <tr><td><asp:Localize ID="Localize5" runat="server" Text="Display order" /></td><td><asp:TextBox ID="ShowOrder" runat="server" Columns="6" Text="0" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ShowOrder" ErrorMessage="Enter a number." />
                <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="ShowOrder" Type="Integer" MinimumValue="0" MaximumValue="9999" ErrorMessage="0 to 9999." /></td></tr>
            <tr><td>Type</td><td><asp:DropDownList ID="TypeComboBox" runat="server"><asp:ListItem Value="0" Text="Board" /><asp:ListItem Value="1" Text="One-to-one" /></asp:DropDownList></td></tr>
            <tr><td>Folder</td><td><asp:TextBox ID="FolderTextBox" runat="server" Enabled="false" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="PushCheckBox" runat="server" Text="Push new posts as RSS" /></td></tr>
            </table>
            <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server">
            <asp:Localize ID="Localize6" runat="server" Text="Rights of groups and users:" /><asp:Localize ID="Localize7" runat="server" /><asp:Localize ID="Localize8" runat="server" />
            <uc:ResourceAccess ID="ResAccess" runat="server" />
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" CausesValidation="false" />
    </form>
</body>
</html>
