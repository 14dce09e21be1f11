using System;
using System.IO;

namespace Teltavan.File {
    public class Strm : FileStream {
        public Strm(string FileName) : base(FileName, FileMode.Open) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public int BufferSizeLimit { get; set; }
    }
}
