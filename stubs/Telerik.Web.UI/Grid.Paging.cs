// Stand-in for Telerik.Web.UI's grid (continued): button columns, custom paging (the page hands
// one page of rows and the total as VirtualItemCount; a pager below the table moves between
// pages) and a data source control named by DataSourceID.
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum GridButtonColumnType { LinkButton, PushButton, ImageButton }

    /// <summary>A button a cell holds (Controls[0]) that posts its command for the row.</summary>
    public partial class GridButtonColumn : GridColumn
    {
        public GridButtonColumnType ButtonType { get; set; }
        public string CommandName { get; set; } = "";
        public string Text { get; set; } = "";
        public string ImageUrl { get; set; } = "";
        public string ConfirmText { get; set; } = "";

        internal override void InitializeCell(TableCell cell, GridDataItem item)
        {
            IButtonControl button;
            switch (ButtonType)
            {
                case GridButtonColumnType.ImageButton:
                    button = new ImageButton { ImageUrl = ImageUrl, AlternateText = Text };
                    break;
                case GridButtonColumnType.PushButton:
                    button = new Button { Text = Text };
                    break;
                default:
                    button = new LinkButton { Text = Text };
                    break;
            }
            Control control = (Control)button;
            control.ID = Name;
            button.CommandName = CommandName;
            button.CausesValidation = false;
            string confirm = ConfirmText == "" ? "" : "if(!confirm('" + ConfirmText.Replace("'", "\\'") + "'))return false;";
            if (button is ImageButton) ((ImageButton)button).OnClientClick = confirm;
            else if (button is Button) ((Button)button).OnClientClick = confirm;
            else ((LinkButton)button).OnClientClick = confirm;
            cell.Controls.Add(control);
        }
    }

    public partial class RadGrid : IPostBackEventHandler
    {
        public bool AllowPaging { get; set; }
        public bool AllowCustomPaging { get; set; }

        /// <summary>The ID of a data source control (e.g. SqlDataSource) to read the rows from.</summary>
        public string DataSourceID { get; set; } = "";

        public int CurrentPageIndex
        {
            get { return (int?)ViewState["CurrentPageIndex"] ?? 0; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        private int PageCount
        {
            get { return Math.Max(1, (MasterTableView.VirtualItemCount + PageSize - 1) / Math.Max(1, PageSize)); }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (DataSourceID != "") NeedDataSource += SelectFromDataSource;
        }

        private void SelectFromDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            IDataSource source = (IDataSource)NamingContainer.FindControl(DataSourceID);
            source.GetView("").Select(DataSourceSelectArguments.Empty, delegate (IEnumerable rows) { DataSource = rows; });
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument == "Prev" && CurrentPageIndex > 0) CurrentPageIndex--;
            else if (eventArgument == "Next" && CurrentPageIndex < PageCount - 1) CurrentPageIndex++;
            Rebind();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            if (!AllowPaging || !AllowCustomPaging) return;
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "rgPager");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            Link(writer, "Prev", "<", CurrentPageIndex > 0);
            writer.WriteEncodedText(string.Format(" Page {0} of {1} ({2} items) ", CurrentPageIndex + 1, PageCount, MasterTableView.VirtualItemCount));
            Link(writer, "Next", ">", CurrentPageIndex < PageCount - 1);
            writer.RenderEndTag();
        }

        private void Link(HtmlTextWriter writer, string argument, string text, bool enabled)
        {
            if (enabled) writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, argument));
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.WriteEncodedText(text);
            writer.RenderEndTag();
        }
    }
}
