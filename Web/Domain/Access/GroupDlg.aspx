<%@ Page Language="C#" Inherits="Domain_Access_GroupDlg" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Security groups</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
    <script type="text/javascript">
        // Hands the ticked groups to the opener as "G<id>;<id>;..." (ResourceAccess.ascx's AddGroups).
        function OKClicked() {
            var ids = [], boxes = document.getElementById('<%= GroupView.ClientID %>').getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++) if (boxes[i].type == 'checkbox' && boxes[i].checked) ids.push(boxes[i].value);
            if (window.opener && window.opener.ResourceAccess_Add) window.opener.ResourceAccess_Add('G' + ids.join(';'));
            window.close(); return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <asp:Localize ID="Localize1" runat="server" Text="Tick the groups:" />
    <telerik:RadTreeView ID="GroupView" runat="server" CheckBoxes="true" />
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClientClick="return OKClicked();" />
    <asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
