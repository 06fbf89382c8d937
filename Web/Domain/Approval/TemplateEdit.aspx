<%@ Page Language="C#" Inherits="Domain_Approval_TemplateEdit" AutoEventWireup="true" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Approval template</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } td { vertical-align: top; } .rgAltRow { background: #eef; }</style>
    <script type="text/javascript">
        function OnRadEditorClientLoad(editor, args) { }
        function ShowErrorDuplicateCode() { alert('Another template of this domain has that code.'); }
        function OpenDialog(url) { window.open(url, 'ApvDialog', 'width=640,height=520,resizable=yes,scrollbars=yes'); return false; }
        // AppLineEdit hands the new line back here; the page reads it from the session.
        function ApvLineDataCreated(xml) { <%= Page.ClientScript.GetPostBackEventReference(RadAjaxPanel1, "ApvLineDataUpdated") %>; }
        // SelectOrgz hands the ticked people back as [{ label, id }].
        function SetReferees(people) {
            var labels = [], tokens = [];
            for (var i = 0; i < people.length; i++) { labels.push(people[i].label); tokens.push('#[' + people[i].label + '](' + people[i].id + ')'); }
            document.getElementById('<%= RefereesTextBox.ClientID %>').value = labels.join(',');
            document.getElementById('<%= RefereesHidden.ClientID %>').value = tokens.join('|');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3>Approval template</h3>
    <table>
        <tr><td>Code</td><td><asp:TextBox ID="CodeTextBox" runat="server" /></td></tr>
        <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" Columns="50" /></td></tr>
        <tr><td>Category</td><td><asp:TextBox ID="CategoryTextBox" runat="server" /></td></tr>
        <tr><td>Remark</td><td><asp:TextBox ID="RemarkTextBox" runat="server" Columns="50" /></td></tr>
        <tr><td>Keep (years, 0 = forever)</td><td><asp:TextBox ID="KeepDaysTextBox" runat="server" Columns="4" Text="0" /></td></tr>
        <tr><td>Referees</td><td><asp:TextBox ID="RefereesTextBox" runat="server" Columns="50" ReadOnly="true" />
            <asp:HiddenField ID="RefereesHidden" runat="server" />
            <input type="button" value="Choose..." onclick="return OpenDialog('SelectOrgz.aspx?domain=<%= _domainId %>')" /></td></tr>
        <tr><td>Approval line</td><td>
            <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server" OnAjaxRequest="RadAjaxPanel1_AjaxRequest">
                <asp:HiddenField ID="ApvLineHidden" runat="server" />
                <telerik:RadGrid ID="ApvLineGrid" runat="server" OnNeedDataSource="ApvLineGrid_NeedDataSource" OnItemDataBound="ApvLineGrid_ItemDataBound">
                    <MasterTableView NoMasterRecordsText="No approval line.">
                        <Columns>
                            <telerik:GridBoundColumn UniqueName="StepNo" DataField="StepNo" HeaderText="Step" />
                            <telerik:GridBoundColumn UniqueName="AppRightName" DataField="AppRightName" HeaderText="Right" />
                            <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Person" />
                            <telerik:GridBoundColumn UniqueName="Department" DataField="Department" HeaderText="Department" />
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
            </telerik:RadAjaxPanel>
            <input type="button" value="Edit the line..." onclick="return OpenDialog('AppLineEdit.aspx?domain=<%= _domainId %>')" />
            <asp:CheckBox ID="ApvLineFixCheckBox" runat="server" Text="Users cannot change the line" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="ApplyTemplateCheckBox" runat="server" Text="Not offered to users" /></td></tr>
    </table>
    <telerik:RadEditor ID="ContentEditor" runat="server" />
    <br />
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
