<%@ Page Language="C#" Inherits="Domain_Access_UserDlg" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Users</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
    <script type="text/javascript">
        // Hands the ticked accounts to the opener as "U<id>;<id>;..." (ResourceAccess.ascx's AddUsers).
        function OKClicked() {
            var ids = [], boxes = document.getElementById('<%= UserView.ClientID %>').getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++) if (boxes[i].type == 'checkbox' && boxes[i].checked) ids.push(boxes[i].value);
            if (window.opener && window.opener.ResourceAccess_Add) window.opener.ResourceAccess_Add('U' + ids.join(';'));
            window.close(); return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <p><asp:Localize ID="Localize1" runat="server" Text="Name or id" /> <asp:TextBox ID="NameFilterTextBox" runat="server" />
       <asp:Button ID="FilterButton" runat="server" Text="Find" OnClick="FilterButton_Click" /></p>
    <asp:Localize ID="Localize2" runat="server" Text="Tick the accounts:" />
    <telerik:RadTreeView ID="UserView" runat="server" CheckBoxes="true" />
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClientClick="return OKClicked();" />
    <asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
