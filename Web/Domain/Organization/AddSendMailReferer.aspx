<%@ Page Language="C#" Inherits="Domain_Organization_AddSendMailReferer" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Send-mail referers</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
    <script type="text/javascript">
        function CancelClicked() { window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
        <div>Mail sent from this department is also sent to:</div>
        <asp:DropDownList ID="DomainUserList" runat="server" />
        <asp:Button ID="AddRefererButton" runat="server" Text="Add" OnClick="AddRefererButton_Click" /><br />
        <asp:ListBox ID="RefererListBox" runat="server" Rows="8" Width="300" /><br />
        <asp:Button ID="DelRefererButton" runat="server" Text="Remove" OnClick="DelRefererButton_Click" />
        <p>
            <asp:CheckBox ID="AutoCreateCheckBox" runat="server" Text="Create a mailbox and a mail rule for each referer" /><br />
            Mailbox <asp:TextBox ID="MailboxNameTextBox" runat="server" />
            Mail rule <asp:TextBox ID="MailRuleNameTextBox" runat="server" />
        </p>
    </telerik:RadAjaxPanel>
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
    <asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClientClick="CancelClicked(); return false;" />
    </form>
</body>
</html>
