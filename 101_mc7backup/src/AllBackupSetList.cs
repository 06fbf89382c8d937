/*
 * Holds four separate backup set lists in one serializable object; the constructor gives every
 * list a new empty instance, so none starts out null.
 */
using System;

namespace mc7backup
{
    [Serializable]
    class AllBackupSetList
    {
        public BackupSetList EmlBackupSetList;
        public BackupSetList FileboxBackupSetList;
        public BackupSetList BoardBackupSetList;
        public BackupSetList ApvBackupSetList;

        public AllBackupSetList()
        {
            EmlBackupSetList = new BackupSetList();
            FileboxBackupSetList = new BackupSetList();
            BoardBackupSetList = new BackupSetList();
            ApvBackupSetList = new BackupSetList();
        }
    }
}
