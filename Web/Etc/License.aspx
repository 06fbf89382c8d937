<%@ Page Language="C#" Inherits="Etc_License" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Licence</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Licence</h3>
    <telerik:RadGrid ID="LicenseGrid" runat="server" OnNeedDataSource="LicenseGrid_NeedDataSource"
        OnItemCommand="LicenseGrid_ItemCommand" OnItemDataBound="LicenseGrid_ItemDataBound">
        <MasterTableView DataKeyNames="lic_id" CommandItemDisplay="Top" NoMasterRecordsText="No licence key is registered.">
            <CommandItemTemplate>
                <asp:LinkButton ID="AddButton" runat="server" CommandName="InitInsert" Text="Enter a licence key" CausesValidation="false" />
                <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
            </CommandItemTemplate>
            <Columns>
                <telerik:GridBoundColumn UniqueName="lic_key" DataField="lic_key" HeaderText="Key" />
                <telerik:GridBoundColumn UniqueName="lic_type" DataField="lic_type" HeaderText="Type" />
                <telerik:GridBoundColumn UniqueName="lic_count" DataField="lic_count" HeaderText="Users" />
                <telerik:GridBoundColumn UniqueName="lic_date" DataField="lic_date" HeaderText="Expires" />
            </Columns>
            <EditFormSettings EditFormType="Template">
                <FormTemplate>
                    Key (AAAAAAA-BBBBBBB-CCCCCCC):
                    <asp:TextBox ID="LicKeyTextBox" runat="server" Columns="30" />
                    <asp:Button ID="InsertButton" runat="server" CommandName="PerformInsert" Text="Register" />
                    <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                </FormTemplate>
            </EditFormSettings>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
