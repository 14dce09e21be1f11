/*
 * Reads and writes text over a Stream through its own character and byte buffers, with explicit
 * byte-order-mark detection and writing. A caller positions the stream at 0 and calls BomRead or
 * BomWrite. It then sets an Encoding, often from BomCreateEncoding, and calls StartRead or
 * StartWrite, which allocate the buffers and a Decoder or Encoder. Whichever of the two is
 * non-null marks the current mode for Flush, SetEncoding and Dispose. BomReadWriteEncodingAppend
 * chains these steps to open a stream for appending and to trim it when it grows past a size. The
 * nested Reader and Writer expose the same object as a TextReader and a TextWriter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace Teltavan.File
{
    public class Txt
    {
        /// <summary>
        /// Marks that BomRead recognises and GetBomPreamble produces. None means no mark, so
        /// BomCreateEncoding falls back to a code page.
        /// </summary>
        public enum BomCode
        {
            None,
            UTF8,
            UTF16LE,      // Unicode (Windows)
            UTF16BE,      // Big-Endian
            UTF32LE,
            UTF32BE
        }

        private System.IO.Stream        m_Stream;
        private System.Text.Encoding    m_Encoding;
        private System.Text.Encoder     m_Encoder;
        private System.Text.Decoder     m_Decoder;
        private byte[]                  m_BufBytes;
        private char[]                  m_BufChars;
        /// <summary>
        /// In read mode, m_BufPos is the next decoded char to hand out and m_BufEnd is the count of
        /// decoded chars. In write mode, m_BufPos is the number of chars waiting to be encoded and
        /// m_BufEnd is the buffer capacity.
        /// </summary>
        private int                     m_BufPos;
        private int                     m_BufEnd;
        /// <summary>
        /// One builder is reused by ReadLine, ReadLineDsv and ReadToEnd. Each returns a ToString
        /// copy, so reuse does not alter earlier results.
        /// </summary>
        private System.Text.StringBuilder m_StringBuild;

        /// <summary>
        /// Byte length of the mark found or written, i.e. where the text starts: 0, 2, 3 or 4.
        /// </summary>
        private long                    m_BomPosition;


        public System.IO.Stream BaseStream          { get { return m_Stream; } }
        public System.Text.Encoding Encoding        { get { return m_Encoding; } }

        public long BomPosition                     { get { return m_BomPosition; } }

        /// <summary>
        /// No encoding or buffers exist yet, so SetEncoding and then StartRead or StartWrite must
        /// be called before any read or write.
        /// </summary>
        public Txt(System.IO.Stream stream)
        {
            NewLine = "\r\n";
            m_Encoding    = null;
            m_Encoder     = null;
            m_Decoder     = null;
            m_BufBytes    = null;
            m_BufChars    = null;
            m_StringBuild = null;
            m_Stream = stream;
        }

        /// <summary>
        /// In write mode, pending chars and encoder state are written and the stream flushed first.
        /// The stream is only released, not closed, so its owner still has to dispose it.
        /// </summary>
        public void Dispose()
        {
            if (m_Encoder != null)     // Write mode
            {
                WriteBuffer(true);     // Flush buffer, write + flush Encoder
                m_Stream.Flush();
            }
            m_Encoder     = null;
            m_Decoder     = null;
            m_Encoding    = null;
            m_Stream      = null;
            m_BufBytes    = null;
            m_BufChars    = null;
            m_StringBuild = null;
        }

        /// <summary>
        /// Must be called at position 0, and reads at most four bytes. The stream is left right
        /// after a recognised mark, or back at 0 when none matches, so those bytes are read as
        /// text; a partial match such as EF BB followed by another byte also ends at 0. When the
        /// stream is a Strm and ShrinkBufferSize is set, its BufferSizeLimit is lowered to 4 during
        /// the probe and restored in the finally block, even if a read throws.
        /// </summary>
        public BomCode BomRead(bool ShrinkBufferSize)
        {
            Always.Assert(m_Stream.Position == 0);
            var MemStrm = m_Stream as Strm;
            int OldBufferSizeLimit = 0;
            if (ShrinkBufferSize)
            {
                if (MemStrm == null)
                    ShrinkBufferSize = false;
                else
                    OldBufferSizeLimit = MemStrm.BufferSizeLimit;
            }
            try
            {
                if (ShrinkBufferSize)
                    MemStrm.BufferSizeLimit = 4;            // Just enough ?
                switch (m_Stream.ReadByte())
                {
                    case 0xEF:                              // UTF-8
                        if (m_Stream.ReadByte() == 0xBB && m_Stream.ReadByte() == 0xBF)
                        {
                            m_BomPosition = 3;
                            return BomCode.UTF8;
                        }
                        break;
                    case 0xFF:
                        if (m_Stream.ReadByte() == 0xFE)        // UTF-16 (little endian)
                        {
                            // FF FE followed by 00 00 is always taken as UTF-32 little endian.
                            if (m_Stream.ReadByte() == 0x00 && m_Stream.ReadByte() == 0x00)
                            {                                   // UTF-32 (little endian)
                                m_BomPosition = 4;
                                return BomCode.UTF32LE;
                            }
                            // The two bytes just read belong to the text, so the position goes
                            // back to just after the mark.
                            m_Stream.Position = 2;
                            m_BomPosition = 2;
                            return BomCode.UTF16LE;             // Use Encoding.Unicode
                        }
                        break;
                    case 0xFE:
                        if (m_Stream.ReadByte() == 0xFF)        // UTF-16 big endian
                        {
                            m_BomPosition = 2;
                            return BomCode.UTF16BE;
                        }
                        break;
                    case 0x00:
                        if (m_Stream.ReadByte() == 0x00 && m_Stream.ReadByte() == 0xFE && m_Stream.ReadByte() == 0xFF)
                        {                                       // UTF-32 big endian
                            m_BomPosition = 4;
                            return BomCode.UTF32BE;
                        }
                        break;
                }
            }
            finally
            {
                if (ShrinkBufferSize)
                    MemStrm.BufferSizeLimit = OldBufferSizeLimit;
            }
            m_Stream.Position = 0;
            m_BomPosition = 0;
            return BomCode.None;
        }

        /// <summary>
        /// Must be called at position 0, before any text is written. BomCode.None writes nothing
        /// and sets BomPosition to 0.
        /// </summary>
        public void BomWrite(BomCode Bom)
        {
            Always.Assert(m_Stream.Position == 0);

            var BomBytes = GetBomPreamble(Bom);
            if (BomBytes != null)
            {
                m_Stream.Write(BomBytes, 0, BomBytes.Length);
                m_BomPosition = BomBytes.Length;
            }
            else
                m_BomPosition = 0;
        }

        /// <summary>
        /// Returns null for None and throws InternalException for a value outside the enum.
        /// </summary>
        public static byte[] GetBomPreamble(BomCode Bom)
        {
            byte[] BomBytes = null;
            switch (Bom)
            {
                case BomCode.UTF8:
                    BomBytes = new byte[] { 0xEF, 0xBB, 0xBF };
                    break;
                case BomCode.UTF16LE:
                    BomBytes = new byte[] { 0xFF, 0xFE };
                    break;
                case BomCode.UTF16BE:
                    BomBytes = new byte[] { 0xFE, 0xFF };
                    break;
                case BomCode.UTF32LE:
                    BomBytes = new byte[] { 0xFF, 0xFE, 0x00, 0x00 };
                    break;
                case BomCode.UTF32BE:
                    BomBytes = new byte[] { 0x00, 0x00, 0xFE, 0xFF };
                    break;
                case BomCode.None:
                    break;
                default:
                    throw new InternalException();
            }
            return BomBytes;
        }

        /// <summary>
        /// Each encoding is created without its own preamble, because marks are handled by BomRead
        /// and BomWrite. Invalid-data detection is turned on, so malformed input throws instead of
        /// being replaced. For None, the code page is passed through Ext.CodePageUse before lookup.
        /// </summary>
        public static System.Text.Encoding BomCreateEncoding(BomCode Bom, int CodePage)
        {
            switch (Bom)
            {
                case BomCode.None:
                    return System.Text.Encoding.GetEncoding(Ext.CodePageUse(CodePage));
                case BomCode.UTF8:                                     // UTF-8
                    return new System.Text.UTF8Encoding(false, true);
                case BomCode.UTF16LE:                                  // UTF-16 (little endian)
                    return new System.Text.UnicodeEncoding(false, false, true);
                case BomCode.UTF16BE:                                  // UTF-16 big endian
                    return new System.Text.UnicodeEncoding(true, false, true);
                case BomCode.UTF32LE:                                  // UTF-32 (little endian)
                    return new System.Text.UTF32Encoding(false, false, true);
                case BomCode.UTF32BE:                                  // UTF-32 big endian
                    return new System.Text.UTF32Encoding(true, false, true);
            }
            throw new InternalException();
        }

        /// <summary>
        /// Pending output is encoded with the old encoder before it is dropped. Both coders are
        /// then cleared, so the next StartRead or StartWrite builds one from the new encoding.
        /// </summary>
        public void SetEncoding(System.Text.Encoding encoding)
        {
            if (m_Encoder != null)     // Write mode
            {
                WriteBuffer(true);     // Flush buffer, write + flush Encoder
                m_Stream.Flush();
            }
            m_Encoder  = null;
            m_Decoder  = null;
            m_Encoding = encoding;
        }

                                // Read

        public void StartRead()
        {
            // Flush first writes out anything pending from write mode. The byte buffer holds 8192
            // bytes, and the char buffer is sized with GetMaxCharCount so one stream read decodes
            // into it. Resetting m_BufPos and m_BufEnd discards chars buffered earlier.
            Flush();
            m_Encoder = null;
            if (m_Decoder == null)
                m_Decoder = m_Encoding.GetDecoder();
            m_BufPos   = 0;
            m_BufEnd   = 0;
            m_BufBytes = new byte[8192];
            m_BufChars = new char[m_Encoding.GetMaxCharCount(m_BufBytes.Length)];
        }

                                // Write

        public void StartWrite()
        {
            // Any buffered input is discarded here. m_BufEnd becomes the 2048-char capacity, and
            // the byte buffer is sized with GetMaxByteCount for that capacity, so WriteBuffer can
            // encode a full char buffer in one call.
            Flush();
            m_Decoder = null;
            if (m_Encoder == null)
                m_Encoder = m_Encoding.GetEncoder();
            m_BufPos   = 0;
            m_BufEnd   = 2048;
            m_BufChars = new char[m_BufEnd];
            m_BufBytes = new byte[m_Encoding.GetMaxByteCount(m_BufChars.Length)];
        }

        /// <summary>
        /// Expects the stream at position 0. A non-empty stream keeps its detected mark and
        /// encoding, and BomNew is ignored. An empty stream gets BomNew, written only when WriteBom
        /// is set. Either way the stream ends at its end in write mode, ready for appending, and
        /// true is returned only for the empty case.
        /// </summary>
        public bool BomReadWriteEncodingAppend(int CodePage, BomCode BomNew, bool WriteBom, long MaxSize)
        {                   // Returns false if file has not been empty
            bool WasEmpty = false;
            var Bom = BomRead(true);
            m_Stream.Seek(0, SeekOrigin.End);
            // Trimming applies when MaxSize is positive and the stream is longer. The tail is
            // decoded with the old encoding, the stream is emptied, and the lines are rewritten
            // with BomNew's encoding and NewLine, so original line breaks become NewLine.
            if (MaxSize > 0 && m_Stream.Position > MaxSize)
            {
                Always.Assert(MaxSize >= 1024);
                SetEncoding(BomCreateEncoding(Bom, CodePage));
                // Seeks back four fifths of MaxSize from the end. For MaxSize 10000 the offset is
                // 2000 - 10000 = -8000, so the last 8000 bytes are kept.
                m_Stream.Seek((MaxSize / 5) - MaxSize, SeekOrigin.End);         // Write "old" lines from pos and the newest (always the last) ones
                StartRead();
                var LinesSep = new List<string>(1024);
                string Line;
                while ((Line = ReadLine(null)) != null)
                    LinesSep.Add(Line);
                // Resets the decoder before the stream is cut to length 0 and rewritten from the
                // start.
                Flush();
                m_Stream.SetLength(0);
                if (WriteBom)
                    BomWrite(BomNew);
                SetEncoding(BomCreateEncoding(BomNew, CodePage));
                StartWrite();
                // Index 0 is skipped because the seek normally lands inside a line.
                for (int i = 1, iEnd = LinesSep.Count; i < iEnd; i++)             // First line is truncated
                    WriteLine(LinesSep[i]);
            }
            else
            {
                // After the seek to the end, position equals length, so 0 means the stream is
                // empty.
                if (m_Stream.Position == 0)
                {
                    WasEmpty = true;
                    Bom = BomNew;
                    if (WriteBom)
                        BomWrite(Bom);
                }
                SetEncoding(BomCreateEncoding(Bom, CodePage));
                StartWrite();
            }
            return WasEmpty;
        }

        /// <summary>
        /// In write mode, buffered chars and the encoder's pending state are written, the stream is
        /// flushed and the encoder reset. In read mode, only the decoder's partial byte state is
        /// dropped; chars already decoded stay in the buffer.
        /// </summary>
        public void Flush()
        {
            if (m_Encoder != null)     // Write mode
            {
                WriteBuffer(true);     // Flush buffer, write + flush Encoder
                m_Stream.Flush();
                m_Encoder.Reset();
            }
            if (m_Decoder != null)     // Read mode
                m_Decoder.Reset();
        }

        /// <summary>
        /// May refill the buffer from the stream, so it can consume bytes. True means no chars are
        /// buffered and the stream returned no more.
        /// </summary>
        public bool EndOfStream
        {
            get
            {
                if (m_BufPos < m_BufEnd)
                    return false;
                return !ReadBuffer();
            }
        }

        /// <summary>
        /// Returns -1 at end of stream, otherwise the next char without consuming it.
        /// </summary>
        public int Peek()
        {
            if (m_BufPos >= m_BufEnd)
            {
                if (ReadBuffer())
                    return m_BufChars[m_BufPos];
                else
                    return -1;
            }
            else
                return m_BufChars[m_BufPos];
        }

        public int Read()
        {
            if (m_BufPos >= m_BufEnd)
            {
                if (ReadBuffer())
                    return m_BufChars[m_BufPos++];
                else
                    return -1;
            }
            else
                return m_BufChars[m_BufPos++];
        }

        /// <summary>
        /// Copies chars across buffer refills and returns how many were copied, which is fewer than
        /// count only at end of stream.
        /// </summary>
        public int Read([In, Out] char[] buffer, int index, int count)
        {
            int Cnt = 0;
            do
            {
                if (m_BufPos >= m_BufEnd)
                {
                    if (!ReadBuffer())
                        break;
                }
                buffer[index + Cnt++] = m_BufChars[m_BufPos++];
            } while (Cnt < count);
            return Cnt;
        }

        /// <summary>
        /// Starts with the chars already buffered, then appends each further refill until the
        /// stream is exhausted.
        /// </summary>
        public string ReadToEnd()
        {
            if (m_StringBuild == null)
                m_StringBuild = new System.Text.StringBuilder(2048);
            else
                m_StringBuild.Length = 0;
            if (m_BufPos < m_BufEnd)
                m_StringBuild.Append(m_BufChars, m_BufPos, m_BufEnd - m_BufPos);
            while (ReadBuffer())
                m_StringBuild.Append(m_BufChars, 0, m_BufEnd);
            return m_StringBuild.ToString();
        }

        /// <summary>
        /// A read can hold only part of a multibyte char, which the decoder keeps and turns into
        /// zero chars, so this loops until at least one char is decoded. False means the stream
        /// returned 0 bytes, and the buffer is then empty.
        /// </summary>
        private bool ReadBuffer()
        {
            m_BufPos = 0;
            m_BufEnd = 0;                                       // Read until at lest one character has been decoded - EOF ?
            int bytes;
            while ((bytes = m_Stream.Read(m_BufBytes, 0, m_BufBytes.Length)) != 0)
            {
                m_BufEnd = m_Decoder.GetChars(m_BufBytes, 0, bytes, m_BufChars, 0);
                if (m_BufEnd > 0)
                    return true;
            }
            return false;
        }

        public delegate bool IsCharTypeDelegate(char c);

        /// <summary>
        /// Returns null only when no chars remain. A CR or LF ends a line, and a directly following
        /// LF or CR is consumed with it, so "ab\r\ncd" yields "ab" and then "cd". A final line
        /// without a terminator is returned at end of stream, and a trailing break yields no extra
        /// empty line. When IsFilterCharMethod is given, each char it accepts is replaced by a
        /// space in the buffer itself.
        /// </summary>
        public string ReadLine(IsCharTypeDelegate IsFilterCharMethod)
        {
            if (m_BufPos >= m_BufEnd && !ReadBuffer())
                return null;
            bool Filter = IsFilterCharMethod != null;
            if (m_StringBuild == null)
                m_StringBuild = new System.Text.StringBuilder(2048);
            else
                m_StringBuild.Length = 0;
            do
            {
                // chPos scans ahead, while m_BufPos marks the start of the part of the line not
                // yet saved.
                int chPos = m_BufPos;
                do
                {
                    char ch = m_BufChars[chPos];
                    if (ch == 13 || ch == 10)       // Line break
                    {
                        string Line;
                        // The builder holds text carried over from earlier buffers; when it is
                        // empty, the line is taken straight from the buffer.
                        if (m_StringBuild.Length > 0)
                        {
                            m_StringBuild.Append(m_BufChars, m_BufPos, chPos - m_BufPos);
                            Line = m_StringBuild.ToString();
                        }
                        else
                            Line = new string(m_BufChars, m_BufPos, chPos - m_BufPos);
                        m_BufPos = chPos + 1;
                        // The pair check may need a refill when the break was the last buffered
                        // char. The refill loses nothing, since every buffered char has already
                        // been consumed.
                        if (m_BufPos < m_BufEnd || ReadBuffer())
                        {
                            if ((ch == '\r' && m_BufChars[m_BufPos] == '\n') ||     // Skip <NewLine>
                                (ch == '\n' && m_BufChars[m_BufPos] == '\r'))
                                m_BufPos++;
                        }
                        return Line;
                    }
                    else if (Filter && ch != ' ' && IsFilterCharMethod(ch))
                        m_BufChars[chPos] = ' ';
                    chPos++;
                } while (chPos < m_BufEnd);
                // The buffer ran out without a break, so the partial line is kept and scanning
                // continues in the next refill.
                m_StringBuild.Append(m_BufChars, m_BufPos, m_BufEnd - m_BufPos);
            } while (ReadBuffer());
            return m_StringBuild.ToString();
        }

        public bool ReadLineTsv(List<string> StrLst)
        {
            return ReadLineDsv(StrLst, '\t');
        }

        /// <summary>
        /// Splits one line on Dsv into StrLst, which is cleared first, and returns false only when
        /// nothing is left to read. Adjacent separators give empty strings, so "a\t\tb\r\n" yields
        /// "a", "", "b", and an empty line yields one empty field.
        /// </summary>
        public bool ReadLineDsv(List<string> StrLst, char Dsv)
        {
            Always.Assert(StrLst != null);
            StrLst.Clear();
            if (m_BufPos >= m_BufEnd && !ReadBuffer())
                return false;
            if (m_StringBuild == null)
                m_StringBuild = new System.Text.StringBuilder(2048);
            else
                m_StringBuild.Length = 0;
            do
            {
                int chPos = m_BufPos;
                do
                {
                    char ch = m_BufChars[chPos];
                    if (ch == Dsv)
                    {
                        string Str;
                        if (m_StringBuild.Length > 0)
                        {
                            m_StringBuild.Append(m_BufChars, m_BufPos, chPos - m_BufPos);
                            Str = m_StringBuild.ToString();
                            // Clearing the builder here keeps this field's text out of the next
                            // field.
                            m_StringBuild.Length = 0;
                        }
                        else
                            Str = new string(m_BufChars, m_BufPos, chPos - m_BufPos);
                        m_BufPos = chPos + 1;
                        StrLst.Add(Str);
                    }
                    else if (ch == 13 || ch == 10)      // Line break
                    {
                        string Str;
                        if (m_StringBuild.Length > 0)
                        {
                            m_StringBuild.Append(m_BufChars, m_BufPos, chPos - m_BufPos);
                            Str = m_StringBuild.ToString();
                        }
                        else
                            Str = new string(m_BufChars, m_BufPos, chPos - m_BufPos);
                        m_BufPos = chPos + 1;
                        if (m_BufPos < m_BufEnd || ReadBuffer())
                        {
                            if ((ch == '\r' && m_BufChars[m_BufPos] == '\n') ||     // Skip <NewLine>
                                (ch == '\n' && m_BufChars[m_BufPos] == '\r'))
                                m_BufPos++;
                        }
                        StrLst.Add(Str);
                        return true;
                    }
                    chPos++;
                } while (chPos < m_BufEnd);
                m_StringBuild.Append(m_BufChars, m_BufPos, m_BufEnd - m_BufPos);
            } while (ReadBuffer());
            // At end of stream without a final line break, the last field is still added.
            StrLst.Add(m_StringBuild.ToString());
            return true;
        }

        /// <summary>
        /// Encodes the m_BufPos buffered chars. With FlushEncoder set, it runs even when the buffer
        /// is empty, so chars the encoder still holds, such as a lone high surrogate, are emitted.
        /// </summary>
        private void WriteBuffer(bool FlushEncoder)
        {
            if (m_BufPos > 0 || FlushEncoder)
            {
                var Count = m_Encoder.GetBytes(m_BufChars, 0, m_BufPos, m_BufBytes, 0, FlushEncoder);   // FlushEncoder also flushes remaining incomplete characters
                if (Count > 0)
                    m_Stream.Write(m_BufBytes, 0, Count);
                m_BufPos = 0;
            }
        }

        /// <summary>
        /// The buffer is flushed only when full, so it holds up to m_BufEnd chars before encoding.
        /// </summary>
        public void Write(char value)
        {
            if (m_BufPos >= m_BufEnd)
                WriteBuffer(false);
            m_BufChars[m_BufPos++] = value;
        }

        public void Write(char[] buffer, int index, int count)
        {
            for (int oPos = 0; oPos < count; oPos++)
            {
                if (m_BufPos >= m_BufEnd)
                    WriteBuffer(false);
                m_BufChars[m_BufPos++] = buffer[index + oPos];
            }
        }

        /// <summary>
        /// Copies the string in chunks that fit the free space. With 2048 capacity and 2000 chars
        /// pending, a 100-char string is split into 48 chars, a flush, then 52 chars. Null writes
        /// nothing.
        /// </summary>
        public void Write(string value)
        {
            if (value != null)
            {
                int Chars = value.Length;
                int oPos = 0;
                while (Chars > 0)
                {
                    if (m_BufPos >= m_BufEnd)
                        WriteBuffer(false);
                    int Count = m_BufEnd - m_BufPos;
                    if (Count > Chars)
                        Count = Chars;
                    value.CopyTo(oPos, m_BufChars, m_BufPos, Count);
                    m_BufPos += Count;
                    oPos += Count;
                    Chars -= Count;
                }
            }
        }

        /// <summary>
        /// Appended by WriteLine. ReadLine does not use it and accepts any CR or LF.
        /// </summary>
        public string NewLine;

        public void WriteLine(string value)
        {
            Write(value);
            Write(NewLine);
        }

        public void WriteLine()
        {
            Write(NewLine);
        }


        /// <summary>
        /// Adapts Txt to TextReader. The Txt must already be in read mode via StartRead, and
        /// disposing the reader disposes it.
        /// </summary>
        public class Reader : TextReader
        {
            private Txt ts;

            public Reader(Txt TeltavanFileTxt)
            {
                ts = TeltavanFileTxt;
            }

            protected override void Dispose(bool disposing)
            {
                try
                {
                    if (disposing && ts != null)
                        ts.Dispose();
                }
                finally
                {
                    if (disposing)
                        ts = null;
                    base.Dispose(disposing);
                }
            }

            public override int Peek()
            {
                return ts.Peek();
            }

            public override int Read()
            {
                return ts.Read();
            }

            public override int Read([In, Out] char[] buffer, int index, int count)
            {
                return ts.Read(buffer, index, count);
            }

            public override string ReadToEnd()
            {
                return ts.ReadToEnd();
            }

            public override string ReadLine()
            {
                return ts.ReadLine(null);
            }
        }

        /// <summary>
        /// Adapts Txt to TextWriter. The Txt must already be in write mode, and disposing the
        /// writer disposes the Txt, which writes out buffered text.
        /// </summary>
        public class Writer : TextWriter
        {
            private Txt ts;

            public Writer(Txt TeltavanFileTxt)
            {
                ts = TeltavanFileTxt;
                // CoreNewLine is what the TextWriter base methods write for line ends, so it is
                // kept equal to the Txt's NewLine.
                CoreNewLine = ts.NewLine.ToCharArray();
            }

            protected override void Dispose(bool disposing)
            {
                try
                {
                    if (disposing && ts != null)
                        ts.Dispose();
                }
                finally
                {
                    if (disposing)
                        ts = null;
                    base.Dispose(disposing);
                }
            }

            public override void Flush()
            {
                ts.Flush();
            }

            public override System.Text.Encoding Encoding
            {
                get { return ts.Encoding; }
            }

            public override string NewLine
            {
                get { return ts.NewLine; }
                set
                {
                    // Null restores the CRLF default, matching the Txt constructor.
                    ts.NewLine = (value == null) ? "\r\n" : value;
                    CoreNewLine = ts.NewLine.ToCharArray();
                }
            }

            public override void Write(char value)
            {
                ts.Write(value);
            }

            public override void Write(char[] buffer, int index, int count)
            {
                ts.Write(buffer, index, count);
            }

            public override void Write(string value)
            {
                ts.Write(value);
            }

            public override void WriteLine()
            {
                ts.WriteLine();
            }

            public override void WriteLine(string value)
            {
                ts.WriteLine(value);
            }
        }
    }
}
