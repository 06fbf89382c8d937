<%@ Page Language="C#" Inherits="Domain_Organization_OrganizationList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Organisation charts</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Organisation charts</h3>
    <telerik:RadGrid ID="OrganizationGrid" runat="server" OnNeedDataSource="Grid_NeedDataSource" OnDeleteCommand="Grid_DeleteCommand">
        <MasterTableView DataKeyNames="or_id,or_name" NoMasterRecordsText="No organisation chart yet.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="or_name" HeaderText="Name">
                    <ItemTemplate><a href="<%# GetLink("OrganizationConfig.aspx", Eval("or_id")) %>"><%# Server.HtmlEncode((string)Eval("or_name")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="or_desc" DataField="or_desc" HeaderText="Description" />
                <telerik:GridTemplateColumn UniqueName="Links" HeaderText="">
                    <ItemTemplate>
                        <a href="<%# GetLink("OrganizationEdit.aspx", Eval("or_id")) %>">Chart</a>
                        <a href="<%# GetLink("OrgzTitleEdit.aspx", Eval("or_id")) %>">Job titles</a>
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" ConfirmText="Delete this chart with its departments and titles?" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <a id="NewButton" href="<%= GetLink(null, null) %>">New chart</a>
    </form>
</body>
</html>
