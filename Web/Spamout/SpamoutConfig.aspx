<%@ Page Language="C#" Inherits="Spamout_SpamoutConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Spamout</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; } .rgMasterTable th { font-weight: bold; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { window.addEventListener("load", function () { document.getElementById("AppliedMessage").style.display = ""; }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3>Spamout <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab ID="Tab1" Text="Limits" /><telerik:RadTab ID="Tab2" Text="Learning" /><telerik:RadTab ID="Tab3" Text="Corpus" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server">
            <table>
                <tr><th>Spam limit (score)</th><td><asp:TextBox ID="SpamLimitTextBox" runat="server" Columns="6" />
                    <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="SpamLimitTextBox" Type="Double" MinimumValue="0" MaximumValue="100" ErrorMessage="0 to 100." Display="Dynamic" /></td></tr>
                <tr><th>Engine version</th><td><asp:Label ID="EngineVersionLabel" runat="server" /></td></tr>
                <tr><th>Corpus version</th><td><asp:Label ID="CorpusVersionLabel" runat="server" /></td></tr>
            </table>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server">
            <table>
                <tr><th>Ham limit</th><td><asp:TextBox ID="HamLimitTextBox" runat="server" Columns="6" /></td></tr>
                <tr><th>Days the spamout mail is kept</th><td><asp:TextBox ID="KeepDayTextBox" runat="server" Columns="4" />
                    <asp:RangeValidator ID="RangeValidator3" runat="server" ControlToValidate="KeepDayTextBox" Type="Integer" MinimumValue="0" MaximumValue="3650" ErrorMessage="0 to 3650." Display="Dynamic" /></td></tr>
            </table>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView3" runat="server">
            <table>
                <tr><th>Learnt messages</th><td><asp:Label ID="TotalCountLabel" runat="server" /></td></tr>
                <tr><th>Spam</th><td><asp:Label ID="SpamCountLabel" runat="server" /></td></tr>
                <tr><th>Ham</th><td><asp:Label ID="HamCountLabel" runat="server" /></td></tr>
                <tr><th>Ham to spam</th><td><asp:Label ID="HamCountRateLabel" runat="server" /></td></tr>
                <tr><th>Words</th><td><asp:Label ID="WordCountLabel" runat="server" /></td></tr>
            </table>
            <asp:Button ID="RebuildCorpusButton" runat="server" Text="Rebuild corpus" OnClick="RebuildCorpusButton_Click" CausesValidation="false"
                OnClientClick="return confirm('Delete the corpus and learn every message again?');" />
            <asp:Button ID="RefreshCorpusButton" runat="server" Text="Refresh" OnClick="RefreshCorpusButton_Click" CausesValidation="false" />
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <p><asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    </form>
</body>
</html>
