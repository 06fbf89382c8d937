<%@ Page Language="C#" Inherits="Domain_Organization_OrgzTitleEdit" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Job titles</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } .rgMasterTable th { text-align: left; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Image ID="Image1" runat="server" ImageUrl="~/Images/Organization/Orgz.gif" AlternateText="" />
        <asp:Localize ID="Localize1" runat="server" Text="Job titles" /></h3>
    <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
    <telerik:RadGrid ID="TitleGrid" runat="server" OnNeedDataSource="TitleGrid_NeedDataSource"
        OnItemCommand="TitleGrid_ItemCommand" OnItemDataBound="TitleGrid_ItemDataBound">
        <MasterTableView DataKeyNames="ort_id" CommandItemDisplay="Top" NoMasterRecordsText="No job title yet.">
            <CommandItemTemplate>
                <asp:LinkButton ID="AddButton" runat="server" CommandName="InitInsert" Text="Add a title" />
                <asp:LinkButton ID="RefreshButton" runat="server" CommandName="RebindGrid" Text="Refresh" />
                <asp:LinkButton ID="ListButton" runat="server" CommandName="GotoList" Text="Organisation charts" />
                <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
            </CommandItemTemplate>
            <Columns>
                <telerik:GridButtonColumn UniqueName="EditColumn" CommandName="Edit" Text="Edit" />
                <telerik:GridBoundColumn UniqueName="ort_name" DataField="ort_name" HeaderText="Title" />
                <telerik:GridBoundColumn UniqueName="ort_vieworder" DataField="ort_vieworder" HeaderText="View order (higher first)" />
                <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" ConfirmText="Delete this title?" />
            </Columns>
            <EditFormSettings EditFormType="Template">
                <FormTemplate>
                    Title <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Eval("[\"ort_name\"]") %>' />
                    View order
                    <telerik:RadComboBox ID="ViewOrderComboBox" runat="server" SelectedValue='<%# Convert.ToString(Eval("[\"ort_vieworder\"]")) %>'>
                        <Items>
                            <telerik:RadComboBoxItem Text="1" Value="1" /><telerik:RadComboBoxItem Text="2" Value="2" />
                            <telerik:RadComboBoxItem Text="3" Value="3" /><telerik:RadComboBoxItem Text="4" Value="4" />
                            <telerik:RadComboBoxItem Text="5" Value="5" /><telerik:RadComboBoxItem Text="6" Value="6" />
                            <telerik:RadComboBoxItem Text="7" Value="7" /><telerik:RadComboBoxItem Text="8" Value="8" />
                            <telerik:RadComboBoxItem Text="9" Value="9" /><telerik:RadComboBoxItem Text="10" Value="10" />
                        </Items>
                    </telerik:RadComboBox>
                    <asp:Button ID="InsertButton" runat="server" CommandName="PerformInsert" Text="Add" Visible='<%# Container.ItemIndex < 0 %>' />
                    <asp:Button ID="UpdateButton" runat="server" CommandName="Update" Text="Save" Visible='<%# Container.ItemIndex >= 0 %>' />
                    <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" Text="Cancel" />
                </FormTemplate>
            </EditFormSettings>
        </MasterTableView>
    </telerik:RadGrid>
    </telerik:RadAjaxPanel>
    </form>
</body>
</html>
