// Stand-in for Telerik.Web.UI's combo and list boxes, numeric text box
// and tool bar (the send permission pages use them), as plain HTML form fields that post
// their values back, and the grid's row selection (a check box column).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>The items of a list or combo box, kept in view state as text/value/selected.</summary>
    public abstract partial class ListControlBase<T> : WebControl, IPostBackDataHandler where T : ListItemBase, new()
    {
        protected ListControlBase() : base(HtmlTextWriterTag.Select) { }

        public List<T> Items { get; } = new List<T>();

        protected abstract bool Multiple { get; }

        public T FindItemByValue(string value)
        {
            return Items.Find(i => i.Value == value);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.RegisterRequiresPostBack(this);
        }

        protected override object SaveViewState()
        {
            var state = new List<string>();
            foreach (T item in Items)
            {
                state.Add(item.Text);
                state.Add(item.Value);
                state.Add(item.Selected ? "1" : "0");
            }
            return new Pair(base.SaveViewState(), state.ToArray());
        }

        protected override void LoadViewState(object savedState)
        {
            Pair p = (Pair)savedState;
            base.LoadViewState(p.First);
            string[] state = (string[])p.Second;
            Items.Clear();
            for (int i = 0; i + 2 < state.Length; i += 3)
            {
                Items.Add(new T { Text = state[i], Value = state[i + 1], Selected = state[i + 2] == "1" });
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            var posted = new List<string>(postCollection.GetValues(postDataKey) ?? new string[0]);
            bool any = false;
            foreach (T item in Items)
            {
                item.Selected = posted.Contains(item.Value) && (Multiple || !any);
                any |= item.Selected;
            }
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (Multiple) writer.AddAttribute(HtmlTextWriterAttribute.Multiple, "multiple");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (T item in Items)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Value);
                if (item.Selected) writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(item.Text);
                writer.RenderEndTag();
            }
        }
    }

    public abstract partial class ListItemBase
    {
        public string Text { get; set; } = "";
        public string Value { get; set; } = "";
        public bool Selected { get; set; }
    }

    public partial class RadComboBoxItem : ListItemBase
    {
        public RadComboBoxItem() { }

        public RadComboBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }
    }

    /// <summary>A drop-down list; the first item is chosen when none is.</summary>
    public partial class RadComboBox : ListControlBase<RadComboBoxItem>
    {
        protected override bool Multiple { get { return false; } }

        public RadComboBoxItem SelectedItem
        {
            get { return Items.Find(i => i.Selected) ?? (Items.Count > 0 ? Items[0] : null); }
        }

        public string SelectedValue
        {
            get { return SelectedItem == null ? "" : SelectedItem.Value; }
            set { foreach (RadComboBoxItem item in Items) item.Selected = item.Value == value; }
        }
    }

    public partial class RadListBoxItem : ListItemBase
    {
        public RadListBoxItem() { }

        public RadListBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }
    }

    /// <summary>A list box; SelectionMode Multiple lets several items be chosen.</summary>
    public partial class RadListBox : ListControlBase<RadListBoxItem>
    {
        public ListSelectionMode SelectionMode { get; set; }

        protected override bool Multiple { get { return SelectionMode == ListSelectionMode.Multiple; } }

        /// <summary>A copy, so that items can be removed while going through it.</summary>
        public List<RadListBoxItem> SelectedItems
        {
            get { return Items.FindAll(i => i.Selected); }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Size, "10");
            base.AddAttributesToRender(writer);
        }
    }

    /// <summary>A text box for a number; Value is null when it is empty or not a number.</summary>
    public partial class RadNumericTextBox : WebControl, IPostBackDataHandler
    {
        public RadNumericTextBox() : base(HtmlTextWriterTag.Input) { }

        public double? Value
        {
            get { return (double?)ViewState["Value"]; }
            set { ViewState["Value"] = value; }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            double v;
            Value = double.TryParse(postCollection[postDataKey], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (double?)null;
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Value.HasValue ? Value.Value.ToString(CultureInfo.InvariantCulture) : "");
            base.AddAttributesToRender(writer);
        }
    }

    public partial class RadToolBarButton
    {
        public string Text { get; set; } = "";
        public string Value { get; set; } = "";
    }

    /// <summary>Buttons; a click calls the script function OnClientButtonClicked names with the button's value.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public partial class RadToolBar : WebControl
    {
        public RadToolBar() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<RadToolBarButton> Items { get; } = new List<RadToolBarButton>();

        public string OnClientButtonClicked { get; set; } = "";

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (RadToolBarButton button in Items)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, ClickScript(button));
                writer.RenderBeginTag(HtmlTextWriterTag.Button);
                writer.WriteEncodedText(button.Text);
                writer.RenderEndTag();
            }
        }
    }

    /// <summary>A check box a row, whose ticked rows the grid's SelectedItems gives after a postback.</summary>
    public partial class GridClientSelectColumn : GridColumn
    {
        internal override void InitializeCell(TableCell cell, GridDataItem item)
        {
            cell.Controls.Add(new LiteralControl(string.Format("<input type=\"checkbox\" name=\"{0}$Select\" value=\"{1}\" />",
                item.OwnerTableView.Grid.UniqueID, item.ItemIndex)));
        }
    }

    public partial class RadGrid
    {
        public bool AllowMultiRowSelection { get; set; }

        /// <summary>The rows whose check boxes were ticked in the page posted back.</summary>
        public List<GridItem> SelectedItems
        {
            get
            {
                var items = new List<GridItem>();
                string posted = Page.Request.Form[UniqueID + "$Select"] ?? "";
                foreach (string index in posted.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int i = int.Parse(index);
                    if (i < _master.DataKeyValues.Count) items.Add(new GridDataItem(_master, i));
                }
                return items;
            }
        }
    }
}
