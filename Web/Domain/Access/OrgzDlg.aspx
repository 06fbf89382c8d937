<%@ Page Language="C#" Inherits="Domain_Access_OrgzDlg" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Departments</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
    <script type="text/javascript">
        // A department's access group has the department's id: hands the ticked ones to the
        // opener as groups, "G<id>;<id>;..." (ResourceAccess.ascx).
        function OKClicked() {
            var ids = [], boxes = document.getElementById('<%= OrgzTree.ClientID %>').getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++) if (boxes[i].type == 'checkbox' && boxes[i].checked && boxes[i].value) ids.push(boxes[i].value);
            if (window.opener && window.opener.ResourceAccess_Add) window.opener.ResourceAccess_Add('G' + ids.join(';'));
            window.close(); return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <asp:Localize ID="Localize1" runat="server" Text="Organisation chart:" />
    <telerik:RadComboBox ID="OrgzComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="OrgzComboBox_SelectedIndexChanged" /><br />
    <asp:Localize ID="Localize2" runat="server" Text="Tick the departments:" />
    <telerik:RadTreeView ID="OrgzTree" runat="server" CheckBoxes="true" />
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClientClick="return OKClicked();" />
    <asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
