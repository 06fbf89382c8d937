<%@ Page Language="C#" Inherits="Domain_Access_AccessGroupList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Security groups</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Security groups</h3>
    <telerik:RadGrid ID="AccessGroupGrid" runat="server" OnNeedDataSource="Grid_NeedDataSource" OnDeleteCommand="Grid_DeleteCommand">
        <MasterTableView DataKeyNames="ag_id,ag_name" NoMasterRecordsText="No security groups.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="ag_name" HeaderText="Name">
                    <ItemTemplate><a href="<%# GetConfigUrl(Eval("ag_id")) %>"><%# Server.HtmlEncode((string)Eval("ag_name")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="ag_desc" DataField="ag_desc" HeaderText="Description" />
                <telerik:GridBoundColumn UniqueName="ag_count" DataField="ag_count" HeaderText="Members" />
                <telerik:GridTemplateColumn UniqueName="DeleteColumn" HeaderText="">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Delete this security group?');" /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="NewButton" runat="server" Text="New group" OnClick="NewButton_Click" />
    </form>
</body>
</html>
