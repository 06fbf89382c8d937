<%@ Control Language="C#" Inherits="MailServer_Ip4Domestic" AutoEventWireup="true" %>
<script type="text/javascript">
    function Ip4Domestic_Add() {
        var ip1 = prompt("First address of the range"); if (!ip1) return false;
        var ip2 = prompt("Last address of the range", ip1); if (!ip2) return false;
        __doPostBack("RadAjaxManager1", "Ip4Domestic|" + ip1 + "|" + ip2);
        return false;
    }
</script>
<asp:Localize ID="Localize1" runat="server" Text="Address ranges treated as domestic (in addition to the built-in list):" /><br />
<asp:ListBox ID="IpListBox" runat="server" Rows="5" Width="300px" /><br />
<asp:Localize ID="Localize2" runat="server" Text="" />
<asp:Button ID="AddButton" runat="server" Text="Add" OnClientClick="return Ip4Domestic_Add();" UseSubmitBehavior="false" />
<asp:Button ID="RemoveButton" runat="server" Text="Remove" OnClick="RemoveButton_Click" CausesValidation="false" />
