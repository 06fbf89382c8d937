<%@ Page Language="C#" Inherits="MailServer_Report_SmtprReport3" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SMTP receive: authentication</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th, .rgDetailTable th { text-align: left; } .filter td { padding: 2px 6px; } h4 { margin-bottom: 4px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>SMTP receive: authentication</h3>
    <p>Days <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> - <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    <telerik:RadChart ID="Chart1" runat="server" Width="600" Height="260" />
    <telerik:RadGrid ID="Grid1" runat="server" OnNeedDataSource="Grid1_NeedDataSource">
        <MasterTableView NoMasterRecordsText="No sessions in these days.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="sl_clientip" DataField="sl_clientip" HeaderText="Client IP" />
                <telerik:GridTemplateColumn UniqueName="Auth" HeaderText="Authentication"><ItemTemplate><%# GetAuthResult((int)Eval("sl_auth")) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="authcount" DataField="authcount" HeaderText="Sessions" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
