<%@ Control Language="C#" Inherits="MailServer_LogOption4Smtps" AutoEventWireup="true" %>
<asp:Localize ID="Localize1" runat="server" /><asp:CheckBox ID="FileCheckBox" runat="server" Text="Log to files" /> <asp:Label ID="DescLabel1" runat="server" /><br />
<asp:Localize ID="Localize2" runat="server" /><asp:CheckBox ID="DetailCheckBox" runat="server" Text="Log each transaction in detail" /><br />
<asp:Localize ID="Localize3" runat="server" /><asp:CheckBox ID="DbCheckBox" runat="server" Text="Log to the database" /> <asp:Label ID="DescLabel2" runat="server" />
