<%@ Page Language="C#" Inherits="MailServer_Report_SmtpsReportList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SMTP send reports</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } dt { margin-top: 8px; font-weight: bold; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>SMTP send reports</h3>
    <dl>
        <dt><a href="SmtpsReport1.aspx">Statistics</a></dt>
        <dd>Mails sent and failed by day and by hour, with the bytes sent, the recipient domains and the sender domains.</dd>
        <dt><a href="SmtpsReport2.aspx">Failures</a></dt>
        <dd>Failed sends by day, and by sender and recipient domain with the sends behind each.</dd>
    </dl>
    </form>
</body>
</html>
