<%@ Page Language="C#" Inherits="Domain_Approval_AppLineEdit" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Approval line</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgAltRow { background: #eef; } .rgMasterTable th { text-align: left; }</style>
    <script type="text/javascript">
        var pendingKey = null;
        function Ajax(arg) { var u = '<%= RadAjaxPanel1.UniqueID %>'; __doPostBack(u, arg); }
        function OpenDialog(url) { window.open(url, 'ApvLineDialog', 'width=420,height=480,resizable=yes,scrollbars=yes'); return false; }
        function OpenPersonSelectDialog(key, domain) { pendingKey = key; return OpenDialog('PersonSelectDialog.aspx?domain=' + encodeURIComponent(domain)); }
        function OpenCaptionDialog(key) { pendingKey = key; return OpenDialog('CaptionDialog.aspx'); }
        // Called by the dialogs with their choice.
        function SetPerson(name, dept, duid) { Ajax(['SetPerson', pendingKey, name, dept, duid].join('|')); }
        function SetCaption(caption) { Ajax(['SetCaption', pendingKey, caption].join('|')); }
        // After OK: the line goes to the template page, which reads it from the session.
        function ApvLineDataCreated(xml) {
            if (window.opener && window.opener.ApvLineDataCreated) window.opener.ApvLineDataCreated(xml);
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server" OnAjaxRequest="RadAjaxPanel1_AjaxRequest">
        <telerik:RadGrid ID="ApvLineGrid" runat="server" OnNeedDataSource="ApvLineGrid_NeedDataSource"
            OnItemDataBound="ApvLineGrid_ItemDataBound" OnDeleteCommand="ApvLineGrid_DeleteCommand">
            <MasterTableView DataKeyNames="Key" NoMasterRecordsText="No approval line.">
                <Columns>
                    <telerik:GridBoundColumn UniqueName="StepNo" DataField="StepNo" HeaderText="Step" />
                    <telerik:GridBoundColumn UniqueName="AppRightName" DataField="AppRightName" HeaderText="Right" />
                    <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Person" />
                    <telerik:GridBoundColumn UniqueName="Department" DataField="Department" HeaderText="Department" />
                    <telerik:GridButtonColumn UniqueName="AddPerson" ButtonType="PushButton" Text="Person..." />
                    <telerik:GridButtonColumn UniqueName="AddCaption" ButtonType="PushButton" Text="Caption..." />
                    <telerik:GridButtonColumn UniqueName="Delete" ButtonType="PushButton" CommandName="Delete" Text="Delete" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <p>
            <asp:Button ID="AddApvLineButton" runat="server" Text="Add a step" OnClick="AddApvLineButton_Click" />
            <asp:Button ID="DelApvLineButton" runat="server" Text="Remove the last step" OnClick="DelApvLineButton_Click" />
        </p>
        <p>
            Step <telerik:RadNumericTextBox ID="StepNoTextBox" runat="server" Width="40px" Value="2" />
            <telerik:RadComboBox ID="RightsComboBox" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="Approval" Value="1" />
                    <telerik:RadComboBoxItem Text="Inform" Value="2" />
                    <telerik:RadComboBoxItem Text="Deliver" Value="3" />
                </Items>
            </telerik:RadComboBox>
            <asp:Button ID="AddApvPersonButton" runat="server" Text="Add a person to the step" OnClick="AddApvPersonButton_Click" />
        </p>
    </telerik:RadAjaxPanel>
    <asp:Button ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
    <input type="button" value="Cancel" onclick="window.close()" />
    </form>
</body>
</html>
