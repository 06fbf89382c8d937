namespace TABS.MailCarrier.AuxNet
{
    /// <summary>
    /// An attachment found by AuxMailParser.ParseAll: its decoded name and size, and with
    /// AttachFlag.ATTACH_SAVE the name of the file its decoded bytes were written to.
    /// </summary>
    public class AuxAttachContent
    {
        public enum AttachType
        {
            ATTACH_NORMAL = 0,
            /// <summary>Shown inside the message (an inline part with a Content-ID).</summary>
            ATTACH_INLINE = 1
        }

        public AttachType Type { get; set; }

        /// <summary>The Content-ID without angle brackets; "" when none.</summary>
        public string ContentId { get; set; } = "";

        /// <summary>The media type in lower case, e.g. "image/png".</summary>
        public string ContentType { get; set; } = "";

        /// <summary>The decoded file name (RFC 2231 / RFC 2047), without any directory part.</summary>
        public string FileName { get; set; } = "";

        /// <summary>The number of decoded bytes.</summary>
        public long FileSize { get; set; }

        /// <summary>The name of the file written into the save folder; "" when not saved.</summary>
        public string SaveFileName { get; set; } = "";
    }
}
