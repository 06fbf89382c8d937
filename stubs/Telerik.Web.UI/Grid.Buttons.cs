// Stand-in for Telerik.Web.UI's grid (continued): button columns and a data source control
// named by DataSourceID.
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

    public partial class RadGrid
    {
        /// <summary>The ID of a data source control (e.g. SqlDataSource) to read the rows from.</summary>
        public string DataSourceID { get; set; } = "";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (DataSourceID != "") NeedDataSource += SelectFromDataSource;
            InitEditForms();
        }

        private void SelectFromDataSource(object sender, GridNeedDataSourceEventArgs e)
        {
            IDataSource source = (IDataSource)NamingContainer.FindControl(DataSourceID);
            source.GetView("").Select(DataSourceSelectArguments.Empty, delegate (IEnumerable rows) { DataSource = rows; });
        }
    }
}
