using System;
using System.Collections.Generic;

namespace mc7backup
{
    /// <summary>
    /// The backup sets of one kind of file, oldest first. Set N is read as the replay of sets 1
    /// to N.
    /// </summary>
    [Serializable]
    class BackupSetList : List<BackupSet>
    {
    }
}
