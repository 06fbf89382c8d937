// Stand-in for Telerik.Web.UI's HTML editor: its plainest editing form, a text area of the HTML
// that is posted back as Content.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadEditor : WebControl, IPostBackDataHandler
    {
        public RadEditor() : base(HtmlTextWriterTag.Textarea) { }

        public string Content
        {
            get { return (string)ViewState["Content"] ?? ""; }
            set { ViewState["Content"] = value; }
        }

        /// <summary>Style sheets for the edited content; a text area shows none.</summary>
        public List<string> CssFiles { get; } = new List<string>();

        /// <summary>The client function the vendor's editor calls when it has loaded; none here.</summary>
        public string OnClientLoad { get; set; }

        public string Language { get; set; }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted != null) Content = posted;
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Rows, "16");
            writer.AddAttribute(HtmlTextWriterAttribute.Cols, "80");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Unindented, so that the text does not gain the indentation on each postback.
            writer.Write(System.Web.HttpUtility.HtmlEncode(Content));
        }
    }
}
