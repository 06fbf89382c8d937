<%@ Page Language="C#" Inherits="MailServer_Report_ImapReportList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>IMAP reports</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } dt { margin-top: 8px; font-weight: bold; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>IMAP reports</h3>
    <dl>
        <dt><a href="../ImapLogList.aspx">Sessions</a></dt>
        <dd>The IMAP sessions one by one, by client IP, user and result.</dd>
    </dl>
    </form>
</body>
</html>
