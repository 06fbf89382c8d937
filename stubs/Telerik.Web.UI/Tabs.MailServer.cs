// Stand-in for Telerik.Web.UI's windows (the vendor's controls can't be had here): they render
// nothing (the pages that use them open none).
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadWindow : WebControl
    {
        public string NavigateUrl { get; set; }

        protected override void Render(HtmlTextWriter writer) { }
    }

    public partial class RadWindowManager : WebControl
    {
        protected override void Render(HtmlTextWriter writer) { }
    }
}
