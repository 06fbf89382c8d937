<%@ Page Language="C#" Inherits="Domain_PermitSend_ConfirmerList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Held mail</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
    <script type="text/javascript">
        function Ajax(arg) { $find('RadAjaxManager1').ajaxRequest(arg); }
        function RefreshList() { Ajax('Refresh'); }
        function MailViewPopup(clid, el) {
            window.open('../../Mail/PermitSend/ViewFrame.aspx?clid=' + clid, 'PermitSendView', 'width=800,height=600,resizable=yes');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
    <h3>Held mail of <asp:Label ID="ConfirmerLabel" runat="server" /></h3>
    <button type="button" onclick="Ajax('Confirm')">Approve</button>
    <button type="button" onclick="Ajax('Reject')">Reject</button>
    <button type="button" onclick="Ajax('SetListMode|ListWait')">Waiting</button>
    <button type="button" onclick="Ajax('SetListMode|ListAll')">All</button>
    &nbsp;
    <asp:DropDownList ID="SearchFieldList" runat="server">
        <asp:ListItem Value="subject" Text="Subject" />
        <asp:ListItem Value="sender" Text="Sender" />
        <asp:ListItem Value="receiver" Text="Recipient" />
    </asp:DropDownList>
    <asp:TextBox ID="SearchTextBox" runat="server" />
    <button type="button" onclick="Ajax('SearchMessage')">Search</button>
    <button type="button" onclick="RefreshList()">Refresh</button>
    <telerik:RadGrid ID="MsgGridView" runat="server" AllowMultiRowSelection="true" OnNeedDataSource="MsgGridView_NeedDataSource">
        <MasterTableView DataKeyNames="cl_id" NoMasterRecordsText="No mail.">
            <Columns>
                <telerik:GridClientSelectColumn UniqueName="Select" />
                <telerik:GridBoundColumn UniqueName="cl_from" DataField="cl_from" HeaderText="From" />
                <telerik:GridTemplateColumn UniqueName="cl_to" HeaderText="To">
                    <ItemTemplate><%# Server.HtmlEncode(GetTo((string)Eval("cl_to"), (int)Eval("cl_count"))) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="cl_subject" HeaderText="Subject">
                    <ItemTemplate><%# GetSubject((Guid)Eval("cl_id"), (string)Eval("cl_subject")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="cl_date" HeaderText="Date">
                    <ItemTemplate><%# GetDate((DateTime)Eval("cl_date")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="cl_flag" HeaderText="Status">
                    <ItemTemplate><%# GetStatus((int)Eval("cl_flag"), Eval("cl_confirmdate")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
