<%@ Page Language="C#" Inherits="Domain_Approval_PersonSelectDialog" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Choose a person</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .RadTreeView a { color: #000; text-decoration: none; }</style>
    <script type="text/javascript">
        var chosen = null;
        // Departments carry "*", people their account id; the department is the node above.
        function OrgzTree_NodeClicked(sender, args) {
            var n = args.get_node(), a = null;
            chosen = n.get_value() == '*' ? null : n;
            if (chosen) {
                var li = document.querySelector('#<%= OrgzTree.ClientID %> a[data-value="' + n.get_value() + '"]').parentNode.parentNode.parentNode;
                a = li && li.tagName == 'LI' ? li.querySelector('a[data-value]') : null;
                chosen = { name: n.get_text(), dept: a ? a.innerText : '', id: n.get_value() };
            }
        }
        function OKClicked() {
            if (!chosen) { alert('Choose a person.'); return false; }
            if (window.opener && window.opener.SetPerson) window.opener.SetPerson(chosen.name, chosen.dept, chosen.id);
            window.close(); return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <asp:Localize ID="Localize1" runat="server" Text="Organisation chart:" />
    <telerik:RadComboBox ID="RsOrgzComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RsOrgzComboBox_SelectedIndexChanged" />
    <telerik:RadTreeView ID="OrgzTree" runat="server" OnClientNodeClicked="OrgzTree_NodeClicked" />
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClientClick="return OKClicked();" />
    <asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
