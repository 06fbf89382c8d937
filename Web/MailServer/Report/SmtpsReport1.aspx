<%@ Page Language="C#" Inherits="MailServer_Report_SmtpsReport1" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SMTP send: statistics</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th, .rgDetailTable th { text-align: left; } .filter td { padding: 2px 6px; } h4 { margin-bottom: 4px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>SMTP send: statistics</h3>
    <p>Days <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> - <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    <h4>By day</h4>
    <telerik:RadChart ID="Chart1" runat="server" Width="700" Height="260" />
    <h4>By hour</h4>
    <telerik:RadChart ID="Chart2" runat="server" Width="700" Height="260" />
    <h4>Days</h4>
    <telerik:RadGrid ID="Grid1" runat="server" OnNeedDataSource="Grid1_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridTemplateColumn UniqueName="day" HeaderText="Day"><ItemTemplate><%# GetDateString((DateTime)Eval("day")) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="success" DataField="success" HeaderText="Sent" />
                <telerik:GridBoundColumn UniqueName="fail" DataField="fail" HeaderText="Failed" />
                <telerik:GridBoundColumn UniqueName="bytes" DataField="bytes" HeaderText="Bytes" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <h4>Recipient domains</h4>
    <telerik:RadGrid ID="Grid2" runat="server" OnNeedDataSource="Grid2_NeedDataSource">
        <MasterTableView NoMasterRecordsText="No mail sent in these days.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="sl_to_domain" DataField="sl_to_domain" HeaderText="Recipient domain" />
                <telerik:GridBoundColumn UniqueName="sendcount" DataField="sendcount" HeaderText="Mails" />
                <telerik:GridBoundColumn UniqueName="success" DataField="success" HeaderText="Sent" />
                <telerik:GridBoundColumn UniqueName="fail" DataField="fail" HeaderText="Failed" />
                <telerik:GridBoundColumn UniqueName="bytes" DataField="bytes" HeaderText="Bytes" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <h4>Sender domains</h4>
    <telerik:RadGrid ID="Grid3" runat="server" OnNeedDataSource="Grid3_NeedDataSource">
        <MasterTableView NoMasterRecordsText="No mail sent in these days.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="sl_from_domain" DataField="sl_from_domain" HeaderText="Sender domain" />
                <telerik:GridTemplateColumn UniqueName="ErrType" HeaderText="Result"><ItemTemplate><%# GetErrorType((int)Eval("sl_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="sendcount" DataField="sendcount" HeaderText="Mails" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
