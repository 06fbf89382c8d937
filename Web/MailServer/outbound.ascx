<%@ Control Language="C#" Inherits="MailServer_Outbound" AutoEventWireup="true" %>
<asp:Localize ID="Localize1" runat="server" /><asp:CheckBox ID="OutboundCheckBox" runat="server" /><asp:Localize ID="Localize2" runat="server" Text="Send all mail through this host" />
<table>
<tr><td><asp:Localize ID="Localize3" runat="server" Text="Address" /></td><td><asp:TextBox ID="IPTextBox" runat="server" Columns="16" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="IPTextBox" ValidationExpression="\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}" Display="Dynamic" Text="An IPv4 address" /></td></tr>
<tr><td><asp:Localize ID="Localize4" runat="server" Text="Port" /></td><td><asp:TextBox ID="PortTextBox" runat="server" Columns="6" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="PortTextBox" Display="Dynamic" Text="*" /></td></tr>
<tr><td><asp:Localize ID="Localize5" runat="server" Text="Account" /></td><td><asp:TextBox ID="IDTextBox" runat="server" Columns="30" /></td></tr>
<tr><td><asp:Localize ID="Localize6" runat="server" Text="Password" /></td><td><asp:TextBox ID="PwdTextBox" runat="server" Columns="30" /></td></tr>
</table>
