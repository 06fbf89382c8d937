/*
 * Serializable holder of a mark and a two-part version number.
 */
using System;

namespace mc7backup
{
    [Serializable]
    class BackupHeader
    {
        public int Mark;
        public int MajorVersion;
        public int MinorVersion;
    }
}
