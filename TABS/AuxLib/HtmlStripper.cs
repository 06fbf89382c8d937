using System.Text.RegularExpressions;

namespace TABS.MailCarrier.AuxLib
{
    /// <summary>Cuts a stored HTML message down to the part a web editor shows.</summary>
    public class HtmlStripper
    {
        private static readonly Regex Body = new Regex(@"<body[^>]*>(.*?)(</body>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>The body's content of a whole document; a fragment comes back as it is.</summary>
        public string GetEditableHtml(string html)
        {
            Match m = Body.Match(html ?? "");
            return m.Success ? m.Groups[1].Value : html ?? "";
        }

        /// <summary>The text without its body start and end tags.</summary>
        public string StripBodyTag(string html)
        {
            return Regex.Replace(html ?? "", @"</?body[^>]*>", "", RegexOptions.IgnoreCase);
        }
    }
}
