// Stand-in for Telerik.Web.UI's tab strip and multi-page: the tabs are links that show one page
// view of the multi-page the strip names (MultiPageID) and hide the others, in the browser.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadTab : WebControl
    {
        public RadTab() : base(HtmlTextWriterTag.A) { }

        public string Text { get; set; } = "";
    }

    /// <summary>The strip's tabs: the RadTab controls the markup puts inside it.</summary>
    public partial class RadTabCollection : List<RadTab>
    {
    }

    [ParseChildren(false), PersistChildren(true)]
    public partial class RadTabStrip : WebControl
    {
        public RadTabStrip() : base(HtmlTextWriterTag.Div) { }

        public string MultiPageID { get; set; } = "";

        public int SelectedIndex
        {
            get { return (int?)ViewState["SelectedIndex"] ?? 0; }
            set { ViewState["SelectedIndex"] = value; }
        }

        public RadTabCollection Tabs
        {
            get
            {
                RadTabCollection tabs = new RadTabCollection();
                tabs.AddRange(Controls.OfType<RadTab>());
                return tabs;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            Control multiPage = MultiPageID == "" ? null : NamingContainer.FindControl(MultiPageID);
            int index = 0;
            foreach (RadTab tab in Tabs)
            {
                if (tab.Visible)
                {
                    string script = multiPage == null ? "return false;"
                        : string.Format("var v=document.getElementById('{0}').children;for(var i=0;i<v.length;i++)v[i].style.display=i=={1}?'':'none';return false;",
                            multiPage.ClientID, index);
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, script);
                    writer.AddStyleAttribute("margin-right", "1em");
                    if (index == SelectedIndex) writer.AddStyleAttribute("font-weight", "bold");
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    writer.WriteEncodedText(tab.Text);
                    writer.RenderEndTag();
                }
                index++;
            }
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public partial class RadPageView : WebControl
    {
        public RadPageView() : base(HtmlTextWriterTag.Div) { }
    }

    /// <summary>Page views one above the other; only the selected one shows.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadMultiPage : WebControl
    {
        public RadMultiPage() : base(HtmlTextWriterTag.Div) { }

        public int SelectedIndex
        {
            get { return (int?)ViewState["SelectedIndex"] ?? 0; }
            set { ViewState["SelectedIndex"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            int index = 0;
            foreach (RadPageView view in Controls.OfType<RadPageView>())
            {
                view.Style["display"] = index++ == SelectedIndex ? "" : "none";
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
        }
    }
}
