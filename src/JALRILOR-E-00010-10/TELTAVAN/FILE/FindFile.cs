using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Teltavan.File {
    public class FindFile : IDisposable, IEnumerable<FindFile.Entry> {
        public class Entry { public FileAttributes Attributes; public string Name; }
        public FindFile(string Pattern) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public void Dispose() { }
        public IEnumerator<Entry> GetEnumerator() { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
