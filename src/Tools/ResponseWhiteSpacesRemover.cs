/*
 * Wraps a response stream as a filter. Write only appends to an in-memory buffer. Flush decodes
 * the whole buffer as UTF-8, removes white space between tags, trims both ends, and writes the
 * result to the inner stream. Close flushes before closing the inner stream, so buffered output
 * reaches it.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace dalbenor.Tools
{
    /// <summary>
    /// Response filter that drops the white space between HTML tags. The response is kept until
    /// it is flushed, so white space split over two writes is found too.
    /// </summary>
    public class ResponseWhiteSpacesRemover : Stream
    {
        /// <summary>
        /// Only white space between a '&gt;' and the next '&lt;' matches. Example: "&lt;/td&gt;\n
        /// &lt;td&gt;" becomes "&lt;/td&gt;&lt;td&gt;", and "&lt;/b&gt; &lt;i&gt;" loses its space
        /// as well.
        /// </summary>
        private static readonly Regex _rxBetweenTags = new Regex(@">\s+<", RegexOptions.Compiled);
        private readonly Stream _inner;
        private readonly MemoryStream _buffer = new MemoryStream();

        public ResponseWhiteSpacesRemover(Stream pInner)
        {
            _inner = pInner;
        }

        public override void Write(byte[] pBuffer, int piOffset, int piCount)
        {
            _buffer.Write(pBuffer, piOffset, piCount);
        }

        public override void Flush()
        {
            if (_buffer.Length > 0)
            {
                // GetBuffer avoids a copy, and the length limits decoding to the bytes written,
                // since the buffer's capacity can be larger.
                string sHtml = Encoding.UTF8.GetString(_buffer.GetBuffer(), 0, (int)_buffer.Length);
                // Trim runs on every flush, so white space at the edges of each flushed chunk is
                // dropped too.
                byte[] aOut = Encoding.UTF8.GetBytes(_rxBetweenTags.Replace(sHtml, "><").Trim());
                _inner.Write(aOut, 0, aOut.Length);
                // The buffer is emptied so the next Flush does not resend the same output.
                _buffer.SetLength(0);
            }
            _inner.Flush();
        }

        public override void Close()
        {
            Flush();
            _inner.Close();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return _buffer.Length; } }
        public override long Position { get { return _buffer.Position; } set { throw new NotSupportedException(); } }
        public override int Read(byte[] pBuffer, int piOffset, int piCount) { throw new NotSupportedException(); }
        public override long Seek(long plOffset, SeekOrigin pOrigin) { throw new NotSupportedException(); }
        public override void SetLength(long plLength) { throw new NotSupportedException(); }
    }
}
