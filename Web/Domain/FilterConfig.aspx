<%@ Page Language="C#" Inherits="Domain_FilterConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="Filter" Src="~/Domain/filter.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Message filters</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .RadMultiPage { margin-top: 8px; } .RadPageView div { margin: 4px 0; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3>Message filters: <asp:Label ID="TitleLabel" runat="server" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" HelpIndex="domain_filter" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab ID="Tab1" Text="Sender" /><telerik:RadTab ID="Tab2" Text="Subject" /><telerik:RadTab ID="Tab3" Text="Body" /><telerik:RadTab ID="Tab4" Text="Attachment" /><telerik:RadTab ID="Tab5" Text="Mail from" /><telerik:RadTab ID="Tab6" Text="Other" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server" CssClass="RadMultiPage">
        <telerik:RadPageView ID="PageView1" runat="server" CssClass="RadPageView">
            <uc:Filter ID="FromFilterPage" runat="server" Title="Sender" Description="Mail whose From header holds one of these words is refused." />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server" CssClass="RadPageView">
            <uc:Filter ID="SubjectFilterPage" runat="server" Title="Subject" Description="Mail whose subject holds one of these words is refused." />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView3" runat="server" CssClass="RadPageView">
            <uc:Filter ID="BodyFilterPage" runat="server" Title="Body" Description="Mail whose body holds one of these words is refused." />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView4" runat="server" CssClass="RadPageView">
            <uc:Filter ID="AttachFilterPage" runat="server" Title="Attachment" Description="Mail with an attachment whose name holds one of these words is refused." />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView5" runat="server" CssClass="RadPageView">
            <uc:Filter ID="MailFromFilterPage" runat="server" Title="Mail from" Description="Mail whose envelope sender (MAIL FROM) holds one of these words is refused." />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView6" runat="server" CssClass="RadPageView">
            <div><asp:CheckBox ID="SizeCheckBox" runat="server" Text="Refuse mail larger than" />
                <asp:TextBox ID="SizeTextBox" runat="server" Columns="8" /> KB
                <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="SizeTextBox" Type="Integer" MinimumValue="0" MaximumValue="2147483647"
                    ErrorMessage="Enter a size in KB." /></div>
            <div><asp:CheckBox ID="NoTitleCheckBox" runat="server" Text="Refuse mail with no subject" /></div>
            <div><asp:CheckBox ID="NoLocalCheckBox" runat="server" Text="Refuse mail that claims to come from this domain but comes from outside" /></div>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <p><asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    </form>
</body>
</html>
