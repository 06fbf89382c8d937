<%@ Page Language="C#" Inherits="Rtds_RtdsBlockedIPs" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Blocked IPs</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; } .rgMasterTable th { font-weight: bold; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { window.addEventListener("load", function () { document.getElementById("AppliedMessage").style.display = ""; }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>IPs blocked by real-time detection</h3>
    <asp:SqlDataSource ID="BlockedIPDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:MC7DB %>" ProviderName="System.Data.SqlClient"
        SelectCommand="SELECT bi_ip, bi_category, bi_time FROM McBlockedIP ORDER BY bi_time DESC" />
    <telerik:RadGrid ID="RtdsGrid" runat="server" DataSourceID="BlockedIPDataSource" OnDeleteCommand="RtdsGrid_DeleteCommand">
        <MasterTableView DataKeyNames="bi_ip" NoMasterRecordsText="No IP is blocked.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="bi_ip" DataField="bi_ip" HeaderText="IP" />
                <telerik:GridTemplateColumn UniqueName="bi_category" HeaderText="Service">
                    <ItemTemplate><%# GetServiceName((int)Eval("bi_category")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="bi_time" DataField="bi_time" HeaderText="Blocked at" />
                <telerik:GridButtonColumn UniqueName="DeleteColumn" ButtonType="LinkButton" CommandName="Delete" Text="Unblock" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
