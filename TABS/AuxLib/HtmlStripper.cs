using System.Net;
using System.Text.RegularExpressions;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>
    /// Plain text from HTML content, as the search columns hold it, and the part of a stored HTML
    /// message that a web editor shows.
    /// </summary>
    public class HtmlStripper
    {
        private static readonly Regex Hidden = new Regex(@"<(script|style)\b.*?</\1\s*>|<!--.*?-->", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Block = new Regex(@"<(br|/?p|/?div|/?li|/?tr|/?h[1-6]|/?table)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Tag = new Regex(@"<[^>]*>");
        private static readonly Regex Body = new Regex(@"<body[^>]*>(.*?)(</body>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Drops scripts, styles, comments and tags, decodes entities and folds white space; block
        /// ends become line breaks when keepLineBreaks, else spaces. The result is cut to maxLength
        /// characters (no limit when it is 0 or less) and is never null.
        /// </summary>
        public string Strip(string html, bool keepLineBreaks, int maxLength)
        {
            string text = Hidden.Replace(html ?? "", " ");
            text = Block.Replace(text, "\n");
            text = WebUtility.HtmlDecode(Tag.Replace(text, ""));
            text = Regex.Replace(text, @"[ \t\r\f\v\u00a0]+", " ");
            text = Regex.Replace(text, @" ?\n[\s]*", keepLineBreaks ? "\n" : " ").Trim();
            return maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        /// <summary>The body's content of a whole document; a fragment comes back as it is.</summary>
        public string GetEditableHtml(string html)
        {
            Match m = Body.Match(html ?? "");
            return m.Success ? m.Groups[1].Value : html ?? "";
        }

        /// <summary>What StripBodyTag puts in place of an image loaded from another site (http/https); unset keeps them.</summary>
        public string NoImageTag { private get; set; }

        /// <summary>The text without its body start and end tags.</summary>
        public string StripBodyTag(string html)
        {
            string text = Regex.Replace(html ?? "", @"</?body[^>]*>", "", RegexOptions.IgnoreCase);
            return NoImageTag == null ? text : Regex.Replace(text, @"<img\b[^>]*\bsrc\s*=\s*[""']?https?:[^>]*>", NoImageTag, RegexOptions.IgnoreCase);
        }
    }
}
