<%@ Page Language="C#" Inherits="Domain_Organization_OrgzItem" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Member</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
    <script type="text/javascript">
        function CloseOnReload() {
            if (window.opener && window.opener.RefreshNode) window.opener.RefreshNode();
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <table>
        <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" /></td></tr>
        <tr><td>Title</td><td><telerik:RadComboBox ID="TitleComboBox" runat="server" /></td></tr>
    </table>
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
    <input type="button" value="Cancel" onclick="window.close()" />
    </form>
</body>
</html>
