using System;
using System.IO;

namespace mc7backup
{
    /// <summary>
    /// Collects data appended to a file opened without system buffering, which takes only whole
    /// sectors, and writes it in whole blocks. The last block is padded with zeros, so the file
    /// always ends on a block boundary and the next run appends from there.
    /// </summary>
    class WriteThroughBuffer
    {
        const int BLOCK_SIZE = 4096;
        const int BUFFER_SIZE = 256 * BLOCK_SIZE;

        FileStream _file;
        byte[] _buffer;
        int _count;
        long _start;

        public WriteThroughBuffer(FileStream file)
        {
            _file = file;
            _buffer = new byte[BUFFER_SIZE];
            _count = 0;
            _start = file.Position;
        }

        /// <summary>The file position the next appended byte will have.</summary>
        public long Position
        {
            get { return _start + _count; }
        }

        public void AppendData(byte[] data, int count)
        {
            int offset = 0;
            while (count > 0)
            {
                int size = Math.Min(count, BUFFER_SIZE - _count);
                Buffer.BlockCopy(data, offset, _buffer, _count, size);
                _count += size;
                offset += size;
                count -= size;
                if (_count == BUFFER_SIZE)
                {
                    Flush(BUFFER_SIZE);
                }
            }
        }

        public void LastFlush()
        {
            if (_count > 0)
            {
                int size = (_count + BLOCK_SIZE - 1) / BLOCK_SIZE * BLOCK_SIZE;
                Array.Clear(_buffer, _count, size - _count);
                Flush(size);
            }
        }

        void Flush(int size)
        {
            _file.Write(_buffer, 0, size);
            _start += size;
            _count = 0;
        }
    }
}
