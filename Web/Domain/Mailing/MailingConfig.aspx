<%@ Page Language="C#" Inherits="Domain_Mailing_MailingConfig" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Mailing list</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } td { vertical-align: top; } select { min-width: 16em; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <h3><asp:Image ID="Image1" runat="server" Visible="false" /><asp:Localize ID="Localize1" runat="server" Text="Mailing list" /> <uc:HelpLink ID="HelpLinkButtonControl1" runat="server" /></h3>
    <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1">
        <Tabs><telerik:RadTab ID="Tab1" Text="General" /><telerik:RadTab ID="Tab2" Text="Members" /></Tabs>
    </telerik:RadTabStrip>
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="PageView1" runat="server">
            <asp:Image ID="Image2" runat="server" Visible="false" /><asp:Localize ID="Localize2" runat="server" />
            <p><asp:Localize ID="Localize3" runat="server" Text="Id" /> <asp:TextBox ID="UserTextBox" runat="server" Columns="20" /><asp:Label ID="DomainLabel" runat="server" />
               <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="UserTextBox" ErrorMessage="Enter an id." ValidationGroup="Save" /></p>
            <p><asp:Localize ID="Localize4" runat="server" Text="Name" /> <asp:Localize ID="Localize5" runat="server" /><asp:TextBox ID="NameTextBox" runat="server" Columns="30" />
               <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NameTextBox" ErrorMessage="Enter a name." ValidationGroup="Save" /></p>
            <p><asp:CheckBox ID="OnlyAuthCheckBox" runat="server" Text="Only signed-in senders may send to the list" /></p>
            <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
        </telerik:RadPageView>
        <telerik:RadPageView ID="PageView2" runat="server">
            <asp:Image ID="Image3" runat="server" Visible="false" /><asp:Localize ID="Localize6" runat="server" /><asp:Localize ID="Localize7" runat="server" />
            <telerik:RadAjaxPanel ID="RadAjaxPanel2" runat="server">
                <p><asp:Localize ID="Localize8" runat="server" Text="Address" /> <asp:TextBox ID="EmailTextBox" runat="server" Columns="30" />
                   <asp:Button ID="EmailAddButton" runat="server" Text="Add" OnClick="EmailAddButton_Click" ValidationGroup="Email" />
                   <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="EmailTextBox" ValidationExpression="[^@\s]+@[^@\s]+" ErrorMessage="Not a mail address." ValidationGroup="Email" /></p>
                <table><tr>
                    <td><asp:Localize ID="Localize9" runat="server" Text="Accounts of the domain" /><br /><asp:ListBox ID="UserListBox" runat="server" SelectionMode="Multiple" Rows="10" /></td>
                    <td><asp:Button ID="UserAddButton" runat="server" Text="Add &gt;" OnClick="UserAddButton_Click" CausesValidation="false" /><br />
                        <asp:Button ID="MailingDelButton" runat="server" Text="&lt; Remove" OnClick="MailingDelButton_Click" CausesValidation="false" /></td>
                    <td><asp:Localize ID="Localize10" runat="server" Text="Members" /><br /><asp:ListBox ID="MailingListBox" runat="server" SelectionMode="Multiple" Rows="10" /></td>
                </tr></table>
            </telerik:RadAjaxPanel>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" ValidationGroup="Save" />
    <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" CausesValidation="false" />
    </form>
</body>
</html>
