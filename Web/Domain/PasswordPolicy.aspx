<%@ Page Language="C#" Inherits="Domain_PasswordPolicy" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Password policy</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; } .rgMasterTable th { font-weight: bold; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { window.addEventListener("load", function () { document.getElementById("AppliedMessage").style.display = ""; }); }
        function AllDomainChangeApplied() { window.addEventListener("load", function () { document.getElementById("AllDomainMessage").style.display = ""; }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Localize ID="Localize1" runat="server" Text="Password policy" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <p id="AppliedMessage" style="display: none; color: green">The password policy is saved.</p>
    <p id="AllDomainMessage" style="display: none; color: green">Every domain now uses the password policy.</p>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab ID="Tab1" Text="Policy" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server">
            <p><asp:Localize ID="Localize2" runat="server" Text="The rules a new password of an account must follow in the domains that use the policy." /></p>
            <table>
                <tr><th><asp:Localize ID="Localize3" runat="server" Text="Shortest length" /></th>
                    <td><asp:TextBox ID="MinLenTextBox" runat="server" Columns="4" /> <asp:Localize ID="Localize4" runat="server" Text="characters" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="MinLenTextBox" ErrorMessage="Required." Display="Dynamic" />
                        <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="MinLenTextBox" Type="Integer" MinimumValue="1" MaximumValue="64" ErrorMessage="1 to 64." Display="Dynamic" /></td></tr>
                <tr><th><asp:Localize ID="Localize5" runat="server" Text="Longest age" /></th>
                    <td><asp:TextBox ID="MaxAgeTextBox" runat="server" Columns="4" /> <asp:Localize ID="Localize6" runat="server" Text="days" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="MaxAgeTextBox" ErrorMessage="Required." Display="Dynamic" />
                        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="MaxAgeTextBox" Type="Integer" MinimumValue="0" MaximumValue="3650" ErrorMessage="0 to 3650." Display="Dynamic" /></td></tr>
                <tr><th><asp:Localize ID="Localize7" runat="server" Text="Mix at least" /></th>
                    <td><asp:DropDownList ID="MatchCountDropDownList" runat="server">
                            <asp:ListItem Value="2" Text="2" /><asp:ListItem Value="3" Text="3" /><asp:ListItem Value="4" Text="4" />
                        </asp:DropDownList>
                        <asp:Localize ID="Localize8" runat="server" Text="of:" />
                        <asp:Localize ID="Localize9" runat="server" Text="capitals," /> <asp:Localize ID="Localize10" runat="server" Text="small letters," />
                        <asp:Localize ID="Localize11" runat="server" Text="digits," /> <asp:Localize ID="Localize12" runat="server" Text="other characters" /></td></tr>
            </table>
            <p><asp:Localize ID="Localize13" runat="server" Text="Apply to all domains turns the policy on in every domain." />
               <asp:Localize ID="Localize14" runat="server" /><asp:Localize ID="Localize15" runat="server" />
               <asp:Button ID="ApplyAllButton" runat="server" Text="Apply to all domains" OnClick="ApplyAllButton_Click" CausesValidation="false" /></p>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <p><asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    </form>
</body>
</html>
