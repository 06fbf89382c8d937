<%@ Control Language="C#" Inherits="MailServer_Maintenance" AutoEventWireup="true" %>
<table>
<tr><td>Keep SMTP receive logs (days)</td><td><asp:TextBox ID="RLogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="RLogTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="RLogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" Text="1-3650" /></td></tr>
<tr><td>Keep SMTP send logs (days)</td><td><asp:TextBox ID="SLogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="SLogTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="SLogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" Text="1-3650" /></td></tr>
<tr><td>Keep POP3 logs (days)</td><td><asp:TextBox ID="PLogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="PLogTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator3" runat="server" ControlToValidate="PLogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" Text="1-3650" /></td></tr>
<tr><td>Keep web logs (days)</td><td><asp:TextBox ID="WLogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="WLogTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator4" runat="server" ControlToValidate="WLogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" Text="1-3650" /></td></tr>
<tr><td>Keep event logs (days)</td><td><asp:TextBox ID="ELogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ELogTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator6" runat="server" ControlToValidate="ELogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" Text="1-3650" /></td></tr>
<tr><td>Keep undelivered mail (days)</td><td><asp:TextBox ID="SFailTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="SFailTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator5" runat="server" ControlToValidate="SFailTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" Text="1-3650" /></td></tr>
<tr><td>Keep trash (days)</td><td><asp:TextBox ID="TrashTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator7" runat="server" ControlToValidate="TrashTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator7" runat="server" ControlToValidate="TrashTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" Text="1-3650" /></td></tr>
<tr><td>Keep mass mail attachments (days)</td><td><asp:TextBox ID="MassAttachTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator8" runat="server" ControlToValidate="MassAttachTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator8" runat="server" ControlToValidate="MassAttachTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" Text="1-3650" /></td></tr>
</table>
<asp:Panel ID="RemoveOldLogPanel" runat="server" Visible="false">
    Remove all mail older than (days, 0 never) <asp:TextBox ID="OldMsgTextBox" runat="server" Columns="5" />
    <asp:RangeValidator ID="RangeValidator9" runat="server" ControlToValidate="OldMsgTextBox" Type="Integer" MinimumValue="0" MaximumValue="36500" Display="Dynamic" Text="0-36500" />
</asp:Panel>
