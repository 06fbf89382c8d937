// Stand-in for Telerik.Web.UI's grid (continued): the pager (custom paging: the page binds one
// page and sets VirtualItemCount; else the grid shows one page of the rows bound) and detail
// tables, which a row's Details button opens and DetailTableDataBind fills.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class GridTableViewCollection : List<GridTableView>
    {
    }

    public partial class GridTableView
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableViewCollection DetailTables { get; } = new GridTableViewCollection();

        public string DataMember { get; set; } = "";
        public object DataSource { get; set; }
        public GridDataItem ParentItem { get; internal set; }
    }

    public partial class GridPageChangedEventArgs : EventArgs
    {
        public GridPageChangedEventArgs(int newPageIndex)
        {
            NewPageIndex = newPageIndex;
        }

        public int NewPageIndex { get; private set; }
    }

    public partial class GridDetailTableDataBindEventArgs : EventArgs
    {
        public GridDetailTableDataBindEventArgs(GridTableView detailTableView)
        {
            DetailTableView = detailTableView;
        }

        public GridTableView DetailTableView { get; private set; }
    }

    public delegate void GridPageChangedEventHandler(object sender, GridPageChangedEventArgs e);
    public delegate void GridDetailTableDataBindEventHandler(object sender, GridDetailTableDataBindEventArgs e);

    public partial class RadGrid
    {
        public event GridPageChangedEventHandler PageIndexChanged;
        public event GridDetailTableDataBindEventHandler DetailTableDataBind;

        public bool AllowPaging { get; set; }
        public bool AllowCustomPaging { get; set; }

        public int CurrentPageIndex
        {
            get { return (int?)ViewState["PageIndex"] ?? 0; }
            set { ViewState["PageIndex"] = value; }
        }

        /// <summary>The rows bound, when the grid pages them itself.</summary>
        private int _boundCount;

        /// <summary>All the items: VirtualItemCount under custom paging, else the rows bound.</summary>
        private int ItemCount
        {
            get { return AllowCustomPaging ? _master.VirtualItemCount : _boundCount; }
        }

        private int PageCount
        {
            get { return Math.Max(1, (ItemCount + PageSize - 1) / Math.Max(1, PageSize)); }
        }

        /// <summary>The item indexes whose detail tables are open.</summary>
        private List<int> Expanded
        {
            get { return ((string)ViewState["Expanded"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList(); }
            set { ViewState["Expanded"] = string.Join(",", value); }
        }

        /// <summary>After a row is bound: its Details button and, when open, its detail tables below it.</summary>
        private void ItemBound(GridDataItem item)
        {
            if (_master.DetailTables.Count == 0) return;
            bool open = Expanded.Contains(item.ItemIndex);
            TableCell cell = new TableCell();
            item.Cells.Add(cell);
            cell.Controls.Add(new LinkButton { ID = "ExpandButton", CommandName = "ExpandCollapse", Text = open ? "Hide" : "Details", CausesValidation = false });
            if (!open) return;
            foreach (GridTableView declared in _master.DetailTables)
            {
                GridTableView detail = new GridTableView { Grid = this, ParentItem = item, DataMember = declared.DataMember, DataKeyNames = declared.DataKeyNames };
                detail.Columns.AddRange(declared.Columns);
                if (DetailTableDataBind != null) DetailTableDataBind(this, new GridDetailTableDataBindEventArgs(detail));
                Table nested = new Table { CssClass = "rgDetailTable", Width = Unit.Percentage(100) };
                TableRow row = new TableRow();
                TableCell holder = new TableCell { ColumnSpan = _master.Columns.Count + 1 };
                holder.Controls.Add(nested);
                row.Cells.Add(holder);
                _table.Rows.Add(row);
                TableHeaderRow header = new TableHeaderRow();
                foreach (GridColumn column in detail.Columns) header.Cells.Add(new TableHeaderCell { Text = column.HeaderText });
                nested.Rows.Add(header);
                int index = 0;
                foreach (object data in Rows(detail.DataSource))
                {
                    GridDataItem child = new GridDataItem(detail, index) { ID = item.ID + "_Detail" + index, DataItem = data };
                    foreach (GridColumn column in detail.Columns) column.BindCell(child[column.Name], child);
                    nested.Rows.Add(child);
                    child.DataBind();
                    index++;
                }
            }
        }

        /// <summary>After the rows: the pager, when the grid pages.</summary>
        private void Bound()
        {
            // The rows are built anew from the data on every request, so their state is not kept:
            // kept state would go by position to rows of another shape once the row count changes.
            _table.EnableViewState = false;
            if (!AllowPaging) return;
            GridItem pager = new GridItem(_master, -1) { ID = "Pager", CssClass = "rgPager" };
            TableCell cell = pager.WholeRow();
            cell.Controls.Add(new LiteralControl(string.Format("Page {0} of {1} ({2} items) ", CurrentPageIndex + 1, PageCount, ItemCount)));
            cell.Controls.Add(new LinkButton { ID = "PrevButton", CommandName = "Page", CommandArgument = "Prev", Text = "&lt; Previous", CausesValidation = false, Enabled = CurrentPageIndex > 0 });
            for (int i = 0; i < PageCount; i++)
            {
                cell.Controls.Add(new LiteralControl(" "));
                cell.Controls.Add(new LinkButton { ID = "Page" + (i + 1), CommandName = "Page", CommandArgument = (i + 1).ToString(), Text = (i + 1).ToString(), CausesValidation = false, Enabled = i != CurrentPageIndex });
            }
            cell.Controls.Add(new LiteralControl(" "));
            cell.Controls.Add(new LinkButton { ID = "NextButton", CommandName = "Page", CommandArgument = "Next", Text = "Next &gt;", CausesValidation = false, Enabled = CurrentPageIndex + 1 < PageCount });
            _table.Rows.Add(pager);
        }

        /// <summary>The commands Grid.cs leaves: Page (Prev, Next or a page number from 1) and ExpandCollapse.</summary>
        private void OtherCommand(GridCommandEventArgs e)
        {
            if (e.CommandName == "Page")
            {
                string arg = (string)e.CommandArgument;
                int index = arg == "Prev" ? CurrentPageIndex - 1 : arg == "Next" ? CurrentPageIndex + 1 : int.Parse(arg) - 1;
                index = Math.Max(0, Math.Min(index, PageCount - 1));
                CurrentPageIndex = index;
                if (PageIndexChanged != null) PageIndexChanged(this, new GridPageChangedEventArgs(index));
            }
            else if (e.CommandName == "ExpandCollapse")
            {
                List<int> open = Expanded;
                if (!open.Remove(e.Item.ItemIndex)) open.Add(e.Item.ItemIndex);
                Expanded = open;
            }
        }
    }
}
