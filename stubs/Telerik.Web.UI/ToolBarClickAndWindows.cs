// Stand-in for Telerik.Web.UI's tool bar click on the server and its windows (the archived mail
// viewer uses them), as plain HTML: a button of a tool bar with a ButtonClick handler posts back
// with its value; windows render nothing.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadToolBarEventArgs : EventArgs
    {
        public RadToolBarEventArgs(RadToolBarButton item)
        {
            Item = item;
        }

        public RadToolBarButton Item { get; private set; }
    }

    public delegate void RadToolBarEventHandler(object sender, RadToolBarEventArgs e);

    public partial class RadToolBar : IPostBackEventHandler
    {
        public event RadToolBarEventHandler ButtonClick;

        public void RaisePostBackEvent(string eventArgument)
        {
            RadToolBarButton button = Items.Find(b => b.Value == eventArgument);
            if (button != null && ButtonClick != null) ButtonClick(this, new RadToolBarEventArgs(button));
        }

        private string ClickScript(RadToolBarButton button)
        {
            string script = OnClientButtonClicked == "" ? "" : OnClientButtonClicked + "('" + HttpUtility.JavaScriptStringEncode(button.Value) + "');";
            return ButtonClick == null ? script : script + Page.ClientScript.GetPostBackEventReference(this, button.Value);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadWindowManager : Control
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<RadWindow> Windows { get; } = new List<RadWindow>();
    }
}
