using System.IO;

namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital
{
    /// <summary>
    /// Byte source of the TachoDigital readers: each Read takes its record's bytes from the current
    /// Position and moves it on. The stream must be seekable.
    /// </summary>
    public class PackedAlignedReader
    {
        private readonly Stream _stream;

        protected PackedAlignedReader(Stream stream)
        {
            _stream = stream;
        }

        public long Position
        {
            get => _stream.Position;
            set => _stream.Position = value;
        }

        /// <summary>
        /// Reads count bytes, or what is left when fewer remain.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            var bytes = new byte[Math.Min(count, _stream.Length - _stream.Position)];
            _stream.ReadExactly(bytes);
            return bytes;
        }
    }

    public class PackedAlignedReaderStream : PackedAlignedReader
    {
        public PackedAlignedReaderStream(Stream stream) : base(stream)
        {
        }
    }
}
