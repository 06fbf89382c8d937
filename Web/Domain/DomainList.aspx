<%@ Page Language="C#" Inherits="Domain_DomainList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Domains</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; } #DupError { color: red; }</style>
    <script type="text/javascript">
        function ShowErrorDupDomain() {
            document.getElementById('DupError').style.display = '';
        }
        function RefreshMainTree() {
            if (window.parent != window && window.parent.RefreshMainTree) window.parent.RefreshMainTree();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Domains</h3>
    <div id="DupError" style="display: none">The domain could not be created: the name is already used.</div>
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <telerik:RadGrid ID="DomainGrid" runat="server" OnNeedDataSource="DomainGrid_NeedDataSource" OnItemCommand="DomainGrid_ItemCommand">
        <MasterTableView DataKeyNames="dm_id,dm_name" CommandItemDisplay="Top" NoMasterRecordsText="No domain yet.">
            <CommandItemTemplate>
                <asp:LinkButton ID="AddButton" runat="server" CommandName="InitInsert" Text="New domain" CausesValidation="false" />
            </CommandItemTemplate>
            <Columns>
                <telerik:GridTemplateColumn UniqueName="dm_name" HeaderText="Domain">
                    <ItemTemplate><%# GetDomainText((string)Eval("dm_name"), Convert.ToInt32(Eval("dm_default"))) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="dm_desc" DataField="dm_desc" HeaderText="Description" />
                <telerik:GridTemplateColumn UniqueName="dm_maxuser" HeaderText="Max users">
                    <ItemTemplate><%# GetMaxUserText(Convert.ToInt32(Eval("dm_maxuser"))) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="du_count" DataField="du_count" HeaderText="Users" />
                <telerik:GridTemplateColumn UniqueName="dm_maxsenddaily" HeaderText="Daily sending">
                    <ItemTemplate><%# GetMaxCountText(Convert.ToInt32(Eval("dm_maxsenddaily"))) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="dm_maxmbox" HeaderText="Mailboxes">
                    <ItemTemplate><%# GetMaxMboxText(Convert.ToInt64(Eval("dm_maxmbox"))) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="DeleteColumn" HeaderText="">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" CausesValidation="false"
                        OnClientClick="return confirm('Delete this domain with all of its accounts?');" /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
            <EditFormSettings EditFormType="Template">
                <FormTemplate>
                    Domain: <asp:TextBox ID="DomainTextBox" runat="server" Columns="30" />
                    Description: <asp:TextBox ID="DescTextBox" runat="server" Columns="30" />
                    <asp:Button ID="InsertButton" runat="server" CommandName="PerformInsert" Text="Create" />
                    <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                </FormTemplate>
            </EditFormSettings>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
