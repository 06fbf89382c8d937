// Stand-in for Telerik.Web.UI's grid, continued: a row's edit form (the
// Edit command shows the edit form template below the row, Update and Cancel close it); the
// insert form binds the values InsertItem gave it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class GridEditFormItem
    {
        internal GridEditFormItem(GridTableView owner, int itemIndex) : base(owner, itemIndex) { }
    }

    public partial class GridTableView
    {
        public GridColumn GetColumn(string uniqueName)
        {
            return Columns.Find(c => c.UniqueName == uniqueName);
        }

        public void ClearEditItems()
        {
            Grid.EditIndex = -1;
        }

        /// <summary>Shows the insert form with these values.</summary>
        public void InsertItem(IDictionary values)
        {
            Grid.InsertValues = new Hashtable(values);
            Grid.EditIndex = -1;
            IsItemInserted = true;
            Grid.Rebind();
        }
    }

    public partial class RadGrid
    {
        internal int EditIndex
        {
            get { return (int?)ViewState["EditIndex"] ?? -1; }
            set { ViewState["EditIndex"] = value; }
        }

        internal Hashtable InsertValues
        {
            get { return (Hashtable)ViewState["InsertValues"] ?? new Hashtable(); }
            set { ViewState["InsertValues"] = value; }
        }

        /// <summary>The items in edit mode: the edit form of the row being edited.</summary>
        public List<GridItem> EditItems
        {
            get
            {
                var items = new List<GridItem>();
                foreach (TableRow row in _table.Rows)
                {
                    if (row is GridEditFormItem && ((GridEditFormItem)row).ItemIndex >= 0) items.Add((GridItem)row);
                }
                return items;
            }
        }

        /// <summary>At Init, after the page's own handlers, which were attached from the markup.</summary>
        private void InitEditForms()
        {
            ItemCommand += EditCommand;
            ItemCreated += EditFormCreated;
            ItemDataBound += EditRowBound;
        }

        private void EditCommand(object sender, GridCommandEventArgs e)
        {
            if (e.Canceled) return;
            switch (e.CommandName)
            {
                case "Edit":
                    EditIndex = e.Item.ItemIndex;
                    IsItemInserted = false;
                    break;
                case "Update":
                case "Cancel":
                case "InitInsert":
                    EditIndex = -1;
                    break;
            }
        }

        private void EditFormCreated(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridEditFormItem && e.Item.ItemIndex < 0 && e.Item.DataItem == null) e.Item.DataItem = InsertValues;
        }

        private void EditRowBound(object sender, GridItemEventArgs e)
        {
            if (e.Item is GridDataItem && e.Item.ItemIndex == EditIndex && _master.EditFormSettings.FormTemplate != null)
            {
                GridEditFormItem form = new GridEditFormItem(_master, EditIndex) { ID = "EditItem", DataItem = e.Item.DataItem };
                _master.EditFormSettings.FormTemplate.InstantiateIn(form.WholeRow());
                AddItem(form, true);
            }
        }
    }
}
