<%@ Page Language="C#" Inherits="Domain_User_UserConfig" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Account</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } select { min-width: 14em; } td { vertical-align: top; }</style>
    <script type="text/javascript">
        // The opener (a page that made this account in a pop-up) gets the new account's id.
        function NewUserCreated(id) { if (window.opener && window.opener.UserCreated) window.opener.UserCreated(id); window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Account</h3>
    <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs>
            <telerik:RadTab Text="General" /><telerik:RadTab Text="Quota" /><telerik:RadTab Text="Forwarding" />
            <telerik:RadTab Text="Services" /><telerik:RadTab Text="Spam" /><telerik:RadTab Text="Groups" />
            <telerik:RadTab Text="Security" /><telerik:RadTab Text="Other" />
        </Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server">
            <p>Id <asp:TextBox ID="UserTextBox" runat="server" Columns="20" /><asp:Label ID="DomainLabel" runat="server" /></p>
            <p>Name <asp:TextBox ID="NameTextBox" runat="server" Columns="30" /></p>
            <p>Password <asp:TextBox ID="PwdTextBox1" runat="server" TextMode="Password" Columns="20" />
               Again <asp:TextBox ID="PwdTextBox2" runat="server" TextMode="Password" Columns="20" />
               <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="PwdTextBox2" ControlToCompare="PwdTextBox1" ErrorMessage="The passwords differ." />
               <asp:Label ID="PwdLabel" runat="server" Text="(empty: unchanged)" /></p>
            <p><asp:CheckBox ID="UseCheckBox" runat="server" Text="In use" />
               <asp:CheckBox ID="NoPwdAgeCheckBox" runat="server" Text="Password never expires" />
               <asp:CheckBox ID="OnlyOutCheckBox" runat="server" Text="Outgoing mail only" />
               <asp:CheckBox ID="BlockCheckBox" runat="server" Text="Block sending" /></p>
            <asp:Panel ID="RetrieePanel" runat="server" Visible="false">
                <asp:CheckBox ID="RetireeCheckBox" runat="server" Text="Retired on" /> <telerik:RadDatePicker ID="RetireDatePicker" runat="server" />
            </asp:Panel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server">
            <p>Mailbox <asp:TextBox ID="SizeTextBox" runat="server" Columns="8" /> MB (left in the domain: <asp:Label ID="MaxMboxLabel" runat="server" Text="no limit" />; used <asp:Label ID="MBoxUsageLabel" runat="server" />)</p>
            <p>File box <asp:TextBox ID="FileboxSizeTextBox" runat="server" Columns="8" /> MB (left in the domain: <asp:Label ID="MaxFboxLabel" runat="server" Text="no limit" />; used <asp:Label ID="FBoxUsageLabel" runat="server" />)</p>
            <p>Mails sent a day: <asp:RadioButton ID="UnlimitMaxRelayButton" runat="server" GroupName="MaxRelay" Text="No limit" />
               <asp:RadioButton ID="LimitMaxRelayButton" runat="server" GroupName="MaxRelay" Text="At most" />
               <asp:TextBox ID="MaxRelayTextBox" runat="server" Columns="6" Text="100" /></p>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView3" runat="server">
            <telerik:RadAjaxPanel ID="RadAjaxPanel2" runat="server">
                <p><asp:CheckBox ID="FwApplyCheckBox" runat="server" Text="Forward mail" AutoPostBack="true" OnCheckedChanged="FwApplyCheckBox_CheckedChanged" />
                   <asp:CheckBox ID="FwCopyCheckBox" runat="server" Text="Keep a copy" /></p>
                <p><asp:TextBox ID="FwEmailTextBox" runat="server" Columns="30" />
                   <asp:Button ID="FwAddButton" runat="server" Text="Add" OnClick="FwAddButton_Click" CausesValidation="false" />
                   <asp:Button ID="FwDelButton" runat="server" Text="Remove" OnClick="FwDelButton_Click" CausesValidation="false" /></p>
                <asp:ListBox ID="FwListBox" runat="server" Rows="5" />
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView4" runat="server">
            <p><asp:CheckBox ID="SmtpCheckBox" runat="server" Text="SMTP" /> <asp:CheckBox ID="Pop3CheckBox" runat="server" Text="POP3" />
               <asp:CheckBox ID="ImapCheckBox" runat="server" Text="IMAP" /> <asp:CheckBox ID="WebMailCheckBox" runat="server" Text="Web mail" />
               <asp:CheckBox ID="WebMobileCheckBox" runat="server" Text="Mobile web" /> <asp:CheckBox ID="IpBlockCheckBox" runat="server" Text="User's IP blocking" /></p>
            <asp:Panel ID="IntranetPanel" runat="server">
                <p>From outside the intranet: <asp:CheckBox ID="SmtpExCheckBox" runat="server" Text="SMTP" />
                   <asp:CheckBox ID="Pop3ExCheckBox" runat="server" Text="POP3" /> <asp:CheckBox ID="ImapExCheckBox" runat="server" Text="IMAP" /></p>
            </asp:Panel>
            <p>IMAP client <asp:DropDownList ID="ClientDropDownList" runat="server">
                <asp:ListItem Value="0" Text="Standard" /><asp:ListItem Value="1" Text="Outlook" /><asp:ListItem Value="2" Text="Thunderbird" />
            </asp:DropDownList></p>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView5" runat="server">
            <p><asp:CheckBox ID="SpamSubjectCheckBox" runat="server" Text="Mark the subject of spam" />
               <asp:CheckBox ID="SpamboxCheckBox" runat="server" Text="Move spam to the spam box" /></p>
            <p>Treat as spam: <asp:CheckBox ID="CharsetEnCheckBox" runat="server" Text="English" /> <asp:CheckBox ID="CharsetRuCheckBox" runat="server" Text="Russian" />
               <asp:CheckBox ID="CharsetCnCheckBox" runat="server" Text="Chinese" /> <asp:CheckBox ID="CharsetJpCheckBox" runat="server" Text="Japanese" /></p>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView6" runat="server">
            <table><tr>
                <td>Groups of the account<br /><asp:ListBox ID="MyGroupListBox" runat="server" Rows="8" /></td>
                <td><asp:Button ID="GroupAddButton" runat="server" Text="&lt; Add" OnClick="GroupAddButton_Click" CausesValidation="false" /><br />
                    <asp:Button ID="GroupDelButton" runat="server" Text="Remove &gt;" OnClick="GroupDelButton_Click" CausesValidation="false" /></td>
                <td>Groups of the domain<br /><asp:ListBox ID="GroupListBox" runat="server" Rows="8" /></td>
            </tr></table>
            <asp:Label ID="GroupErrorLabel" runat="server" ForeColor="Red" Visible="false" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView7" runat="server">
            <p>Second id <asp:TextBox ID="User2ndTextBox" runat="server" Columns="20" Enabled="false" /><asp:Label ID="DomainLabel2" runat="server" /></p>
            <asp:Panel ID="RefereePanel" runat="server" Visible="false">
                <p>Referees (ids, separated by ;) <asp:TextBox ID="RefereeTextBox" runat="server" Columns="40" /></p>
            </asp:Panel>
            <telerik:RadAjaxPanel ID="RadAjaxPanel3" runat="server" Visible="false">
                <p>One-time password: <asp:Label ID="OtpUseLabel" runat="server" />
                   <asp:Button ID="DeleteOtpButton" runat="server" Text="Remove" OnClick="DeleteOtpButton_Click" CausesValidation="false" /></p>
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView8" runat="server" />
    </telerik:RadMultiPage>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" CausesValidation="false" />
    <asp:Button ID="CancelButton" runat="server" Text="Cancel" Visible="false" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
