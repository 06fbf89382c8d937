<%@ Page Language="C#" Inherits="Domain_Organization_OrgzPartItem" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Department</title>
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
        <tr><td>View order</td><td><telerik:RadNumericTextBox ID="ViewOrderTextBox" runat="server" /></td></tr>
    </table>
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
    <input type="button" value="Cancel" onclick="window.close()" />
    </form>
</body>
</html>
