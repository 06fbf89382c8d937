<%@ Page Language="C#" Inherits="Domain_DomainConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Domain settings</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .RadMultiPage { margin-top: 8px; } .RadPageView div { margin: 4px 0; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Label ID="TitleLabel" runat="server" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" HelpIndex="domain_cfg" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab Text="General" /><telerik:RadTab Text="Aliases" /><telerik:RadTab Text="Users" /><telerik:RadTab Text="Storage" /><telerik:RadTab Text="Calendar and notices" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server" CssClass="RadMultiPage">
        <telerik:RadPageView ID="PageView1" runat="server" CssClass="RadPageView">
            <div>Domain name: <asp:TextBox ID="DomainTextBox" runat="server" Columns="40" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="DomainTextBox" ErrorMessage="Enter the domain name." /></div>
            <div>Description: <asp:TextBox ID="DescTextBox" runat="server" Columns="40" /></div>
            <div><asp:CheckBox ID="DefaultCheckBox" runat="server" Text="Default domain" /></div>
            <div><asp:CheckBox ID="PasswordPolicyCheckBox" runat="server" Text="Apply the password policy" /></div>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server" CssClass="RadPageView">
            <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
                <div>Alias: <asp:TextBox ID="AliasTextBox" runat="server" Columns="30" />
                    <asp:Button ID="AliasAddButton" runat="server" Text="Add" OnClick="AliasAddButton_Click" CausesValidation="false" /></div>
                <div><asp:ListBox ID="AliasListBox" runat="server" Rows="6" Width="260px" />
                    <asp:Button ID="AliasDelButton" runat="server" Text="Remove" OnClick="AliasDelButton_Click" CausesValidation="false" /></div>
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView3" runat="server" CssClass="RadPageView">
            <div>Users the licence allows: <asp:Label ID="MaxUserLabel" runat="server" /></div>
            <div>Users: <asp:RadioButton ID="UnlimitUserButton" runat="server" GroupName="MaxUser" Text="No limit" />
                <asp:RadioButton ID="LimitUserButton" runat="server" GroupName="MaxUser" Text="At most" />
                <asp:TextBox ID="MaxUserTextBox" runat="server" Columns="6" />
                <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="MaxUserTextBox" Type="Integer" MinimumValue="0" MaximumValue="0"
                    ErrorMessage="More users than the licence allows." /></div>
            <div>Mails sent a day: <asp:RadioButton ID="UnlimitMaxRelayButton" runat="server" GroupName="MaxRelay" Text="No limit" />
                <asp:RadioButton ID="LimitMaxRelayButton" runat="server" GroupName="MaxRelay" Text="At most" />
                <asp:TextBox ID="MaxRelayTextBox" runat="server" Columns="6" /></div>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView4" runat="server" CssClass="RadPageView">
            <div>Mailboxes: <asp:RadioButton ID="UnlimitMboxButton" runat="server" GroupName="Mbox" Text="No limit" />
                <asp:RadioButton ID="LimitMboxButton" runat="server" GroupName="Mbox" Text="At most" />
                <asp:TextBox ID="MaxMboxTextBox" runat="server" Columns="8" /> MB</div>
            <div>File boxes: <asp:RadioButton ID="UnlimitFboxButton" runat="server" GroupName="Fbox" Text="No limit" />
                <asp:RadioButton ID="LimitFboxButton" runat="server" GroupName="Fbox" Text="At most" />
                <asp:TextBox ID="MaxFboxTextBox" runat="server" Columns="8" /> MB</div>
            <div>Boards: <asp:RadioButton ID="UnlimitBoardButton" runat="server" GroupName="Board" Text="No limit" />
                <asp:RadioButton ID="LimitBoardButton" runat="server" GroupName="Board" Text="At most" />
                <asp:TextBox ID="MaxBoardTextBox" runat="server" Columns="8" /> MB</div>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView6" runat="server" CssClass="RadPageView">
            <div><asp:CheckBox ID="UseAutoDelCheckBox" runat="server" Text="Delete calendar entries after" />
                <asp:TextBox ID="DelDayTextBox" runat="server" Columns="4" Text="365" /> days</div>
            <div>Work hours: <telerik:RadTimePicker ID="WorkBeginTimePicker" runat="server" /> to <telerik:RadTimePicker ID="WorkEndTimePicker" runat="server" /></div>
            <telerik:RadAjaxPanel ID="RadAjaxPanel2" runat="server">
                <div>Tell when a mailbox is
                    <asp:CheckBox ID="NotifyFullCheckBox" runat="server" Text="full" />
                    <asp:CheckBox ID="NotifyLimitCheckBox" runat="server" Text="over its limit" />
                    <asp:CheckBox ID="Notify90pCheckBox" runat="server" Text="90% used" /></div>
                <div>To (addresses, ';' between): <asp:TextBox ID="NotifyAddrsTextBox" runat="server" Columns="50" /></div>
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <p><asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    </form>
</body>
</html>
