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
        public static bool Exist(string Name, bool Dir, bool File, bool x) { return (Dir && Directory.Exists(Name)) || (File && System.IO.File.Exists(Name)); }
        public static bool ReadAll(Stream strm, byte[] Buffer, int Offset, int Count) {
            for (int n; Count > 0; Offset += n, Count -= n)
                if ((n = strm.Read(Buffer, Offset, Count)) <= 0) return false;
            return true;
        }
        public static void WriteAllText(string FileName, string Text, Txt.BomCode Bom, int CodePage) {
            using (FileStream fs = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.Read)) {
                Txt txt = new Txt(fs);
                txt.BomWrite(Bom);
                txt.SetEncoding(Txt.BomCreateEncoding(Bom, CodePage));
                txt.StartWrite();
                txt.Write(Text);
                txt.Dispose();
            }
        }
    }
}
