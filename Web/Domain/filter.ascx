<%@ Control Language="C#" AutoEventWireup="true" Inherits="Domain_Filter" %>
<div class="Aligned100"><asp:Label BackColor="#F0F0F0" ID="TitleLabel" runat="server" Text="" Font-Bold="True"></asp:Label></div>
<div class="Aligned100"><asp:Label BackColor="#F0F0F0" ID="DescLabel" runat="server" Text=""></asp:Label></div>
<div class="AlignedLong"><asp:CheckBox ID="ApplyCheckBox" runat="server" Text='<%$ Resources:DomainResource,apply%>' Checked="True" /></div>
<asp:TextBox ID="WordTextBox" runat="server" Width="166px"></asp:TextBox>
<asp:Button ID="AddButton" runat="server" Text='<%$ Resources:DomainResource,AddWordButton%>' onclick="AddButton_Click" />
<asp:ListBox ID="WordListBox" runat="server" Height="112px" Width="182px"></asp:ListBox> 
<asp:Button ID="RemoveButton" runat="server" Text='<%$ Resources:DomainResource,DeleteWordButton%>' onclick="RemoveButton_Click" />

<telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
</telerik:RadAjaxPanel>
