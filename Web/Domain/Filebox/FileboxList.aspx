<%@ Page Language="C#" Inherits="Domain_Filebox_FileboxList" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Shared file boxes</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Image ID="Image1" runat="server" Visible="false" /><asp:Localize ID="Localize1" runat="server" Text="Shared file boxes" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadGrid ID="FileboxGrid" runat="server" OnNeedDataSource="Grid_NeedDataSource" OnDeleteCommand="Grid_DeleteCommand">
        <MasterTableView DataKeyNames="fb_id,fb_name" NoMasterRecordsText="None.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="fb_name" HeaderText="Name">
                    <ItemTemplate><a href="<%# GetConfigUrl(Eval("fb_id")) %>"><%# Server.HtmlEncode((string)Eval("fb_name")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="fb_desc" DataField="fb_desc" HeaderText="Description" />
                <telerik:GridTemplateColumn UniqueName="fb_maxSize" HeaderText="Size">
                    <ItemTemplate><%# (long)Eval("fb_maxSize") / 1048576 %> MB</ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="fb_order" DataField="fb_order" HeaderText="Order" />
                <telerik:GridTemplateColumn UniqueName="DeleteColumn" HeaderText="">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Delete it?');" /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <a id="NewButton" href="<%= GetConfigUrl(null) %>">New file box</a>
    </form>
</body>
</html>
