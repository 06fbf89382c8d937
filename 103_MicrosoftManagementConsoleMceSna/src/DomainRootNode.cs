/*
 * Builds the domain root of an MMC snap-in scope tree, with one child node per domain row read
 * from the database, and offers dialogs to add a domain and edit the password policy. The
 * constructor and OnRefresh both call RefreshDomainList, which clears the children and rebuilds
 * them from the query result. CreateNewDomain and PasswordPolicy write an admin access log entry
 * after a successful change and report failures through ShowDbErrorMsg. ResetAllDisplayName casts
 * every child to DomainNode, so only DomainNode children should be added.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using TABS.MailCarrier.WebSDK.User;
using TABS.MailCarrier.StgBase;

namespace Microsoft.ManagementConsole.MceSnapin {
    public class DomainRootNode : ScopeNodeEx {
        public DomainRootNode() {
            base.DisplayName = Resource1.TreeDomain;
            base.ImageIndex = base.SelectedImageIndex = 3;
            base.EnabledStandardVerbs = StandardVerbs.Refresh;
            base.HelpTopic = "54947ec5-832d-49c0-8ad2-839fdbf225e2";

            MmcListViewDescription lvd = new MmcListViewDescription();
            lvd.DisplayName = Resource1.TreeDomainRoot;
            lvd.ViewType = typeof(DomainListView);
            lvd.Options = MmcListViewOptions.SingleSelect | MmcListViewOptions.ExcludeScopeNodes;
            base.ViewDescriptions.Add(lvd);
            base.ViewDescriptions.DefaultIndex = 0;

            // Loads the children as soon as the node is created, so domains appear before any
            // refresh.
            RefreshDomainList();
        }

        public void CreateNewDomain() {
            DomainWizard form = new DomainWizard();
            // The wizard is shown again after a failure, because the loop ends only through the
            // break after a successful insert or when the dialog is not confirmed with OK.
            while (SnapIn.Console.ShowDialog(form) == DialogResult.OK) {
                SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                try {
                    conn.Open();

                    // Domain names are stored lower-cased, whatever case was typed in the wizard.
                    string domainName = form.DomainName.ToLower();
                    string desc = form.Description;

                    Guid id = Mcsp.McDomainInsert(conn, null, domainName, desc);
                    GlobalUtil.WriteAdminAccessLog(LogLevel.Info, string.Format("도메인 생성: {0}", domainName));

                    // The new domain is flagged as default only if it is now the sole row; for
                    // example, on a database with no domains the insert leaves one row, giving
                    // true.
                    bool defaultFlag = Mcsp.McDomainSelectAll(conn).Tables[0].Rows.Count == 1;

                    // The node is built from the wizard values with zero users, -1 for each limit
                    // and flag 0, instead of reading the new row back.
                    DomainNode node = new DomainNode(id, domainName, defaultFlag, desc, 0, -1, -1L, -1L, -1L, -1L, 0);
                    this.Children.Add(node);
                    break;

                } catch (Exception) {
                    ShowDbErrorMsg(Resource1.Error023);

                } finally {
                    conn.Close();
                }
            }
        }

        public void PasswordPolicy() {
            PasswordPolicy pp = new PasswordPolicy();
            PasswordPolicyForm dlg = new PasswordPolicyForm(pp.MinPasswordLen, pp.MaxPasswordAge, pp.MatchRuleCount);
            if (SnapIn.Console.ShowDialog(dlg) == DialogResult.OK) {
                pp.MinPasswordLen = dlg.MinPasswordLen;
                pp.MaxPasswordAge = dlg.MaxPasswordAge;
                pp.MatchRuleCount = dlg.MatchRuleCount;
                try {
                    // If Update throws, the log entry is skipped and the exception message is
                    // shown instead.
                    pp.Update();
                    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                    try {
                        conn.Open();
                        GlobalUtil.WriteAdminAccessLog(LogLevel.Info, string.Format("암호 정책 수정: MinPasswordLen({0}) MaxPasswordAge({1}) MatchRuleCount({2})", pp.MinPasswordLen, pp.MaxPasswordAge, pp.MatchRuleCount));
                    } finally {
                        conn.Close();
                    }
                } catch (Exception ex) {
                    ShowDbErrorMsg(ex.Message);
                }
            }
        }

        public void ResetAllDisplayName() {
            // The foreach cast throws InvalidCastException if any child is not a DomainNode.
            foreach (DomainNode node in this.Children) {
                node.ResetDisplayName(false);
            }
        }

        protected override void OnRefresh(AsyncStatus status) {
            RefreshDomainList();
            // The list is rebuilt before the base refresh handling runs.
            base.OnRefresh(status);
        }

        private void RefreshDomainList() {
            // Because children are cleared first, a failed query leaves no children, or only those
            // added before the failing row.
            this.Children.Clear();

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try {
                DataTable tbl = Mcsp.McDomainSelectAll2(conn).Tables[0];
                foreach (DataRow r in tbl.Rows) {
                    Guid id = (Guid)r["dm_id"];
                    string name = (string)r["dm_name"];

                    string desc = (string)r["dm_desc"];
                    int userCount = (int)r["du_count"];
                    // Only the value 1 counts as default; any other value gives false.
                    bool defaultFlag = (int)r["dm_default"] == 1 ? true : false;

                    int maxuser = (int)r["dm_maxuser"];
                    long maxmbox = (long)r["dm_maxmbox"];
                    long maxfbox = (long)r["dm_maxfbox"];
                    long maxboard = (long)r["dm_maxboard"];
                    int maxsenddaily = (int)r["dm_maxsenddaily"];

                    // dm_flag is read only when the schema version is above 700, with 0 given as
                    // the fallback; older schemas always get 0.
                    int flag = (GlobalConfig.SchemaVersion > 700) ? McspUtil.IsNull(r["dm_flag"], 0) : 0;

                    DomainNode node = new DomainNode(id, name, defaultFlag, desc, userCount, maxuser, maxmbox, maxfbox, maxboard, maxsenddaily, flag);
                    this.Children.Add(node);
                }
            } catch (Exception ex) {
                ShowDbErrorMsg(ex.Message);
            }
        }
    }
}
