<%@ Page Language="C#" Inherits="MailServer_Report_SmtprReportList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SMTP receive reports</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } dt { margin-top: 8px; font-weight: bold; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Localize ID="Localize1" runat="server" Text="SMTP receive reports" /></h3>
    <dl>
        <dt><a href="SmtprReport3.aspx"><asp:Localize ID="Localize2" runat="server" Text="Authentication" /></a></dt>
        <dd><asp:Localize ID="Localize3" runat="server" Text="The receive sessions by authentication type, and by client IP." /></dd>
        <dt><a href="../SmtprLogList.aspx"><asp:Localize ID="Localize4" runat="server" Text="Sessions" /></a></dt>
        <dd><asp:Localize ID="Localize5" runat="server" Text="The receive sessions one by one, by client, sender and spam type." /></dd>
    </dl>
    </form>
</body>
</html>
