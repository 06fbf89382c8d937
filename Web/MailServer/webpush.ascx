<%@ Control Language="C#" Inherits="MailServer_WebPush" AutoEventWireup="true" %>
<asp:CheckBox ID="WebPushCheckBox" runat="server" Text="Send browser notifications (web push)" />
<table>
<tr><td>Public key</td><td><asp:TextBox ID="PublicKeyTextBox" runat="server" Columns="90" /></td></tr>
<tr><td>Private key</td><td><asp:TextBox ID="PrivateKeyTextBox" runat="server" Columns="50" /></td></tr>
</table>
<asp:Button ID="CreateKeyButton" runat="server" Text="Create keys" Enabled="false" UseSubmitBehavior="false"
    OnClientClick="__doPostBack('RadAjaxManager1', 'CreateWebPushKey'); return false;" />
<asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
