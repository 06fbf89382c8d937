/*
 * A scope node that opens a single-select list of MobileListView result items, excluding child
 * scope nodes from the list and offering only Refresh.
 */
using Microsoft.ManagementConsole;
using System.Data.SqlClient;


namespace Microsoft.ManagementConsole.MceSnapin {
public class MobileNode : ScopeNodeEx {

    public MobileNode() {
        DisplayName = Resource1.TreeMobile;
        ImageIndex = SelectedImageIndex = 23;
        EnabledStandardVerbs = StandardVerbs.Refresh;
        HelpTopic = "MceHelp.chm::/Mobile.htm";

        MmcListViewDescription viewDescription =
            new MmcListViewDescription();
        viewDescription.DisplayName = Resource1.TreeMobile;
        viewDescription.ViewType = typeof(MobileListView);
        // ExcludeScopeNodes keeps child scope nodes out of the result list; SingleSelect allows
        // one row at a time.
        viewDescription.Options = MmcListViewOptions.ExcludeScopeNodes |
                                  MmcListViewOptions.SingleSelect;
        ViewDescriptions.Add(viewDescription);
        ViewDescriptions.DefaultIndex = 0;
    }
}
}
