using System;

namespace mc7backup
{
    static class Util
    {
        /// <summary>
        /// Sizes below 1024 bytes round up to 1KB so only zero shows 0KB; KB is truncated, e.g.
        /// 1536 gives "1KB", and 1572864 gives "1.5MB".
        /// </summary>
        public static string GetFormattedFileSize(long fileSize)
        {
            if (fileSize == 0)
            {
                return "0KB";
            }
            else if (fileSize < 1024)
            {
                return "1KB";
            }
            else if (fileSize < 1048576)
            {
                return String.Format("{0:N0}KB", fileSize / 1024);
            }
            else if (fileSize < 1073741824)
            {
                return String.Format("{0:N1}MB", fileSize / 1048576.0);
            }
            else
            {
                return String.Format("{0:N1}GB", fileSize / 1073741824.0);
            }
        }
    }
}
