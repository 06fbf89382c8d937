// Stand-in for Telerik's zip library (Telerik.Windows.Zip): ZipArchive, its entries and modes,
// handing on to System.IO.Compression. An entry's Dispose closes the stream Open gave.
using System;
using System.IO;
using System.Text;
using Compression = System.IO.Compression;

namespace Telerik.Windows.Zip
{
    public enum ZipArchiveMode
    {
        Read,
        Create,
        Update,
    }

    public class ZipArchive : IDisposable
    {
        private readonly Compression.ZipArchive _archive;

        public ZipArchive(Stream stream, ZipArchiveMode mode = ZipArchiveMode.Read, bool leaveOpen = false, Encoding entryNameEncoding = null)
        {
            _archive = new Compression.ZipArchive(stream, (Compression.ZipArchiveMode)mode, leaveOpen, entryNameEncoding ?? Encoding.UTF8);
        }

        public ZipArchiveEntry CreateEntry(string entryName)
        {
            return new ZipArchiveEntry(_archive.CreateEntry(entryName));
        }

        public void Dispose()
        {
            _archive.Dispose();
        }
    }

    public class ZipArchiveEntry : IDisposable
    {
        private readonly Compression.ZipArchiveEntry _entry;
        private Stream _stream;

        internal ZipArchiveEntry(Compression.ZipArchiveEntry entry)
        {
            _entry = entry;
        }

        public Stream Open()
        {
            return _stream = _entry.Open();
        }

        public void Dispose()
        {
            if (_stream != null) _stream.Dispose();
            _stream = null;
        }
    }
}
