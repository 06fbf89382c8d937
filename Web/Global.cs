using System;
using System.Web;

namespace ASP
{
    /// <summary>
    /// The site's application class (the one the pages cast ApplicationInstance to): loads the
    /// settings and the storage folders when the site starts.
    /// </summary>
    public class global_asax : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            AppSetting.Load();
            GlobalConfig.InitConfig();
            TABS.MailCarrier.WebSDK.GlobalConfig.Initialize(GlobalConfig.ConnString, GlobalConfig.WebTempPath, false);
        }
    }
}
