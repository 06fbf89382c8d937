<%@ Control Language="C#" Inherits="MailServer_NetBind" AutoEventWireup="true" %>
<asp:Localize ID="Localize1" runat="server" Text="Addresses the server listens on:" /><br />
<asp:RadioButton ID="AllowAllButton" runat="server" GroupName="NetBind" /><asp:Localize ID="Localize2" runat="server" Text="All addresses" /><br />
<asp:RadioButton ID="AllowIpButton" runat="server" GroupName="NetBind" /><asp:Localize ID="Localize4" runat="server" Text="This address:" />
<asp:TextBox ID="IpTextBox" runat="server" Columns="16" /><asp:Localize ID="Localize5" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="IpTextBox" ValidationExpression="\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}" Display="Dynamic" Text="An IPv4 address" /><br />
<asp:Localize ID="Localize6" runat="server" Text="Port" /> <asp:Label ID="PortDescLabel1" runat="server" /><asp:Label ID="PortDescLabel2" runat="server" />
<asp:TextBox ID="PortTextBox" runat="server" Columns="6" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="PortTextBox" ValidationExpression="\d{1,5}" Display="Dynamic" Text="A port number" />
<asp:Panel ID="SslPanel" runat="server"><asp:Localize ID="Localize3" runat="server" Text="SSL port" /> <asp:Label ID="PortDescLabel3" runat="server" />
<asp:TextBox ID="SslPortTextBox" runat="server" Columns="6" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="SslPortTextBox" ValidationExpression="\d{1,5}" Display="Dynamic" Text="A port number" /></asp:Panel>
