using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Teltavan.File {
    public static class Ext {
        public class OpenBusyClass { public long TickStart; }
        public delegate bool OpenBusyDelegate(ref OpenBusyClass OpenBusy);
        // Wait a short while, giving up after six seconds
        public static bool OpenBusyDefault(ref OpenBusyClass OpenBusy) {
            long tick = DateTime.UtcNow.Ticks;
            if (OpenBusy == null) {
                OpenBusy = new OpenBusyClass();
                OpenBusy.TickStart = tick;
            } else if (tick - OpenBusy.TickStart > 60000000L) {
                return false;
            }
            System.Threading.Thread.Sleep(50);
            return true;
        }

        public static Strm Open(this string FileName, FileMode Mode, FileAccess Access, FileShare Share) {
            return Open(FileName, Mode, Access, Share, 4096, FileOptions.None, new OpenBusyDelegate(OpenBusyDefault));
        }

        public static Strm Open(string FileName, FileMode Mode, FileAccess Access, FileShare Share, int BufferSize, FileOptions Options, OpenBusyDelegate OpenBusyMethod) {
            OpenBusyClass busy = null;
            while (true) {
                try {
                    return new Strm(FileName, Mode, Access, Share, BufferSize, Options);
                } catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) {
                    if (!IsBusy(ex.HResult & 0xFFFF, FileName, ref busy, OpenBusyMethod)) {
                        API.ThrowWin32Error(ex.HResult & 0xFFFF, string.Format(TeltavanRes.CreateOpenFileErrorName, FileName));
                    }
                }
            }
        }

        // Raw handle for kernel32 calls only; FileOptions.Asynchronous is FILE_FLAG_OVERLAPPED
        public static SafeFileHandle CreateFile(string FileName, FileMode Mode, FileAccess Access, FileShare Share, FileOptions Options, OpenBusyDelegate OpenBusyMethod) {
            OpenBusyClass busy = null;
            while (true) {
                SafeFileHandle h = API.CreateFileW(FileName, (uint)((int)Access & 1) << 31 | (uint)((int)Access & 2) << 29, Share, IntPtr.Zero, Mode, Options, IntPtr.Zero);
                if (!h.IsInvalid) {
                    return h;
                }
                int err = Marshal.GetLastWin32Error();
                if (!IsBusy(err, FileName, ref busy, OpenBusyMethod)) {
                    API.ThrowWin32Error(err, string.Format(TeltavanRes.CreateOpenFileErrorName, FileName));
                }
            }
        }

        // Sharing or lock violation: wait through OpenBusyMethod, or throw when it gives up
        private static bool IsBusy(int Err, string FileName, ref OpenBusyClass Busy, OpenBusyDelegate OpenBusyMethod) {
            if (Err != 32 && Err != 33) {
                return false;
            }
            if (!OpenBusyMethod(ref Busy)) {
                throw new Win32OpenBusyException(string.Format(TeltavanRes.CreateOpenFileErrorName, FileName), unchecked((int)0x80070000) | Err);
            }
            return true;
        }

        public static int LimitFileSizeInt(long Size) {
            if (Size > int.MaxValue) {
                throw new IOException(string.Format(TeltavanRes.FileSizeMaxMB, int.MaxValue >> 20));
            }
            return (int)Size;
        }

        public static long LimitFileSizeLong(long Size) {
            if (Size > (16L << 40)) {
                throw new IOException(string.Format(TeltavanRes.FileSizeMaxTB, 16));
            }
            return Size;
        }

        public static int SystemANSICodePage { get { return System.Text.Encoding.Default.CodePage; } }

        public static int CodePageUse(int CodePage) {
            return (CodePage == 0) ? SystemANSICodePage : CodePage;
        }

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
