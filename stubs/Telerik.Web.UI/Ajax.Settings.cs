// Stand-in for Telerik.Web.UI's ajax settings: which controls a request updates. Every request is
// an ordinary postback here, which updates the whole page, so a setting needs no work.
using System.Web.UI;

namespace Telerik.Web.UI
{
    public partial class AjaxSettingsCollection
    {
        public void AddAjaxSetting(Control initiator, Control updated) { }
    }

    public partial class RadAjaxManager
    {
        public AjaxSettingsCollection AjaxSettings { get; } = new AjaxSettingsCollection();
    }
}
