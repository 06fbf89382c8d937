<%@ Page Language="C#" Inherits="Domain_Approval_SelectOrgz" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Choose people</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .RadTreeView a { color: #000; text-decoration: none; }</style>
    <script type="text/javascript">
        // Hands the ticked people to the opener as [{ label, id }] (the node's text and id).
        function OKClicked() {
            var people = [], boxes = document.getElementById('<%= OrgzTree.ClientID %>').getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++) {
                var b = boxes[i];
                if (b.type != 'checkbox' || !b.checked) continue;
                var a = b.parentNode.querySelector('a[data-value]');
                people.push({ label: a.innerText, id: b.value });
            }
            if (window.opener && window.opener.SetReferees) window.opener.SetReferees(people);
            window.close(); return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <div>Tick the people:</div>
    <telerik:RadTreeView ID="OrgzTree" runat="server" CheckBoxes="true" />
    <input type="button" value="OK" onclick="return OKClicked()" />
    <input type="button" value="Cancel" onclick="window.close()" />
    </form>
</body>
</html>
