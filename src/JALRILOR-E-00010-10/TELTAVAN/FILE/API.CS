using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Teltavan.File {
    public static unsafe class API {
        public const int ERROR_IO_PENDING = 997, WAIT_OBJECT_0 = 0, WAIT_TIMEOUT = 258;
        [StructLayout(LayoutKind.Sequential)] public struct WIN32_FILETIME { public uint Low, High; }
        [StructLayout(LayoutKind.Sequential)] public struct WIN32_OVERLAPPED { public IntPtr InternalLow, InternalHigh; public uint OffsetLow, OffsetHigh; public IntPtr EventHandle; }
        public struct CommErr { public bool IsAnyError, RxOver, Overrun, RxParity, Frame, Break; }
        public static string GetFolderPersonal() { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static void CreateDirectory(string Path) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static long GetFileSize(SafeFileHandle h) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool GetFileTime(SafeFileHandle h, WIN32_FILETIME* c, WIN32_FILETIME* a, WIN32_FILETIME* w) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool SetFileTime(SafeFileHandle h, WIN32_FILETIME* c, WIN32_FILETIME* a, WIN32_FILETIME* w) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static long SetFilePointer(SafeFileHandle h, long Pos, SeekOrigin Origin) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool SetEndOfFile(SafeFileHandle h) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static FileAttributes GetFileAttrib(string Name) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static void SetFileAttrib(string Name, FileAttributes Attrib) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool CancelIo(SafeFileHandle h) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static void DelFileSilent(string Name) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static IntPtr VirtualAlloc(int Size) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static void VirtualFree(IntPtr Address) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static Microsoft.Win32.SafeHandles.SafeWaitHandle CreateEventW(IntPtr a, bool ManualReset, bool InitialState, string Name) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool SetEvent(IntPtr h) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool ResetEvent(IntPtr h) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool ReadFile(SafeFileHandle h, IntPtr Buf, int n, out int Read, IntPtr Overlapped) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool WriteFile(SafeFileHandle h, IntPtr Buf, int n, out int Written, IntPtr Overlapped) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static bool GetOverlappedResult(SafeFileHandle h, IntPtr Overlapped, out int n, bool Wait) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static int WaitForSingleObject(IntPtr h, int ms) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static void SetLastError(int Err) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static void ThrowLastWin32Error(string Msg) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        public static void ThrowWin32Error(int Err, string Msg) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
    }
}
