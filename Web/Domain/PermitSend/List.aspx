<%@ Page Language="C#" Inherits="Domain_PermitSend_List" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Send permission</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
    <script type="text/javascript">
        function NewRule() { location.href = 'Confirmer.aspx?new=true&domain=<%= _domainId %>'; }
        function OpenSettings() { location.href = 'Settings.aspx?domain=<%= _domainId %>'; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Image ID="Image1" runat="server" ImageUrl="../../Images/PermitSend.gif" AlternateText="" /> Send permission: confirmers</h3>
    <asp:Button ID="Button1" runat="server" Text="New confirmer" OnClientClick="NewRule(); return false;" />
    <asp:Button ID="Button2" runat="server" Text="Settings" OnClientClick="OpenSettings(); return false;" />
    <telerik:RadGrid ID="PsGrid" runat="server" OnNeedDataSource="PsGrid_NeedDataSource" OnDeleteCommand="PsGrid_DeleteCommand">
        <MasterTableView DataKeyNames="cr_id" NoMasterRecordsText="No confirmer is set for this domain.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="du_name" HeaderText="Confirmer">
                    <ItemTemplate><a href="Confirmer.aspx?domain=<%# _domainId %>&amp;crid=<%# Eval("cr_id") %>"><%# Server.HtmlEncode((string)Eval("du_name")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="du_userid" DataField="du_userid" HeaderText="Account" />
                <telerik:GridBoundColumn UniqueName="cr_name" DataField="cr_name" HeaderText="Description" />
                <telerik:GridBoundColumn UniqueName="cr_modify" DataField="cr_modify" HeaderText="Modified" DataFormatString="{0:g}" />
                <telerik:GridTemplateColumn UniqueName="Queue" HeaderText="Mails">
                    <ItemTemplate><a href="ConfirmerList.aspx?crid=<%# Eval("cr_id") %>">Queue</a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="DeleteColumn">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Delete this confirmer?');" /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
