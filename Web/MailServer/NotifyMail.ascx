<%@ Control Language="C#" Inherits="MailServer_NotifyMail" AutoEventWireup="true" %>
<table>
<tr><td>Administrators' addresses (separated by ;)</td><td><asp:TextBox ID="MailsTextBox" runat="server" Columns="40" /></td></tr>
<tr><td colspan="2"><asp:CheckBox ID="ApplyStgCheckBox" runat="server" Text="Notify the storage usage" /></td></tr>
<tr><td><asp:CheckBox ID="ApplyMboxLimitCheckBox" runat="server" Text="Notify a user whose mailbox is fuller than (%, 50-100)" /></td><td><asp:TextBox ID="MboxLimitTextBox" runat="server" Columns="4" /></td></tr>
<tr><td><asp:CheckBox ID="PwdExpireCheckBox" runat="server" Text="Notify a password expiring in (days, 3-100)" /></td><td><asp:TextBox ID="NotifyDaysTextBox" runat="server" Columns="4" /></td></tr>
</table>
