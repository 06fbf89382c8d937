<%@ Control Language="C#" Inherits="MailServer_Auth" AutoEventWireup="true" %>
Authentication methods:<br />
<asp:CheckBox ID="AnonyCheckBox" runat="server" Text="Anonymous" /><br />
<asp:CheckBox ID="BasicCheckBox" runat="server" Text="Plain text" /><br />
<asp:CheckBox ID="CramCheckBox" runat="server" Text="CRAM-MD5" /><br />
<asp:CheckBox ID="SpaCheckBox" runat="server" Text="NTLM" />
