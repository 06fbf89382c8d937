<%@ Control Language="C#" Inherits="MailServer_Relay" AutoEventWireup="true" %>
<script type="text/javascript">
    function Relay_Lists(allow) {
        document.getElementById("<%= AllowExListBox.ClientID %>").disabled = !allow;
        document.getElementById("<%= DenyExListBox.ClientID %>").disabled = allow;
    }
    function Relay_AllowButtonClick() { Relay_Lists(true); }
    function Relay_DenyButtonClick() { Relay_Lists(false); }
</script>
<asp:RadioButton ID="AllowButton" runat="server" GroupName="Relay" Text="Relay for every address, except:" /><br />
<asp:ListBox ID="AllowExListBox" runat="server" Rows="4" Width="300px" />
<input type="button" value="Add" onclick="return AddIpEntry('Relay|0');" /><br />
<asp:RadioButton ID="DenyButton" runat="server" GroupName="Relay" Text="Relay for no address, except:" /><br />
<asp:ListBox ID="DenyExListBox" runat="server" Rows="4" Width="300px" />
<input type="button" value="Add" onclick="return AddIpEntry('Relay|1');" /><br />
<asp:Button ID="RemoveButton" runat="server" Text="Remove the selected" OnClick="RemoveButton_Click" CausesValidation="false" />
