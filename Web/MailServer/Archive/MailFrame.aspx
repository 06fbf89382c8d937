<%@ Page Language="C#" Inherits="MailServer_Archive_MailFrame" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Archived mail</title>
    <meta charset="utf-8" />
    <style type="text/css">html, body, form { height: 100%; margin: 0; font-family: sans-serif; font-size: 10pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server">
        <Windows><telerik:RadWindow ID="ViewHeaderWindow" runat="server" /></Windows>
    </telerik:RadWindowManager>
    <telerik:RadSplitter ID="RadSplitter1" runat="server" Orientation="Horizontal" Height="100%">
        <telerik:RadPane ID="TopPane" runat="server" Height="32px" Scrolling="None">
            <telerik:RadToolBar ID="RadToolBar1" runat="server" OnButtonClick="RadToolBar1_ButtonClick">
                <Items>
                    <telerik:RadToolBarButton Text="utf-8" Value="Enc_utf-8" />
                    <telerik:RadToolBarButton Text="euc-kr" Value="Enc_euc-kr" />
                    <telerik:RadToolBarButton Text="iso-2022-jp" Value="Enc_iso-2022-jp" />
                    <telerik:RadToolBarButton Text="iso-8859-1" Value="Enc_iso-8859-1" />
                </Items>
            </telerik:RadToolBar>
            <% if (!string.IsNullOrEmpty(_emlFile)) { %><a href="Download.ashx?file=<%= Server.UrlEncode(_emlFile) %>&amp;name=<%= Server.UrlEncode(_emlFile) %>">Save .eml</a><% } %>
        </telerik:RadPane>
        <telerik:RadPane ID="MainPane" runat="server" />
    </telerik:RadSplitter>
    </form>
</body>
</html>
