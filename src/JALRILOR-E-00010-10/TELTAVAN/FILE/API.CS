using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Teltavan.File {
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static unsafe class API {
        private const string kernel32dll = "kernel32.dll";
        public const int ERROR_IO_PENDING = 997, WAIT_OBJECT_0 = 0, WAIT_TIMEOUT = 258;
        [StructLayout(LayoutKind.Sequential)] public struct WIN32_FILETIME { public uint Low, High; }
        [StructLayout(LayoutKind.Sequential)] public struct WIN32_OVERLAPPED { public IntPtr InternalLow, InternalHigh; public uint OffsetLow, OffsetHigh; public IntPtr EventHandle; }
        public struct CommErr { public bool IsAnyError, RxOver, Overrun, RxParity, Frame, Break; }

        // Documents folder, without ending "\"
        public static string GetFolderPersonal() {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (string.IsNullOrEmpty(path)) {
                throw new IOException(TeltavanRes.GetFolderErrorPersonal);
            }
            return path.TrimEnd('\\', '/');
        }

        public static void CreateDirectory(string Path) {
            if (!CreateDirectoryW(Path, IntPtr.Zero)) {
                ThrowLastWin32Error(string.Format(TeltavanRes.CreateDirectoryError, Path));
            }
        }

        public static long GetFileSize(SafeFileHandle h) {
            long size;
            if (!GetFileSizeEx(h, out size)) {
                ThrowLastWin32Error(TeltavanRes.FileReadError);
            }
            return size;
        }

        // Returns the new position, -1 on error
        public static long SetFilePointer(SafeFileHandle h, long Pos, SeekOrigin Origin) {
            long pos;
            return SetFilePointerEx(h, Pos, out pos, Origin) ? pos : -1;
        }

        public static FileAttributes GetFileAttrib(string Name) {
            return System.IO.File.GetAttributes(Name);
        }

        public static void SetFileAttrib(string Name, FileAttributes Attrib) {
            System.IO.File.SetAttributes(Name, Attrib);
        }

        public static void DelFileSilent(string Name) {
            try { System.IO.File.Delete(Name); } catch { }
        }

        public static IntPtr VirtualAlloc(int Size) {
            IntPtr p = VirtualAlloc(IntPtr.Zero, (UIntPtr)(uint)Size, 0x3000, 4); // MEM_COMMIT|MEM_RESERVE, PAGE_READWRITE
            if (p == IntPtr.Zero) {
                ThrowLastWin32Error(TeltavanRes.MemoryAllocationError);
            }
            return p;
        }

        public static void VirtualFree(IntPtr Address) {
            if (!VirtualFree(Address, UIntPtr.Zero, 0x8000)) { // MEM_RELEASE
                ThrowLastWin32Error(TeltavanRes.MemoryReleaseError);
            }
        }

        public static void ThrowLastWin32Error(string Msg) {
            ThrowWin32Error(Marshal.GetLastWin32Error(), Msg);
        }

        public static void ThrowWin32Error(int Err, string Msg) {
            throw new Win32ErrorException(Msg + "\r\n" + new System.ComponentModel.Win32Exception(Err).Message + " " + string.Format(TeltavanRes.Win32ErrorCode, Err), (Err == 0) ? 0 : unchecked((int)0x80070000) | Err);
        }

        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true, CharSet=CharSet.Unicode)] public static extern SafeFileHandle CreateFileW(string Name, uint Access, FileShare Share, IntPtr Security, FileMode Mode, FileOptions Options, IntPtr Template);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true, CharSet=CharSet.Unicode)] private static extern bool CreateDirectoryW(string Path, IntPtr Security);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] private static extern bool GetFileSizeEx(SafeFileHandle h, out long Size);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool GetFileTime(SafeFileHandle h, WIN32_FILETIME* c, WIN32_FILETIME* a, WIN32_FILETIME* w);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool SetFileTime(SafeFileHandle h, WIN32_FILETIME* c, WIN32_FILETIME* a, WIN32_FILETIME* w);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] private static extern bool SetFilePointerEx(SafeFileHandle h, long Pos, out long NewPos, SeekOrigin Origin);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool SetEndOfFile(SafeFileHandle h);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool CancelIo(SafeFileHandle h);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] private static extern IntPtr VirtualAlloc(IntPtr Address, UIntPtr Size, uint Type, uint Protect);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] private static extern bool VirtualFree(IntPtr Address, UIntPtr Size, uint Type);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true, CharSet=CharSet.Unicode)] public static extern Microsoft.Win32.SafeHandles.SafeWaitHandle CreateEventW(IntPtr a, bool ManualReset, bool InitialState, string Name);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool SetEvent(IntPtr h);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool ResetEvent(IntPtr h);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool ReadFile(SafeFileHandle h, IntPtr Buf, int n, out int Read, IntPtr Overlapped);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool WriteFile(SafeFileHandle h, IntPtr Buf, int n, out int Written, IntPtr Overlapped);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern bool GetOverlappedResult(SafeFileHandle h, IntPtr Overlapped, out int n, bool Wait);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern int WaitForSingleObject(IntPtr h, int ms);
        [DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern void SetLastError(int Err);
    }
}
