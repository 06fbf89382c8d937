<%@ Page Language="C#" Inherits="Domain_Approval_TemplateList" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Approval templates</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <h3><asp:Localize ID="Localize1" runat="server" Text="Approval templates" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadGrid ID="ApvTemplateGrid" runat="server" OnNeedDataSource="ApvTemplateGrid_NeedDataSource" OnDeleteCommand="ApvTemplateGrid_DeleteCommand">
        <MasterTableView DataKeyNames="apt_id,apt_code" NoMasterRecordsText="No approval template yet.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="apt_code" DataField="apt_code" HeaderText="Code" />
                <telerik:GridTemplateColumn UniqueName="apt_name" HeaderText="Name">
                    <ItemTemplate><%# GetTemplateEdit((Guid)Eval("apt_id"), (string)Eval("apt_name")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="apt_keepdays" HeaderText="Kept">
                    <ItemTemplate><%# GetKeepDays((int)Eval("apt_keepdays")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="apt_flag" HeaderText="In use">
                    <ItemTemplate><%# GetTemplateApply(Eval("apt_flag")) %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" ConfirmText="Delete this template?" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Localize ID="Localize2" runat="server" Text="" /><asp:Localize ID="Localize3" runat="server" Text="" />
    <telerik:RadCodeBlock ID="RadCodeBlock1" runat="server">
        <script type="text/javascript">
            function NewTemplate() { location.href = 'TemplateEdit.aspx?new=true&domain=<%= _domainId %>'; return false; }
        </script>
    </telerik:RadCodeBlock>
    <asp:Button ID="NewButton" runat="server" Text="New template" OnClientClick="return NewTemplate();" />
    </form>
</body>
</html>
