<%@ Control Language="C#" Inherits="MailServer_SenderQueue" AutoEventWireup="true" %>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
<asp:Image ID="Image1" runat="server" Visible="false" />Messages in the queue: <asp:Label ID="MsgCountLabel" runat="server" />
<asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" CausesValidation="false" />
<asp:Button ID="DeleteButton" runat="server" Text="Empty the queue" OnClick="DeleteButton_Click" CausesValidation="false" OnClientClick="return confirm('Delete every queued message?');" />
<asp:Image ID="Image2" runat="server" Visible="false" />
<table>
<tr><td>Return mail from</td><td><asp:TextBox ID="RetFromTextBox" runat="server" Columns="40" /></td></tr>
<tr><td>Subject</td><td><asp:TextBox ID="RetSubjectTextBox" runat="server" Columns="40" /></td></tr>
<tr><td>Message</td><td><asp:TextBox ID="RetMsgTextBox" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
<tr><td>HELO domain</td><td><asp:TextBox ID="HeloTextBox" runat="server" Columns="40" /></td></tr>
<tr><td colspan="2"><asp:CheckBox ID="TlsCheckBox" runat="server" Text="Use TLS when the receiving server offers it" /></td></tr>
</table>
