// Stand-in for Telerik.Web.UI (the vendor's controls can't be had here): the script manager,
// splitter panes and menu, rendered as plain HTML. Panes with a ContentUrl are iframes named by
// the pane's ID, so links and scripts can target them.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Telerik.Web.UI
{
    /// <summary>The page's script manager: ScriptManager.RegisterStartupScript hands the page's
    /// scripts on through it. It loads no script library and renders nothing of its own. Where the
    /// page declares an asp:ScriptManager before it, that one stays the page's.</summary>
    public partial class RadScriptManager : ScriptManager
    {
        protected override void OnInit(EventArgs e)
        {
            if (GetCurrent(Page) == null) base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
        }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    /// <summary>Panes side by side (Vertical, the default) or one above the other (Horizontal).</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadSplitter : WebControl
    {
        public RadSplitter() : base(HtmlTextWriterTag.Div) { }

        public Orientation Orientation { get; set; } = Orientation.Vertical;

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute("display", "flex");
            writer.AddStyleAttribute("flex-direction", Orientation == Orientation.Vertical ? "row" : "column");
            if (Height.IsEmpty && Parent is RadPane) writer.AddStyleAttribute("height", "100%");
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public partial class RadPane : WebControl
    {
        public RadPane() : base(HtmlTextWriterTag.Div) { }

        /// <summary>The page the pane shows in its frame; with none it shows its own content.</summary>
        public string ContentUrl
        {
            get { return (string)ViewState["ContentUrl"] ?? ""; }
            set { ViewState["ContentUrl"] = value; }
        }

        public string Scrolling { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            if (CssClass != "") writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            bool vertical = !(Parent is RadSplitter) || ((RadSplitter)Parent).Orientation == Orientation.Vertical;
            Unit size = vertical ? Width : Height;
            writer.AddStyleAttribute("flex", size.IsEmpty ? "1 1 0" : "0 0 " + size.ToString());
            writer.AddStyleAttribute("overflow", Scrolling == "None" ? "hidden" : "auto");
            writer.AddStyleAttribute("min-height", vertical ? "100%" : "0");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (ContentUrl == "")
            {
                base.RenderContents(writer);
                return;
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Name, ID);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(ContentUrl));
            writer.AddAttribute("frameborder", "0");
            writer.AddStyleAttribute("width", "100%");
            writer.AddStyleAttribute("height", "100%");
            writer.AddStyleAttribute("border", "0");
            writer.RenderBeginTag(HtmlTextWriterTag.Iframe);
            writer.RenderEndTag();
        }
    }

    public partial class RadSplitBar : WebControl
    {
        public RadSplitBar() : base(HtmlTextWriterTag.Div) { }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute("flex", "0 0 4px");
            writer.AddStyleAttribute("background", "#ccc");
        }
    }

    public partial class RadMenuItem
    {
        public string Text = "";
        public string Value = "";
        public string NavigateUrl = "";
        public string Target = "";
        public readonly List<RadMenuItem> Items = new List<RadMenuItem>();
    }

    /// <summary>A menu bar of links; LoadContentFile reads its items from the vendor's XML form (Menu/Group/Item).</summary>
    public partial class RadMenu : WebControl
    {
        public RadMenu() : base(HtmlTextWriterTag.Ul) { }

        public readonly List<RadMenuItem> Items = new List<RadMenuItem>();

        public void LoadContentFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(HttpContext.Current.Server.MapPath(path));
            Items.Clear();
            XmlNode group = doc.DocumentElement.SelectSingleNode("Group");
            if (group != null) Load(group, Items);
        }

        private static void Load(XmlNode group, List<RadMenuItem> items)
        {
            foreach (XmlElement e in group.SelectNodes("Item"))
            {
                RadMenuItem item = new RadMenuItem
                {
                    Text = e.GetAttribute("Text"), Value = e.GetAttribute("Value"),
                    NavigateUrl = e.GetAttribute("NavigateUrl"), Target = e.GetAttribute("Target"),
                };
                XmlNode sub = e.SelectSingleNode("Group");
                if (sub != null) Load(sub, item.Items);
                items.Add(item);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(RadMenu), "css",
                "<style>ul.RadMenu{list-style:none;margin:0;padding:0}ul.RadMenu>li{display:inline-block;position:relative;padding:2px 10px}"
                + "ul.RadMenu li ul{display:none;position:absolute;left:0;top:100%;background:#fff;border:1px solid #999;list-style:none;padding:2px;z-index:9;min-width:10em}"
                + "ul.RadMenu li:hover>ul{display:block}</style>");
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "RadMenu");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            Render(writer, Items);
        }

        private void Render(HtmlTextWriter writer, List<RadMenuItem> items)
        {
            foreach (RadMenuItem item in items)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                if (item.NavigateUrl != "")
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveClientUrl(item.NavigateUrl));
                    if (item.Target != "") writer.AddAttribute(HtmlTextWriterAttribute.Target, item.Target);
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    writer.WriteEncodedText(item.Text);
                    writer.RenderEndTag();
                }
                else
                {
                    writer.WriteEncodedText(item.Text);
                }
                if (item.Items.Count > 0)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Ul);
                    Render(writer, item.Items);
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
        }
    }
}
