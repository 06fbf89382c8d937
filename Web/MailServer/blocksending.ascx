<%@ Control Language="C#" Inherits="MailServer_BlockSending" AutoEventWireup="true" %>
<asp:Localize ID="Localize1" runat="server" /><asp:Image ID="Image2" runat="server" Visible="false" />
<asp:CheckBox ID="BlockCheckBox" runat="server" /><asp:Localize ID="Localize2" runat="server" Text="Block sending to other domains" /><br />
<asp:CheckBox ID="AttachCheckBox" runat="server" Text="Block only mail with attachments" /><br />
<asp:Localize ID="Localize3" runat="server" Text="Domains still allowed:" />
<asp:TextBox ID="DomainTextBox" runat="server" Columns="30" />
<asp:Button ID="AddButton" runat="server" Text="Add" OnClick="AddButton_Click" CausesValidation="false" /><br />
<asp:Localize ID="Localize4" runat="server" /><asp:ListBox ID="DomainListBox" runat="server" Rows="4" Width="300px" />
<asp:Button ID="DelButton" runat="server" Text="Remove" OnClick="DelButton_Click" CausesValidation="false" />
<table>
<tr><td><asp:Localize ID="Localize5" runat="server" Text="Return mail from" /><asp:Localize ID="Localize6" runat="server" /></td><td><asp:TextBox ID="RetFromTextBox" runat="server" Columns="40" /></td></tr>
<tr><td><asp:Localize ID="Localize7" runat="server" Text="Subject" /><asp:Localize ID="Localize8" runat="server" /></td><td><asp:TextBox ID="RetSubjectTextBox" runat="server" Columns="40" /></td></tr>
<tr><td><asp:Localize ID="Localize9" runat="server" Text="Message" /><asp:Localize ID="Localize10" runat="server" /></td><td><asp:TextBox ID="RetMsgTextBox" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
</table>
