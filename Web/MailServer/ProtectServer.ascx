<%@ Control Language="C#" Inherits="MailServer_ProtectServer" AutoEventWireup="true" %>
<asp:CheckBox ID="SendQueueCheckBox" runat="server" Text="Stop receiving when the send queue holds more than" />
<asp:TextBox ID="SendQueueTextBox" runat="server" Columns="6" /> messages
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="SendQueueTextBox" Display="Dynamic" Text="*" />
<asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="SendQueueTextBox" Type="Integer" MinimumValue="1" MaximumValue="1000000" Display="Dynamic" Text="1-1000000" />
