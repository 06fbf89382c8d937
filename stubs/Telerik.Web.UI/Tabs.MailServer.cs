// Stand-in for Telerik.Web.UI's tab strip, multi-page and windows (the vendor's controls can't be
// had here): tabs are links that show one page view of the multi-page and hide the others; a
// disabled tab is plain text. Windows render nothing (the pages that use them open none).
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadTab
    {
        public string Text { get; set; } = "";
        public string Value { get; set; } = "";
        public bool Enabled { get; set; } = true;
    }

    public partial class RadTabCollection : List<RadTab>
    {
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadTabStrip : WebControl
    {
        private readonly RadTabCollection _tabs = new RadTabCollection();

        public RadTabStrip() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadTabCollection Tabs
        {
            get { return _tabs; }
        }

        public string MultiPageID { get; set; }

        // The tabs' enabled state is kept across postbacks, as pages set it on the first load only.
        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), _tabs.ConvertAll(t => t.Enabled).ToArray());
        }

        protected override void LoadViewState(object state)
        {
            Pair pair = (Pair)state;
            base.LoadViewState(pair.First);
            bool[] enabled = (bool[])pair.Second;
            for (int i = 0; i < enabled.Length && i < _tabs.Count; i++) _tabs[i].Enabled = enabled[i];
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            Control multiPage = MultiPageID == null ? null : NamingContainer.FindControl(MultiPageID);
            string target = multiPage == null ? "" : multiPage.ClientID;
            for (int i = 0; i < _tabs.Count; i++)
            {
                if (_tabs[i].Enabled)
                {
                    writer.Write("<a href=\"#\" onclick=\"var v = document.getElementById('{0}').children; for (var j = 0; j < v.length; j++) v[j].style.display = j == {1} ? '' : 'none'; return false;\">", target, i);
                    writer.WriteEncodedText(_tabs[i].Text);
                    writer.Write("</a> | ");
                }
                else
                {
                    writer.Write("<span style=\"color: gray\">");
                    writer.WriteEncodedText(_tabs[i].Text);
                    writer.Write("</span> | ");
                }
            }
        }
    }

    /// <summary>Page views, one shown at a time (the selected one; the tab strip switches them).</summary>
    [ParseChildren(false), PersistChildren(true)]
    public partial class RadMultiPage : WebControl
    {
        public RadMultiPage() : base(HtmlTextWriterTag.Div) { }

        public int SelectedIndex { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int i = 0;
            foreach (Control c in Controls)
            {
                RadPageView view = c as RadPageView;
                if (view != null && i++ != SelectedIndex) view.Style["display"] = "none";
            }
            base.RenderContents(writer);
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public partial class RadPageView : WebControl
    {
        public RadPageView() : base(HtmlTextWriterTag.Div) { }
    }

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
