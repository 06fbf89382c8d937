public partial class _Default
{
    protected Telerik.Web.UI.RadScriptManager RadScriptManager1;
    protected Telerik.Web.UI.RadMenu MainMenu;
    protected Telerik.Web.UI.RadPane topPane;
    protected Telerik.Web.UI.RadPane LeftPane;
    protected Telerik.Web.UI.RadSplitBar RadSplitBar1;
    protected Telerik.Web.UI.RadPane RightPane;
    protected Telerik.Web.UI.RadSplitter RadSplitter2;
    protected Telerik.Web.UI.RadPane ContentPane;
    protected Telerik.Web.UI.RadSplitter RadSplitter1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
