<%@ Page Language="C#" Inherits="MailServer_Archive_LogList" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="Help" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Archive access log</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; } .rgPager a { margin: 0 2px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Image ID="Image2" runat="server" ImageUrl="~/Images/MainTree/Log.gif" AlternateText="" />
        <asp:Localize ID="Localize1" runat="server" Text="Archive access log" /> <uc:Help ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" PageSize="20" OnNeedDataSource="LogGrid_NeedDataSource">
        <MasterTableView NoMasterRecordsText="No accesses.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="No" DataField="No" HeaderText="No" />
                <telerik:GridBoundColumn UniqueName="AccessTime" DataField="AccessTime" HeaderText="Time" />
                <telerik:GridBoundColumn UniqueName="AdminID" DataField="AdminID" HeaderText="Administrator" />
                <telerik:GridBoundColumn UniqueName="AgentIP" DataField="AgentIP" HeaderText="IP" />
                <telerik:GridBoundColumn UniqueName="Operation" DataField="Operation" HeaderText="Operation" />
                <telerik:GridBoundColumn UniqueName="DomainUser" DataField="DomainUser" HeaderText="Mailbox owner" />
                <telerik:GridBoundColumn UniqueName="MsgID" DataField="MsgID" HeaderText="Message" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
