<%@ Page Language="C#" Inherits="Domain_Board_BoardList" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Shared boards</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Image ID="Image1" runat="server" Visible="false" /><asp:Localize ID="Localize1" runat="server" Text="Shared boards" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadGrid ID="BoardGrid" runat="server" OnNeedDataSource="BoardGrid_NeedDataSource" OnDeleteCommand="BoardGrid_DeleteCommand">
        <MasterTableView DataKeyNames="b_id,b_name" NoMasterRecordsText="None.">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="b_name" HeaderText="Name">
                    <ItemTemplate><a href="BoardConfig.aspx?id=<%# Eval("b_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# Server.HtmlEncode((string)Eval("b_name")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="b_desc" DataField="b_desc" HeaderText="Description" />
                <telerik:GridTemplateColumn UniqueName="b_boardType" HeaderText="Type">
                    <ItemTemplate><%# GetBoardType((TABS.MailCarrier.WebSDK.Board.Board.BoardType)(int)Eval("b_boardType")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="b_order" DataField="b_order" HeaderText="Order" />
                <telerik:GridBoundColumn UniqueName="b_foldername" DataField="b_foldername" HeaderText="Folder" />
                <telerik:GridTemplateColumn UniqueName="b_usedSize" HeaderText="Used">
                    <ItemTemplate><%# GetBoardUsage((long)Eval("b_usedSize")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="b_flag" DataField="b_flag" HeaderText="Flag" Visible="false" />
                <telerik:GridTemplateColumn UniqueName="Download" HeaderText="" Visible="false">
                    <ItemTemplate><a href="BoardDownload.aspx?id=<%# Eval("b_id") %>">Download</a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="DeleteColumn" HeaderText="">
                    <ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Delete it?');" /></ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Button ID="NewButton" runat="server" Text="New board" OnClientClick="location.href = document.getElementById('NewLink').href; return false;" /><a id="NewLink" href="BoardConfig.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>" style="display: none"></a>
    </form>
</body>
</html>
