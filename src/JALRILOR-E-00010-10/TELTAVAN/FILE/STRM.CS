using System;
using System.IO;

namespace Teltavan.File {
    // A file stream opened through .NET (Mono builds no FileStream on a handle it did not open)
    public class Strm : FileStream {
        public Strm(string FileName, FileMode Mode, FileAccess Access, FileShare Share, int BufferSize, FileOptions Options) : base(FileName, Mode, Access, Share, BufferSize, Options) { }
        public int BufferSizeLimit { get; set; }
    }
}
