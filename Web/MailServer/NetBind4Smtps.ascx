<%@ Control Language="C#" Inherits="MailServer_NetBind4Smtps" AutoEventWireup="true" %>
<asp:RadioButton ID="AllowAllButton" runat="server" GroupName="NetBind4Smtps" Text="Any address" /><br />
<asp:RadioButton ID="AllowIpButton" runat="server" GroupName="NetBind4Smtps" Text="This address:" />
<asp:TextBox ID="IpTextBox" runat="server" Columns="16" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="IpTextBox" ValidationExpression="\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}" Display="Dynamic" Text="An IPv4 address" />
