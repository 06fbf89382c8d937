<%@ Page Language="C#" Inherits="Domain_Approval_Export1" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Approval export</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <p>Writes the approval documents of 2016-01-01 to 2017-05-31 as CSV into the site's WebTemp folder.</p>
    <asp:Button ID="OKButton" runat="server" Text="Approvals" OnClick="OKButton_Click" />
    <asp:Button ID="OKButton1" runat="server" Text="Approvals and co-operations" OnClick="OKButton1_Click" />
    </form>
</body>
</html>
