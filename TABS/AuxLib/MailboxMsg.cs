using System;
using System.Data.SqlClient;
using System.IO;
using TABS.MailCarrier.AuxNet;
using TABS.MailCarrier.StgBase;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>
    /// Stores messages into mailbox folders: the .eml file into a message file group, and its
    /// McMailboxMsg row with the header fields the lists and tools read back.
    /// </summary>
    public class MailboxMsg
    {
        private readonly string _connString;
        private readonly FileGroup _fileGroup;

        public MailboxMsg(string connString, FileGroup fileGroup)
        {
            _connString = connString;
            _fileGroup = fileGroup;
        }

        /// <summary>
        /// Copies the .eml file into storage under msgId and adds its row to the folder. The
        /// received time is the message's Date in UTC, or now when it has none. False when the
        /// file has no header or no message file group exists; the file is not kept then.
        /// </summary>
        public bool SaveIntoFolder(string emlPath, Guid msgId, Guid folderId, Mcsp.MsgNewFlag newFlag, Mcsp.MsgActionFlag actionFlag, string searchText)
        {
            AuxMailParser parser = new AuxMailParser();
            Guid fgId = _fileGroup.GetMsgFileGroupId();
            if (fgId == Guid.Empty || !parser.ParseHeader(emlPath))
            {
                return false;
            }

            string msgPath = _fileGroup.GetMsgFilePath(fgId, msgId);
            Directory.CreateDirectory(Path.GetDirectoryName(msgPath));
            File.Copy(emlPath, msgPath);

            DateTime rsTime = parser.SentTime == DateTime.MinValue ? DateTime.UtcNow : parser.SentTime.ToUniversalTime();
            string[] sentTo = new string[parser.To.Count];
            for (int i = 0; i < sentTo.Length; i++)
            {
                sentTo[i] = parser.To[i].Address;
            }

            try
            {
                using (SqlConnection conn = new SqlConnection(_connString))
                {
                    conn.Open();
                    Mcsp.McMailboxMsgInsert(conn, null, msgId, folderId, fgId, parser.Subject, parser.FromName, parser.FromAddress,
                        string.Join(";", sentTo), rsTime, rsTime, parser.Size, newFlag, actionFlag, searchText);
                }
            }
            catch
            {
                File.Delete(msgPath);
                throw;
            }
            return true;
        }
    }
}
