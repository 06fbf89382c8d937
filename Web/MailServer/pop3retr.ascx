<%@ Control Language="C#" Inherits="MailServer_Pop3Retr" AutoEventWireup="true" %>
<asp:CheckBox ID="Pop3CheckBox" runat="server" Text="Retrieve the users' external POP3 mail automatically" />
<table>
<tr><td>Interval (minutes, 5-120)</td><td><asp:TextBox ID="IntervalTextBox" runat="server" Columns="4" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="IntervalTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="IntervalTextBox" Type="Integer" MinimumValue="5" MaximumValue="120" Display="Dynamic" Text="5-120" /></td></tr>
<tr><td>Messages a retrieval (10-100)</td><td><asp:TextBox ID="RetrCountTextBox" runat="server" Columns="4" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="RetrCountTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="RetrCountTextBox" Type="Integer" MinimumValue="10" MaximumValue="100" Display="Dynamic" Text="10-100" /></td></tr>
<tr><td>Time-out (seconds, 30-300)</td><td><asp:TextBox ID="TimeoutTextBox" runat="server" Columns="4" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="TimeoutTextBox" Display="Dynamic" Text="*" />
    <asp:RangeValidator ID="RangeValidator3" runat="server" ControlToValidate="TimeoutTextBox" Type="Integer" MinimumValue="30" MaximumValue="300" Display="Dynamic" Text="30-300" /></td></tr>
</table>
