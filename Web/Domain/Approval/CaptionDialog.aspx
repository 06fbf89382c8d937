<%@ Page Language="C#" Inherits="Domain_Approval_CaptionDialog" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Caption</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
    <script type="text/javascript">
        function OKClicked() {
            var caption = document.getElementById('<%= CaptionTextBox.ClientID %>').value;
            if (window.opener && window.opener.SetCaption) window.opener.SetCaption(caption);
            window.close(); return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:Localize ID="Localize1" runat="server" Text="Caption (e.g. a role in place of a person):" />
    <asp:TextBox ID="CaptionTextBox" runat="server" />
    <asp:Localize ID="Localize2" runat="server" Text="" />
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClientClick="return OKClicked();" />
    <asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
