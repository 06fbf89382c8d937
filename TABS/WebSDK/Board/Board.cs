using System;

namespace TABS.MailCarrier.WebSDK.Board
{
    /// <summary>A shared board's kinds and the rights on it (McRsBoard.b_boardType, resource access flags).</summary>
    public class Board
    {
        public enum BoardType
        {
            // Posts everyone with rights reads.
            Board = 0,
            General = Board,
            // Questions only their writer and the managers read.
            One2One = 1,
            Inquiry = One2One,
        }

        [Flags]
        public enum RsAccessFlag
        {
            List = 0x01,
            Write = 0x02,
            Comment = 0x04,
            WriteCommentList = List | Write | Comment,
            Manage = 0x08,
            ManageGroup = WriteCommentList | Manage,
        }
    }
}
