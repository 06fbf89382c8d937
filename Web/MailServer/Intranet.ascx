<%@ Control Language="C#" Inherits="MailServer_Intranet" AutoEventWireup="true" %>
<asp:Label ID="DescLabel1" runat="server" /><br />
<asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Treat these addresses as the intranet:" /><br />
<asp:ListBox ID="IntranetListBox" runat="server" Rows="4" Width="300px" /><br />
<asp:Label ID="DescLabel2" runat="server" />
<asp:Button ID="AddButton" runat="server" Text="Add" UseSubmitBehavior="false" OnClientClick="return AddIpEntry('Intranet|0');" />
<asp:Button ID="RemoveButton" runat="server" Text="Remove" OnClick="RemoveButton_Click" CausesValidation="false" />
