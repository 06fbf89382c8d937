<%@ Page Language="C#" Inherits="Mail_PermitSend_ViewFrame" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Held mail</title>
    <meta charset="utf-8" />
    <style type="text/css">html, body, form { height: 100%; margin: 0; font-family: sans-serif; font-size: 10pt; }</style>
    <script type="text/javascript">
        function ToolBarClicked(value) { $find('RadAjaxManager1').ajaxRequest(value); }
        function RefreshOpenerAndClose() {
            if (window.opener && window.opener.RefreshList) window.opener.RefreshList();
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <telerik:RadSplitter ID="RadSplitter1" runat="server" Orientation="Horizontal" Height="100%">
        <telerik:RadPane ID="TopPane" runat="server" Height="32px" Scrolling="None">
            <telerik:RadToolBar ID="RadToolBar1" runat="server" OnClientButtonClicked="ToolBarClicked">
                <Items>
                    <telerik:RadToolBarButton Text="Approve" Value="Confirm" />
                    <telerik:RadToolBarButton Text="Reject" Value="Reject" />
                </Items>
            </telerik:RadToolBar>
        </telerik:RadPane>
        <telerik:RadPane ID="MainPane" runat="server" />
    </telerik:RadSplitter>
    </form>
</body>
</html>
