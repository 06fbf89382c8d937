<%@ Control Language="C#" Inherits="MailServer_IpAccess" AutoEventWireup="true" %>
<asp:RadioButton ID="AllowButton" runat="server" GroupName="IpAccess" Text="Every address may connect, except:" /><br />
<asp:ListBox ID="AllowExListBox" runat="server" Rows="4" Width="300px" />
<input type="button" value="Add" onclick="return AddIpEntry('IpAccess|0');" /><br />
<asp:RadioButton ID="DenyButton" runat="server" GroupName="IpAccess" Text="No address may connect, except:" /><br />
<asp:ListBox ID="DenyExListBox" runat="server" Rows="4" Width="300px" />
<input type="button" value="Add" onclick="return AddIpEntry('IpAccess|1');" /><br />
<asp:Button ID="RemoveButton" runat="server" Text="Remove the selected" OnClick="RemoveButton_Click" CausesValidation="false" />
