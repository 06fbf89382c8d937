using System;

namespace mc7backup
{
    /// <summary>
    /// One file of a backup set. An added file's bytes are FileLength bytes at FilePosition in the
    /// .bkdat file; a message also keeps its owner and mailbox. A removed file carries no data.
    /// </summary>
    [Serializable]
    class BackupItem
    {
        public bool Added;
        public long FileLength;
        public long FilePosition;
        public Guid Owner;
        public Guid MboxId;
    }
}
