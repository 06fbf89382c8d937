// Stand-in for Telerik.Web.UI's AJAX manager: an ajax request is an ordinary postback carrying
// its argument. The client's $find(id).ajaxRequest(arg) is a small script that posts back.
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public partial class AjaxRequestEventArgs : EventArgs
    {
        public AjaxRequestEventArgs(string argument)
        {
            Argument = argument;
        }

        public string Argument { get; private set; }
    }

    public delegate void AjaxRequestDelegate(object sender, AjaxRequestEventArgs e);

    public partial class RadAjaxManager : Control, IPostBackEventHandler
    {
        public event AjaxRequestDelegate AjaxRequest;

        /// <summary>Scripts the browser runs when the response arrives.</summary>
        public readonly List<string> ResponseScripts = new List<string>();

        public static RadAjaxManager GetCurrent(Page page)
        {
            return page.Items[typeof(RadAjaxManager)] as RadAjaxManager;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Items[typeof(RadAjaxManager)] = this;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (AjaxRequest != null) AjaxRequest(this, new AjaxRequestEventArgs(eventArgument));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ClientScriptManager cs = Page.ClientScript;
            cs.GetPostBackEventReference(this, "");
            cs.RegisterClientScriptBlock(typeof(RadAjaxManager), "find",
                "window.__radAjax = window.__radAjax || {};\n", true);
            // At the end of the page, after the script manager's own $find (which finds the other
            // components) is loaded.
            cs.RegisterStartupScript(typeof(RadAjaxManager), "find",
                "window.__radFind = window.__radFind || window.$find || function () { return null; };\n"
                + "window.$find = function (id) { var u = __radAjax[id]; return u ? { ajaxRequest: function (a) { __doPostBack(u, a); } } : __radFind(id); };\n", true);
            cs.RegisterStartupScript(typeof(RadAjaxManager), UniqueID,
                string.Format("__radAjax['{0}'] = __radAjax['{1}'] = '{2}';\n{3}", ID, ClientID, UniqueID, string.Join("\n", ResponseScripts)), true);
        }
    }
}
