using System.IO;

namespace Microsoft.ManagementConsole.MceSnapin.Common
{
    /// <summary>Writes CSV text: a header line as given, then fields quoted where they need it.</summary>
    public class CsvWriter
    {
        private readonly TextWriter _writer;

        public CsvWriter(TextWriter writer)
        {
            _writer = writer;
        }

        public void WriteHeader(string header)
        {
            _writer.Write(header);
        }

        public void WriteNewLine()
        {
            _writer.Write("\r\n");
        }

        /// <summary>A field; with appendComma a comma follows it.</summary>
        public void WriteField(string value, bool appendComma)
        {
            value = value ?? "";
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                value = "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            _writer.Write(value);
            if (appendComma)
            {
                _writer.Write(",");
            }
        }
    }
}
