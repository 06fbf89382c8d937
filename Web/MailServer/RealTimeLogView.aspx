<%@ Page Language="C#" Inherits="MailServer_RealTimeLogView" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Real-time log</title>
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Timer ID="Timer1" runat="server" Interval="10000" OnTick="Timer1_Tick" />
    <h3>Real-time log</h3>
    Service:
    <asp:DropDownList ID="ServiceList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ServiceList_SelectedIndexChanged">
        <asp:ListItem Value="ALL" Text="All" />
        <asp:ListItem Value="SMTP" />
        <asp:ListItem Value="POP3" />
        <asp:ListItem Value="FTP" />
        <asp:ListItem Value="HTTP" />
        <asp:ListItem Value="TIME" />
        <asp:ListItem Value="RADIUS" />
        <asp:ListItem Value="OPENVPN" />
        <asp:ListItem Value="FD" />
    </asp:DropDownList>
    <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
    <telerik:RadGrid ID="RealTimeLogGrid" runat="server" OnNeedDataSource="RealTimeLogGrid_NeedDataSource">
        <MasterTableView NoMasterRecordsText="The log is empty." PageSize="1000">
            <Columns>
                <telerik:GridBoundColumn UniqueName="Date" DataField="Date" HeaderText="Time" />
                <telerik:GridBoundColumn UniqueName="ServerType" DataField="ServerType" HeaderText="Service" />
                <telerik:GridBoundColumn UniqueName="Message" DataField="Message" HeaderText="Message" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
