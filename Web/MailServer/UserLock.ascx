<%@ Control Language="C#" Inherits="MailServer_UserLock" AutoEventWireup="true" %>
<asp:Localize ID="Localize6" runat="server" /><asp:Label ID="ServerLabel" runat="server" /><br />
<asp:CheckBox ID="LockCheckBox" runat="server" /><asp:Localize ID="Localize1" runat="server" Text="Lock the account" /><br />
<asp:Localize ID="Localize2" runat="server" Text="for" /> <asp:TextBox ID="LockTimeTextBox" runat="server" Columns="5" /> <asp:Localize ID="Localize4" runat="server" Text="minutes" />
<asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="LockTimeTextBox" Type="Integer" MinimumValue="1" MaximumValue="10000" Display="Dynamic" Text="1-10000" /><br />
<asp:Localize ID="Localize3" runat="server" Text="after" /> <asp:TextBox ID="LockFailTextBox" runat="server" Columns="5" /> <asp:Localize ID="Localize5" runat="server" Text="failed logons" />
<asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="LockFailTextBox" Type="Integer" MinimumValue="1" MaximumValue="1000" Display="Dynamic" Text="1-1000" />
