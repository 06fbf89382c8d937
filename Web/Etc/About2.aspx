<%@ Page Language="C#" Inherits="Etc_About" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>About</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Mail server administration</h3>
    <p>Choose a page of your domain in the tree.</p>
    </form>
</body>
</html>
