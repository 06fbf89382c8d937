<%@ Page Language="C#" AutoEventWireup="true" CodeFile="MailingList.aspx.cs" Inherits="Domain_Mailing_MailingList" %>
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
                    <telerik:GridBoundColumn DataField="ml_mailId" HeaderText="Mail ID" UniqueName="ml_mailId" />
                    <telerik:GridBoundColumn DataField="ml_list" HeaderText="Members" UniqueName="ml_list" />
                    <telerik:GridButtonColumn ButtonType="LinkButton" CommandName="Delete" Text="Delete" UniqueName="DeleteColumn" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>

        <div>
            <asp:Button ID="NewButton" runat="server" Text="New" />
        </div>
    </form>
</body>
</html>
