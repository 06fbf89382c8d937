<%@ Page Language="C#" Inherits="Navigator_Navigator" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="MainTree" Src="~/Navigator/MainTree.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Navigator</title>
    <meta charset="utf-8" />
    <style type="text/css">body { margin: 2px; font-family: sans-serif; font-size: 10pt; } .RadTreeView a { color: #000; text-decoration: none; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <uc:MainTree ID="MainTree1" runat="server" />
    </form>
</body>
</html>
