<%@ Page Language="C#" Inherits="Domain_Calendar_CalendarList" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Shared calendars</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Image ID="Image1" runat="server" Visible="false" /><asp:Localize ID="Localize1" runat="server" Text="Shared calendars" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadGrid ID="CalendarGrid" runat="server" OnNeedDataSource="CalendarGrid_NeedDataSource" OnDeleteCommand="CalendarGrid_DeleteCommand">
        <MasterTableView DataKeyNames="c_id,c_name" NoMasterRecordsText="None.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="c_name" HeaderText="Name">
                    <ItemTemplate><a href="CalendarConfig.aspx?id=<%# Eval("c_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# Server.HtmlEncode((string)Eval("c_name")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="c_desc" DataField="c_desc" HeaderText="Description" />
                <telerik:GridTemplateColumn UniqueName="DeleteColumn" HeaderText="">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Delete it?');" /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="NewButton" runat="server" Text="New calendar" OnClientClick="location.href = document.getElementById('NewLink').href; return false;" /><a id="NewLink" href="CalendarConfig.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>" style="display: none"></a><asp:Button ID="EditButton" runat="server" Visible="false" />
    </form>
</body>
</html>
