<%@ Page Language="C#" Inherits="Domain_SpamConfig" AutoEventWireup="true" ValidateRequest="false" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Spam settings</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .RadMultiPage { margin-top: 8px; } .RadPageView div { margin: 4px 0; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3>Spam settings: <asp:Label ID="TitleLabel" runat="server" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" HelpIndex="domain_spam" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab ID="Tab1" Text="Checks" /><telerik:RadTab ID="Tab2" Text="RBL servers" /><telerik:RadTab ID="Tab3" Text="IP exceptions" /><telerik:RadTab ID="Tab4" Text="Domain exceptions" /><telerik:RadTab ID="Tab5" Text="Spam summary mail" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server" CssClass="RadMultiPage">
        <telerik:RadPageView ID="PageView1" runat="server" CssClass="RadPageView">
            <div><asp:CheckBox ID="RcptToCheckBox" runat="server" Text="Refuse mail to more recipients than" />
                <asp:TextBox ID="RcptToTextBox" runat="server" Columns="5" />
                <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="RcptToTextBox" Type="Integer" MinimumValue="1" MaximumValue="10000" ErrorMessage="1 to 10000." /></div>
            <div><asp:CheckBox ID="SPFCheckBox" runat="server" Text="Check the sender's SPF record" /></div>
            <div><asp:CheckBox ID="spf2CheckBox" runat="server" Text="Check the sender ID (SPF 2.0)" /></div>
            <div><asp:CheckBox ID="SpamoutCheckBox" runat="server" Text="Use the learning spam filter" /></div>
            <div><asp:CheckBox ID="DkCheckBox" runat="server" Text="Check DomainKeys signatures" /></div>
            <div><asp:CheckBox ID="FromCheckBox" runat="server" Text="Let senders the administrator listed through" /></div>
            <div><asp:CheckBox ID="ContactCheckBox" runat="server" Text="Let senders in the users' contacts through" /></div>
            <div><asp:CheckBox ID="ScriptAttCheckBox" runat="server" Text="Refuse script attachments" /></div>
            <div><asp:CheckBox ID="PeattCheckBox" runat="server" Text="Refuse executable (PE) attachments" /></div>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server" CssClass="RadPageView">
            <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
                <div>RBL server: <asp:TextBox ID="RblTextBox" runat="server" Columns="30" />
                    <asp:Button ID="RblAddButton" runat="server" Text="Add" OnClick="RblAddButton_Click" CausesValidation="false" /></div>
                <div>Checked servers are asked; select one to remove it.</div>
                <telerik:RadTreeView ID="RblServerTree" runat="server" CheckBoxes="true" />
                <div><asp:Button ID="RblDelButton" runat="server" Text="Remove" OnClick="RblDelButton_Click" CausesValidation="false" /></div>
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView3" runat="server" CssClass="RadPageView">
            <telerik:RadAjaxPanel ID="RadAjaxPanel2" runat="server">
                <div>IP address: <asp:TextBox ID="SpamExTextBox" runat="server" Columns="18" />
                    Tag: <asp:TextBox ID="SpamExTagTextBox" runat="server" Columns="20" />
                    <asp:Button ID="SpamExAddButton" runat="server" Text="Add" OnClick="SpamExAddButton_Click" ValidationGroup="SpamEx" />
                    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="SpamExTextBox" ValidationGroup="SpamEx"
                        ValidationExpression="[0-9.*]+" ErrorMessage="Enter an IP address." /></div>
                <div><asp:ListBox ID="SpamExListBox" runat="server" Rows="6" Width="300px" />
                    <asp:Button ID="SpamExDelButton" runat="server" Text="Remove" OnClick="SpamExDelButton_Click" CausesValidation="false" /></div>
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView4" runat="server" CssClass="RadPageView">
            <telerik:RadAjaxPanel ID="RadAjaxPanel3" runat="server">
                <div>Sender domain: <asp:TextBox ID="SpamExDomainTextBox" runat="server" Columns="30" />
                    <asp:Button ID="SpamExDomainAddButton" runat="server" Text="Add" OnClick="SpamExDomainAddButton_Click" ValidationGroup="SpamExDomain" />
                    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="SpamExDomainTextBox" ValidationGroup="SpamExDomain"
                        ValidationExpression="[A-Za-z0-9.-]+" ErrorMessage="Enter a domain name." /></div>
                <div><asp:Label ID="SpamExDomainWarningLabel" runat="server" ForeColor="Red" /></div>
                <div><asp:ListBox ID="SpamExDomainListBox" runat="server" Rows="6" Width="300px" />
                    <asp:Button ID="SpamExDomainDelButton" runat="server" Text="Remove" OnClick="SpamExDomainDelButton_Click" CausesValidation="false" /></div>
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView5" runat="server" CssClass="RadPageView">
            <div><asp:CheckBox ID="SnApplyCheckBox" runat="server" Text="Send each user a summary of the mail held as spam" /></div>
            <div>On <asp:CheckBox ID="WeekCheckBox1" runat="server" Text="Sun" /> <asp:CheckBox ID="WeekCheckBox2" runat="server" Text="Mon" />
                <asp:CheckBox ID="WeekCheckBox3" runat="server" Text="Tue" /> <asp:CheckBox ID="WeekCheckBox4" runat="server" Text="Wed" />
                <asp:CheckBox ID="WeekCheckBox5" runat="server" Text="Thu" /> <asp:CheckBox ID="WeekCheckBox6" runat="server" Text="Fri" />
                <asp:CheckBox ID="WeekCheckBox7" runat="server" Text="Sat" /></div>
            <telerik:RadAjaxPanel ID="RadAjaxPanel4" runat="server">
                <div>At (HH:mm;...): <asp:TextBox ID="TimeListTextBox" runat="server" Columns="40" />
                    <telerik:RadTimePicker ID="NotifyTimePicker" runat="server" />
                    <asp:Button ID="TimeAddButton" runat="server" Text="Add" OnClick="TimeAddButton_Click" CausesValidation="false" /></div>
            </telerik:RadAjaxPanel>
            <div>From: <asp:TextBox ID="FromAddrTextBox" runat="server" Columns="20" />@<asp:Label ID="DomainLabel" runat="server" />
                Name: <asp:TextBox ID="FromNameTextBox" runat="server" Columns="20" /></div>
            <div>Subject: <asp:TextBox ID="SubjectTextBox" runat="server" Columns="60" /></div>
            <div>Text (HTML):<br /><asp:TextBox ID="BodyTextBox" runat="server" TextMode="MultiLine" Rows="10" Columns="80" /></div>
            <div>Links in the mail hold for <asp:TextBox ID="LinkValidDayTextBox" runat="server" Columns="4" /> days
                <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="LinkValidDayTextBox" Type="Integer" MinimumValue="1" MaximumValue="365" ErrorMessage="1 to 365." /></div>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <p><asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    </form>
</body>
</html>
