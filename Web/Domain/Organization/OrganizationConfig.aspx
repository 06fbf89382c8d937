<%@ Page Language="C#" Inherits="Domain_Organization_OrganizationConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLinkButtonControl" Src="~/Help/HelpLinkButtonControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ResourceAccess" Src="~/Domain/Access/ResourceAccess.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Organisation chart</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Localize ID="Localize1" runat="server" Text="Shared organisation chart" />
        <uc:HelpLinkButtonControl ID="HelpLinkButtonControl1" runat="server" HelpIndex="organization" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs>
            <telerik:RadTab Text="General" />
            <telerik:RadTab Text="Rights" />
        </Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server">
            <table>
                <tr><th><asp:Localize ID="Localize2" runat="server" Text="Id" /></th><td><asp:Label ID="IDLabel" runat="server" /></td></tr>
                <tr><th><asp:Localize ID="Localize3" runat="server" Text="Name" /></th>
                    <td><asp:TextBox ID="NameTextBox" runat="server" Columns="40" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="NameTextBox" ErrorMessage="Enter a name." /></td></tr>
                <tr><th><asp:Localize ID="Localize4" runat="server" Text="Description" /></th><td><asp:TextBox ID="DescTextBox" runat="server" Columns="60" /></td></tr>
            </table>
            <asp:Localize ID="Localize5" runat="server" Text="" />
            <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server">
            <asp:Localize ID="Localize6" runat="server" Text="Who may use and change the chart:" />
            <uc:ResourceAccess ID="ResAccess" runat="server" />
            <asp:Localize ID="Localize7" runat="server" Text="" />
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Button ID="GoListButton" runat="server" Text="Back to the list" OnClick="GoListButton_Click" CausesValidation="false" />
    </form>
</body>
</html>
