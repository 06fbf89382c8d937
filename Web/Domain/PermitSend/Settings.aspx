<%@ Page Language="C#" Inherits="Domain_PermitSend_Settings" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Send permission settings</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } td { vertical-align: top; padding: 3px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Label ID="TitleLabel" runat="server" Text="Send permission settings" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
        <Tabs><telerik:RadTab ID="Tab1" Text="General" /><telerik:RadTab ID="Tab2" Text="Reject mail" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
        <telerik:RadPageView ID="PageView1" runat="server">
            <table>
                <tr><td colspan="2"><asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Hold mail for a confirmer's permission" /></td></tr>
                <tr><td>Keep held mail (days)</td><td><telerik:RadNumericTextBox ID="RetainDaysTextBox" runat="server" Width="60px" /></td></tr>
                <tr><td colspan="2"><asp:CheckBox ID="FilterCheckBox1" runat="server" Text="Filter option 1" />
                    <asp:CheckBox ID="FilterCheckBox2" runat="server" Text="Filter option 2" /></td></tr>
                <tr><td>Filter URL</td><td><asp:TextBox ID="FilterUrlTextBox" runat="server" Columns="60" /></td></tr>
            </table>
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server">
            <table>
                <tr><td colspan="2"><asp:CheckBox ID="RejectMailApplyCheckBox" runat="server" Text="Tell the sender when a mail is rejected" /></td></tr>
                <tr><td>From address</td><td><asp:TextBox ID="FromAddrTextBox" runat="server" Columns="40" /></td></tr>
                <tr><td>From name</td><td><asp:TextBox ID="FromNameTextBox" runat="server" Columns="40" /></td></tr>
                <tr><td>Subject (&lt;$src_subject$&gt;)</td><td><asp:TextBox ID="SubjectTextBox" runat="server" Columns="60" /></td></tr>
                <tr><td>Body (&lt;$rcpt_addr$&gt;, &lt;$confirmer_name$&gt;, &lt;$confirmer_addr$&gt;)</td>
                    <td><asp:TextBox ID="BodyTextBox" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
            </table>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
