// Stand-in for Telerik.Web.UI's grid: binds its data source (from NeedDataSource) into an HTML
// table of items, keys the rows, shows the command item and the insert form from their
// templates, and raises the item events and commands (InitInsert, PerformInsert, Cancel, Delete)
// that the buttons in its items post.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum GridCommandItemDisplay { None, Top, Bottom, TopAndBottom }

    /// <summary>A row's key values by key name (the vendor's DataKeyValues item).</summary>
    public partial class GridDataKey : Hashtable
    {
    }

    [ParseChildren(true), PersistChildren(false)]
    public abstract partial class GridColumn
    {
        public string UniqueName { get; set; }
        public string HeaderText { get; set; } = "";
        public Unit HeaderStyleWidth { get; set; }

        internal string Name
        {
            get { return string.IsNullOrEmpty(UniqueName) ? GetType().Name + GetHashCode() : UniqueName; }
        }

        internal abstract void InitializeCell(TableCell cell, GridDataItem item);

        internal virtual void BindCell(TableCell cell, GridDataItem item)
        {
        }
    }

    public partial class GridBoundColumn : GridColumn
    {
        public string DataField { get; set; } = "";
        public string DataFormatString { get; set; } = "{0}";

        internal override void InitializeCell(TableCell cell, GridDataItem item)
        {
        }

        internal override void BindCell(TableCell cell, GridDataItem item)
        {
            object value = DataBinder.GetPropertyValue(item.DataItem, DataField);
            cell.Text = System.Web.HttpUtility.HtmlEncode(string.Format(DataFormatString, value));
        }
    }

    public partial class GridTemplateColumn : GridColumn
    {
        [TemplateContainer(typeof(GridItem)), PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate ItemTemplate { get; set; }

        internal override void InitializeCell(TableCell cell, GridDataItem item)
        {
            if (ItemTemplate != null) ItemTemplate.InstantiateIn(cell);
        }
    }

    public partial class GridColumnCollection : List<GridColumn>
    {
    }

    public partial class GridEditFormSettings
    {
        public string EditFormType { get; set; }

        [TemplateContainer(typeof(GridEditFormItem)), PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate FormTemplate { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class GridTableView
    {
        internal RadGrid Grid;

        [TypeConverter(typeof(StringArrayConverter))]
        public string[] DataKeyNames { get; set; } = new string[0];

        public GridCommandItemDisplay CommandItemDisplay { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        [TemplateContainer(typeof(GridCommandItem)), PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate CommandItemTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridEditFormSettings EditFormSettings { get; } = new GridEditFormSettings();

        public int PageSize { get; set; } = 10;
        public int VirtualItemCount { get; set; }
        public string NoMasterRecordsText { get; set; } = "No records to display.";

        /// <summary>The key values of each bound row, by item index.</summary>
        public readonly List<GridDataKey> DataKeyValues = new List<GridDataKey>();

        /// <summary>Whether the insert form shows.</summary>
        public bool IsItemInserted
        {
            get { return Grid.IsItemInserted; }
            set { Grid.IsItemInserted = value; }
        }
    }

    public partial class GridItem : TableRow, INamingContainer, IDataItemContainer
    {
        public GridItem(GridTableView owner, int itemIndex)
        {
            OwnerTableView = owner;
            ItemIndex = itemIndex;
        }

        public GridTableView OwnerTableView { get; private set; }
        public int ItemIndex { get; private set; }
        public object DataItem { get; set; }
        int IDataItemContainer.DataItemIndex { get { return ItemIndex; } }
        int IDataItemContainer.DisplayIndex { get { return ItemIndex; } }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            CommandEventArgs ce = args as CommandEventArgs;
            if (ce == null) return false;
            RaiseBubbleEvent(this, new GridCommandEventArgs(this, source, ce));
            return true;
        }

        /// <summary>One cell across the table, holding a template's content.</summary>
        internal TableCell WholeRow()
        {
            TableCell cell = new TableCell { ColumnSpan = Math.Max(1, OwnerTableView.Columns.Count) };
            Cells.Add(cell);
            return cell;
        }
    }

    /// <summary>A data row's cells by column (as in the vendor's grid, a data item is an editable item).</summary>
    public partial class GridEditableItem : GridItem
    {
        private readonly Dictionary<string, TableCell> _cells = new Dictionary<string, TableCell>();

        public GridEditableItem(GridTableView owner, int itemIndex) : base(owner, itemIndex)
        {
            foreach (GridColumn column in owner.Columns)
            {
                TableCell cell = new TableCell { Visible = column.Visible };
                Cells.Add(cell);
                _cells[column.Name] = cell;
                column.InitializeCell(cell, this as GridDataItem);
            }
        }

        public TableCell this[string uniqueName]
        {
            get { return _cells[uniqueName]; }
        }
    }

    public partial class GridDataItem : GridEditableItem
    {
        public GridDataItem(GridTableView owner, int itemIndex) : base(owner, itemIndex) { }
    }

    public partial class GridEditFormItem : GridItem
    {
        public GridEditFormItem(GridTableView owner) : base(owner, -1) { }
    }

    public partial class GridCommandItem : GridItem
    {
        public GridCommandItem(GridTableView owner) : base(owner, -1) { }
    }

    public partial class GridNeedDataSourceEventArgs : EventArgs
    {
    }

    public partial class GridCommandEventArgs : CommandEventArgs
    {
        public GridCommandEventArgs(GridItem item, object commandSource, CommandEventArgs e) : base(e)
        {
            Item = item;
            CommandSource = commandSource;
        }

        public GridItem Item { get; private set; }
        public object CommandSource { get; private set; }
        public bool Canceled { get; set; }
    }

    public partial class GridItemEventArgs : EventArgs
    {
        public GridItemEventArgs(GridItem item)
        {
            Item = item;
        }

        public GridItem Item { get; private set; }
    }

    public delegate void GridNeedDataSourceEventHandler(object sender, GridNeedDataSourceEventArgs e);
    public delegate void GridCommandEventHandler(object sender, GridCommandEventArgs e);
    public delegate void GridItemEventHandler(object sender, GridItemEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadGrid : WebControl, INamingContainer
    {
        private readonly GridTableView _master = new GridTableView();
        private readonly Table _table = new Table();
        private bool _bound;
        private bool _rebind;

        public RadGrid() : base(HtmlTextWriterTag.Div)
        {
            _master.Grid = this;
        }

        public event GridNeedDataSourceEventHandler NeedDataSource;
        public event GridCommandEventHandler ItemCommand;
        public event GridCommandEventHandler DeleteCommand;
        public event GridItemEventHandler ItemCreated;
        public event GridItemEventHandler ItemDataBound;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableView MasterTableView
        {
            get { return _master; }
        }

        public object DataSource { get; set; }

        public bool AutoGenerateColumns { get; set; }

        public int PageSize
        {
            get { return _master.PageSize; }
            set { _master.PageSize = value; }
        }

        internal bool IsItemInserted
        {
            get { return (bool?)ViewState["Inserted"] ?? false; }
            set { ViewState["Inserted"] = value; }
        }

        /// <summary>Asks for the data again (NeedDataSource) and binds it before the page renders.</summary>
        public void Rebind()
        {
            _rebind = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Bind();
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (_rebind || !_bound) Bind();
            base.OnPreRender(e);
        }

        private void Bind()
        {
            _bound = true;
            _rebind = false;
            DataSource = null;
            if (NeedDataSource != null) NeedDataSource(this, new GridNeedDataSourceEventArgs());
            Controls.Clear();
            _table.Rows.Clear();
            _master.DataKeyValues.Clear();
            Controls.Add(_table);
            _table.CssClass = "rgMasterTable";
            _table.Width = Unit.Percentage(100);

            if (_master.CommandItemDisplay != GridCommandItemDisplay.None && _master.CommandItemTemplate != null)
            {
                GridCommandItem command = new GridCommandItem(_master) { ID = "CommandItem" };
                _master.CommandItemTemplate.InstantiateIn(command.WholeRow());
                AddItem(command, true);
            }
            if (IsItemInserted && _master.EditFormSettings.FormTemplate != null)
            {
                GridEditFormItem form = new GridEditFormItem(_master) { ID = "InsertItem" };
                _master.EditFormSettings.FormTemplate.InstantiateIn(form.WholeRow());
                AddItem(form, true);
            }
            TableHeaderRow header = new TableHeaderRow();
            foreach (GridColumn column in _master.Columns)
            {
                header.Cells.Add(new TableHeaderCell { Text = column.HeaderText, Width = column.HeaderStyleWidth, Visible = column.Visible });
            }
            _table.Rows.Add(header);

            // Without custom paging the grid pages the bound rows itself, on a page that still has rows.
            IEnumerable<object> rows = Rows(DataSource).Cast<object>();
            if (AllowPaging && !AllowCustomPaging)
            {
                List<object> all = rows.ToList();
                _boundCount = all.Count;
                if (CurrentPageIndex >= PageCount) CurrentPageIndex = PageCount - 1;
                rows = all.Skip(CurrentPageIndex * PageSize).Take(PageSize);
            }
            int index = 0;
            foreach (object row in rows)
            {
                GridDataItem item = new GridDataItem(_master, index) { ID = "Item" + index, DataItem = row };
                GridDataKey key = new GridDataKey();
                foreach (string name in _master.DataKeyNames)
                {
                    key[name] = DataBinder.GetPropertyValue(row, name);
                }
                _master.DataKeyValues.Add(key);
                foreach (GridColumn column in _master.Columns)
                {
                    column.BindCell(item[column.Name], item);
                }
                AddItem(item, true);
                ItemBound(item);
                index++;
            }
            if (index == 0)
            {
                GridItem none = new GridItem(_master, -1) { ID = "NoRecords" };
                none.WholeRow().Text = _master.NoMasterRecordsText;
                _table.Rows.Add(none);
            }
            Bound();
        }

        private void AddItem(GridItem item, bool bind)
        {
            _table.Rows.Add(item);
            if (ItemCreated != null) ItemCreated(this, new GridItemEventArgs(item));
            item.DataBind();
            if (ItemDataBound != null) ItemDataBound(this, new GridItemEventArgs(item));
        }

        private static IEnumerable Rows(object source)
        {
            if (source is DataSet) return ((DataSet)source).Tables[0].DefaultView;
            if (source is DataTable) return ((DataTable)source).DefaultView;
            if (source is DataRow[])
            {
                DataRow[] rows = (DataRow[])source;
                if (rows.Length == 0) return rows;
                DataTable table = rows[0].Table.Clone();
                foreach (DataRow row in rows) table.ImportRow(row);
                return table.DefaultView;
            }
            return source as IEnumerable ?? new object[0];
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            GridCommandEventArgs e = args as GridCommandEventArgs;
            if (e == null) return false;
            if (ItemCommand != null) ItemCommand(this, e);
            if (!e.Canceled)
            {
                switch (e.CommandName)
                {
                    case "InitInsert":
                        IsItemInserted = true;
                        break;
                    case "PerformInsert":
                    case "Cancel":
                        IsItemInserted = false;
                        break;
                    case "Delete":
                        if (DeleteCommand != null) DeleteCommand(this, e);
                        break;
                    default:
                        OtherCommand(e);
                        break;
                }
            }
            Rebind();
            return true;
        }
    }
}
