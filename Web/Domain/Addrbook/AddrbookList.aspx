<%@ Page Language="C#" Inherits="Domain_Addrbook_AddrbookList" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Shared address books</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Image ID="Image1" runat="server" Visible="false" /><asp:Localize ID="Localize1" runat="server" Text="Shared address books" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadGrid ID="AddrbookGrid" runat="server" OnNeedDataSource="Grid_NeedDataSource" OnDeleteCommand="Grid_DeleteCommand">
        <MasterTableView DataKeyNames="ab_id,ab_name" NoMasterRecordsText="None.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="ab_name" HeaderText="Name">
                    <ItemTemplate><a href="<%# GetConfigUrl(Eval("ab_id")) %>"><%# Server.HtmlEncode((string)Eval("ab_name")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="ab_desc" DataField="ab_desc" HeaderText="Description" />
                <telerik:GridBoundColumn UniqueName="ab_order" DataField="ab_order" HeaderText="Order" />
                <telerik:GridTemplateColumn UniqueName="DeleteColumn" HeaderText="">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Delete it?');" /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <a id="NewButton" href="<%= GetConfigUrl(null) %>">New address book</a>
    </form>
</body>
</html>
