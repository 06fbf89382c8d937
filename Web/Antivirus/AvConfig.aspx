<%@ Page Language="C#" Inherits="Antivirus_AvConfig" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Antivirus</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; } .rgMasterTable th { font-weight: bold; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { window.addEventListener("load", function () { document.getElementById("AppliedMessage").style.display = ""; }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
    <h3>Antivirus</h3>
    <p id="AppliedMessage" style="display: none; color: green">The settings are saved and the mail servers are told to reload them.</p>
    <p><asp:CheckBox ID="SophosCheckBox" runat="server" Text="Scan received mail for viruses" /></p>
    <p>Engine:
        <asp:RadioButton ID="ClamavButton" runat="server" GroupName="Engine" Text="ClamAV" />
        <asp:RadioButton ID="AvastButton" runat="server" GroupName="Engine" Text="Avast" />
        <asp:RadioButton ID="MseButton" runat="server" GroupName="Engine" Text="Microsoft Security Essentials" /></p>
    <p><asp:CheckBox ID="PreVirusCheckBox" runat="server" Text="Refuse mail carrying malware" /><br />
       <asp:CheckBox ID="DenyCheckBox" runat="server" Text="Refuse mail carrying dangerous scripts" /><br />
       <asp:CheckBox ID="DenyVbaCheckBox" runat="server" Text="Refuse mail carrying VBA macros" /></p>
    <p>Blocked attachment extensions (built in): <asp:Label ID="UnsafeAttachLabel" runat="server" /></p>
    <p>More blocked attachment extensions (separated by ;): <asp:TextBox ID="UnsafeAttach2" runat="server" Columns="60" /></p>
    <p><asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    </form>
</body>
</html>
