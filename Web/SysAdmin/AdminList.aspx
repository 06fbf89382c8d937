<%@ Page Language="C#" Inherits="SysAdmin_AdminList" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>System administrators</title>
    <meta charset="utf-8" />
    <style type="text/css">body { font-family: sans-serif; font-size: 10pt; } th { text-align: left; font-weight: normal; padding-right: 1em; } .rgMasterTable th { font-weight: bold; }</style>
    <script type="text/javascript">
        function OptionChangeApplied() { window.addEventListener("load", function () { document.getElementById("AppliedMessage").style.display = ""; }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>System administrators</h3>
    <p><a href="AdminConfig.aspx?new=true">New administrator</a></p>
    <telerik:RadGrid ID="AdminGrid" runat="server" OnNeedDataSource="AdminGrid_NeedDataSource"
        OnDeleteCommand="AdminGrid_DeleteCommand" OnItemDataBound="AdminGrid_ItemDataBound">
        <MasterTableView DataKeyNames="sa_id">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="sa_id" HeaderText="ID">
                    <ItemTemplate><a href="AdminConfig.aspx?id=<%# HttpUtility.UrlEncode((string)Eval("sa_id")) %>"><%# HttpUtility.HtmlEncode((string)Eval("sa_id")) %></a></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="sa_desc" DataField="sa_desc" HeaderText="Description" />
                <telerik:GridBoundColumn UniqueName="sa_lastlogin" DataField="sa_lastlogin" HeaderText="Last logon" />
                <telerik:GridButtonColumn UniqueName="DeleteColumn" ButtonType="ImageButton" CommandName="Delete" Text="Delete"
                    ImageUrl="~/Images/delete.gif" ConfirmText="Delete this administrator?" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    </form>
</body>
</html>
