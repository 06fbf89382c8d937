<%@ Page Language="C#" Inherits="Domain_User_UserInfo" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Account details</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
    <h3>Account details</h3>
    <!-- ID photo: the photo uploader puts the picture into WebTemp and its file name into the field (key <%= _psxLicenseKey %>). -->
    <p><asp:Image ID="IDPhotoImage" runat="server" ImageUrl="~/Styles/Images/Mail/noimage.gif" AlternateText="ID photo" Width="90" />
       <asp:HiddenField ID="ImageIDHiddenField" runat="server" /></p>
    <table>
        <tr><td>Display name</td><td><asp:TextBox ID="DispNameTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>First name</td><td><asp:TextBox ID="FNameTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Last name</td><td><asp:TextBox ID="LNameTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Home street</td><td><asp:TextBox ID="HomeStreetTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Home city</td><td><asp:TextBox ID="HomeCityTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Home zip code</td><td><asp:TextBox ID="HomeZipCodeTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Home state</td><td><asp:TextBox ID="HomeStateTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Home country</td><td><asp:TextBox ID="HomeCountryTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Home phone</td><td><asp:TextBox ID="HomePhoneTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Mobile</td><td><asp:TextBox ID="HomeMobileTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Company</td><td><asp:TextBox ID="JobCompanyTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Department</td><td><asp:TextBox ID="JobDepartmentTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Title</td><td><asp:TextBox ID="JobTitleTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Office street</td><td><asp:TextBox ID="JobStreetTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Office city</td><td><asp:TextBox ID="JobCityTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Office zip code</td><td><asp:TextBox ID="JobZipCodeTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Office state</td><td><asp:TextBox ID="JobStateTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Office country</td><td><asp:TextBox ID="JobCountryTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Office phone</td><td><asp:TextBox ID="JobPhoneTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Fax</td><td><asp:TextBox ID="JobFaxTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Web page</td><td><asp:TextBox ID="JobWebPageTextBox" runat="server" Columns="40" /></td></tr>
        <tr><td>Memo</td><td><asp:TextBox ID="MemoTextBox" runat="server" Columns="40" /></td></tr>
    </table>
    <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
