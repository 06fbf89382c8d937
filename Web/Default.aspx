<%@ Page Language="C#" Inherits="_Default" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Mail server administration</title>
    <meta charset="utf-8" />
    <style type="text/css">html, body, form { height: 100%; margin: 0; font-family: sans-serif; font-size: 10pt; }</style>
    <script type="text/javascript">
        // Rebuilds the navigation tree (pages call it after adding or removing a domain).
        function RefreshMainTree() {
            var nav = window.frames['LeftPane'];
            if (nav && nav.RefreshTree) nav.RefreshTree();
        }
        function OpenHelp() {
            window.open('<%= _helpUrl %>', 'help');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadSplitter ID="RadSplitter1" runat="server" Orientation="Horizontal" Width="100%" Height="100%">
        <telerik:RadPane ID="topPane" runat="server" Height="28px" Scrolling="None">
            <telerik:RadMenu ID="MainMenu" runat="server" />
        </telerik:RadPane>
        <telerik:RadPane ID="ContentPane" runat="server" Scrolling="None">
            <telerik:RadSplitter ID="RadSplitter2" runat="server">
                <telerik:RadPane ID="LeftPane" runat="server" Width="260px" ContentUrl="Navigator/Navigator.aspx" />
                <telerik:RadSplitBar ID="RadSplitBar1" runat="server" />
                <telerik:RadPane ID="RightPane" runat="server" ContentUrl="Etc/About.aspx" />
            </telerik:RadSplitter>
        </telerik:RadPane>
    </telerik:RadSplitter>
    </form>
</body>
</html>
