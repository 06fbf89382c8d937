<%@ Control Language="C#" Inherits="MailServer_Dns" AutoEventWireup="true" %>
<asp:Localize ID="Localize1" runat="server" Text="DNS servers (empty: the system's)" /><asp:Localize ID="Localize2" runat="server" /><br />
<asp:Localize ID="Localize3" runat="server" Text="First" /> <asp:TextBox ID="Dns1TextBox" runat="server" Columns="16" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="Dns1TextBox" ValidationExpression="\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}" Display="Dynamic" Text="An IPv4 address" />
<asp:Localize ID="Localize4" runat="server" /><asp:Localize ID="Localize5" runat="server" Text="Second" /> <asp:TextBox ID="Dns2TextBox" runat="server" Columns="16" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="Dns2TextBox" ValidationExpression="\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}" Display="Dynamic" Text="An IPv4 address" />
