using System;
using System.Collections.Generic;

namespace mc7backup
{
    /// <summary>
    /// What one backup run changed for one kind of file: the files added since the set before,
    /// with where their data lies in the .bkdat file, and the files removed since then.
    /// </summary>
    [Serializable]
    class BackupSet
    {
        public string Name;
        public DateTime Time;
        public Dictionary<Guid, BackupItem> Items = new Dictionary<Guid, BackupItem>();
    }
}
