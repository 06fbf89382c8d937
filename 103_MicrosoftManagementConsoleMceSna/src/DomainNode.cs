using System;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// A domain under the domain root. Its sub-items follow DomainListView's columns: description,
    /// users, max users, daily send limit, then the mailbox, file box and board quotas (-1 is no
    /// limit).
    /// </summary>
    public class DomainNode : ScopeNodeEx
    {
        private readonly string _name;

        public DomainNode(Guid id, string name, bool isDefault, string desc, int userCount, int maxUser,
            long maxMbox, long maxFbox, long maxBoard, long maxSendDaily, int flag)
        {
            Id = id;
            _name = name;
            Flag = flag;
            ImageIndex = SelectedImageIndex = 4;
            EnabledStandardVerbs = StandardVerbs.None;
            SubItemDisplayNames.Add(desc);
            SubItemDisplayNames.Add(userCount.ToString());
            SubItemDisplayNames.Add(Limit(maxUser));
            SubItemDisplayNames.Add(Limit(maxSendDaily));
            SubItemDisplayNames.Add(Size(maxMbox));
            SubItemDisplayNames.Add(Size(maxFbox));
            SubItemDisplayNames.Add(Size(maxBoard));
            ResetDisplayName(isDefault);
        }

        public Guid Id { get; private set; }
        public int Flag { get; private set; }
        public bool IsDefault { get; private set; }

        /// <summary>The default domain shows "(default)" after its name.</summary>
        public void ResetDisplayName(bool isDefault)
        {
            IsDefault = isDefault;
            DisplayName = isDefault ? _name + " (default)" : _name;
        }

        private static string Limit(long value)
        {
            return value < 0 ? "Unlimited" : value.ToString();
        }

        private static string Size(long bytes)
        {
            return bytes < 0 ? "Unlimited" : GlobalUtil.GetFormattedFileSize(bytes);
        }
    }
}
