<%@ Page Language="C#" Inherits="MailServer_WebAccessLockUser" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="Help" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Web mail logon locks</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th, .rgDetailTable th { text-align: left; } .filter td { padding: 2px 6px; } .rgPager a { margin: 0 2px; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <h3><asp:Localize ID="Localize1" runat="server" Text="Web mail logon locks" /> <uc:Help ID="HelpLinkButtonControl1" runat="server" /></h3>
    <p><asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" /></p>
    <telerik:RadGrid ID="LockGrid" runat="server" OnNeedDataSource="LockGrid_NeedDataSource" OnDeleteCommand="LockGrid_DeleteCommand">
        <MasterTableView DataKeyNames="wlk_id" NoMasterRecordsText="No web mail logon is locked.">
            <Columns>
                <telerik:GridBoundColumn UniqueName="wlk_email" DataField="wlk_email" HeaderText="Mail address" />
                <telerik:GridBoundColumn UniqueName="wlk_ip" DataField="wlk_ip" HeaderText="Client IP" />
                <telerik:GridBoundColumn UniqueName="wlk_failcount" DataField="wlk_failcount" HeaderText="Failed logons" />
                <telerik:GridBoundColumn UniqueName="wlk_locktime" DataField="wlk_locktime" HeaderText="Locked at" DataFormatString="{0:g}" />
                <telerik:GridTemplateColumn UniqueName="DeleteColumn"><ItemTemplate><asp:LinkButton ID="UnlockButton" runat="server" CommandName="Delete" Text="Unlock" CausesValidation="false"
                    OnClientClick='<%# GetConfirmText(Eval("wlk_email") as string, Eval("wlk_ip") as string) %>' /></ItemTemplate></telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
