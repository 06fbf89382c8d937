<%@ Page Language="C#" Inherits="Domain_Organization_OrgzPartSelect" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Move to</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .RadTreeView a { color: #000; text-decoration: none; }</style>
    <script type="text/javascript">
        var target = null;
        function OrgzTree_NodeClicked(sender, args) { target = args.get_node().get_value(); }
        function OKClicked() {
            if (!target) { alert('Select the department to move to.'); return false; }
            if (window.opener && window.opener.MovePart) window.opener.MovePart('<%= _movOrzId %>', target);
            window.close();
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <div>Move the department below:</div>
    <telerik:RadTreeView ID="OrgzTree" runat="server" OnClientNodeClicked="OrgzTree_NodeClicked" />
    <input type="button" value="OK" onclick="OKClicked()" />
    <input type="button" value="Cancel" onclick="window.close()" />
    </form>
</body>
</html>
