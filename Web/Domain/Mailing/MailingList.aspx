<%@ Page Language="C#" AutoEventWireup="true" Inherits="Domain_Mailing_MailingList" %>
<%@ Register Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" TagPrefix="telerik" %>
<%@ Register Src="~/Help/HelpLinkButtonControl.ascx" TagName="HelpLinkButtonControl" TagPrefix="uc1" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Mailing List</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />

        <div>
            <asp:Localize ID="Localize1" runat="server" Text="Mailing List" />
            <uc1:HelpLinkButtonControl ID="HelpLinkButtonControl1" runat="server" />
        </div>

        <telerik:RadGrid ID="MailingGrid" runat="server"
            AllowPaging="True"
            AutoGenerateColumns="False"
            OnNeedDataSource="MailingGrid_NeedDataSource"
            OnItemDataBound="MailingGrid_ItemDataBound"
            OnDeleteCommand="MailingGrid_DeleteCommand">
            <MasterTableView DataKeyNames="ml_id,ml_mailId">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Mail ID" UniqueName="ml_mailId">
                        <ItemTemplate><a href="MailingConfig.aspx?mailing=<%# Eval("ml_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# Server.HtmlEncode((string)Eval("ml_mailId")) %></a></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="ml_list" HeaderText="Members" UniqueName="ml_list" />
                    <telerik:GridButtonColumn ButtonType="LinkButton" CommandName="Delete" Text="Delete" UniqueName="DeleteColumn" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>

        <div>
            <a id="NewLink" href="MailingConfig.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>" style="display: none"></a>
            <asp:Button ID="NewButton" runat="server" Text="New" OnClientClick="location.href = document.getElementById('NewLink').href; return false;" />
        </div>
    </form>
</body>
</html>
