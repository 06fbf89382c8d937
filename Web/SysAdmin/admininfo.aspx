<%@ Page Language="C#" Inherits="SysAdmin_AdminInfo" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>My account</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; } .rgMasterTable th { font-weight: bold; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { window.addEventListener("load", function () { document.getElementById("AppliedMessage").style.display = ""; }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Label ID="TitleLabel" runat="server"><asp:Localize ID="Localize1" runat="server" Text="My account" /></asp:Label> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab ID="Tab1" Text="General" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server">
            <p><asp:Localize ID="Localize2" runat="server" Text="Change your password and description." /> <asp:Localize ID="Localize3" runat="server" Text="Leave the password empty to keep it." /></p>
            <table>
                <tr><th><asp:Localize ID="Localize8" runat="server" /><asp:Localize ID="Localize4" runat="server" Text="ID" /></th>
                    <td><asp:TextBox ID="AdminIdTextBox" runat="server" Enabled="false" /></td></tr>
                <tr><th><asp:Localize ID="Localize5" runat="server" Text="Password" /></th>
                    <td><asp:TextBox ID="PwdTextBox1" runat="server" TextMode="Password" /></td></tr>
                <tr><th><asp:Localize ID="Localize6" runat="server" Text="Confirm password" /></th>
                    <td><asp:TextBox ID="PwdTextBox2" runat="server" TextMode="Password" />
                        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="PwdTextBox2" ControlToCompare="PwdTextBox1" ErrorMessage="The passwords do not match." Display="Dynamic" /></td></tr>
                <tr><th><asp:Localize ID="Localize7" runat="server" Text="Description" /></th>
                    <td><asp:TextBox ID="DescTextBox" runat="server" Columns="40" /></td></tr>
            </table>
            <asp:Label ID="OKLabel" runat="server" Visible="false" ForeColor="Green" Text="Saved." />
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <p><asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    </form>
</body>
</html>
