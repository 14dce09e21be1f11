using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace Teltavan.File {
    public static class Ext {
        public class OpenBusyClass { public long TickStart; }
        public delegate bool OpenBusyDelegate(ref OpenBusyClass OpenBusy);
        public static bool OpenBusyDefault(ref OpenBusyClass OpenBusy) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static Strm Open(this string FileName, FileMode Mode, FileAccess Access, FileShare Share) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static Strm Open(string FileName, FileMode Mode, FileAccess Access, FileShare Share, int BufferSize, FileOptions Options, OpenBusyDelegate OpenBusyMethod) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static SafeFileHandle CreateFile(string FileName, FileMode Mode, FileAccess Access, FileShare Share, FileOptions Options, OpenBusyDelegate OpenBusyMethod) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static int LimitFileSizeInt(long Size) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static long LimitFileSizeLong(long Size) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static int SystemANSICodePage { get { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); } }
        public static int CodePageUse(int CodePage) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool Exist(string Name, bool Dir, bool File, bool x) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public static bool ReadAll(Stream strm, byte[] Buffer, int Offset, int Count) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public static void WriteAllText(string FileName, string Text, Txt.BomCode Bom, int CodePage) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
    }
}
