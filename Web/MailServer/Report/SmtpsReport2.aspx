<%@ Page Language="C#" Inherits="MailServer_Report_SmtpsReport2" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SMTP send: failures</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th, .rgDetailTable th { text-align: left; } .filter td { padding: 2px 6px; } h4 { margin-bottom: 4px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Localize ID="Localize1" runat="server" Text="SMTP send: failures" /></h3>
    <p><asp:Localize ID="Localize2" runat="server" Text="Days" /> <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> - <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" /></p>
    <telerik:RadChart ID="Chart1" runat="server" Width="700" Height="260" />
    <h4><asp:Localize ID="Localize4" runat="server" Text="Failures by day" /></h4>
    <telerik:RadGrid ID="Grid1" runat="server" OnNeedDataSource="Grid1_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridTemplateColumn UniqueName="day" HeaderText="Day"><ItemTemplate><%# GetDateString((DateTime)Eval("day")) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="fail" DataField="fail" HeaderText="Failed" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <h4><asp:Localize ID="Localize8" runat="server" Text="Failures by domain" /></h4>
    <telerik:RadGrid ID="Grid2" runat="server" OnNeedDataSource="Grid2_NeedDataSource" OnDetailTableDataBind="Grid2_DetailTableDataBind">
        <MasterTableView NoMasterRecordsText="No failed sends in these days.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="sl_from_domain" DataField="sl_from_domain" HeaderText="Sender domain" />
                <telerik:GridBoundColumn UniqueName="sl_to_domain" DataField="sl_to_domain" HeaderText="Recipient domain" />
                <telerik:GridBoundColumn UniqueName="sl_errcode" DataField="sl_errcode" HeaderText="Code" />
                <telerik:GridTemplateColumn UniqueName="ErrType" HeaderText="Error"><ItemTemplate><%# GetErrorType((int)Eval("sl_errcode")) %></ItemTemplate></telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="failcount" DataField="failcount" HeaderText="Failed" />
            </Columns>
            <DetailTables>
                <telerik:GridTableView DataMember="Sends">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="sl_time" DataField="sl_time" HeaderText="Time" DataFormatString="{0:s}" />
                        <telerik:GridBoundColumn UniqueName="sl_from" DataField="sl_from" HeaderText="Sender" />
                        <telerik:GridBoundColumn UniqueName="sl_to" DataField="sl_to" HeaderText="Recipient" />
                        <telerik:GridBoundColumn UniqueName="sl_bytes" DataField="sl_bytes" HeaderText="Bytes" />
                    </Columns>
                </telerik:GridTableView>
            </DetailTables>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
