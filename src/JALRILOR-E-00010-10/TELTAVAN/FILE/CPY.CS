using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Win32.SafeHandles;
using System.Windows.Forms;
using Teltavan;

namespace Teltavan.File {
    public static class Cpy {

        public static void CopyFile(string SrcName, string DstName, bool FailIfExists) {
            AsynchronousFileIO afio = null;
            try {
                afio = new AsynchronousFileIO(4);
                CopyFile(SrcName, DstName, FailIfExists, afio);
            } finally {
                if (afio != null)  afio.Dispose();
            }
        }

        public static unsafe void CopyFile(string SrcName, string DstName, bool FailIfExists, AsynchronousFileIO AsyncFileIO) {
            SafeFileHandle hSrc = null;
            SafeFileHandle hDst = null;
            API.WIN32_FILETIME CreationTimeSrc;
            API.WIN32_FILETIME WriteTimeSrc;
            bool dstCorrupt = false;

            try {
                hSrc = Ext.CreateFile(SrcName, FileMode.Open, FileAccess.Read, FileShare.Read, FileOptions.Asynchronous|FileOptions.SequentialScan, new Ext.OpenBusyDelegate(Ext.OpenBusyDefault));
                long fileSize = Ext.LimitFileSizeLong(API.GetFileSize(hSrc));
                if (!API.GetFileTime(hSrc, &CreationTimeSrc, null, &WriteTimeSrc)) {
                    API.ThrowLastWin32Error(string.Format("Error getting file time of \"{0}\".", SrcName));
                }

                const int BufferSize = AsynchronousFileIO.BufferSize;
                AsyncFileIO.Start();
                long offsetRead = 0;
                AsyncFileIOOper oper;
                long offset;
                int nBytes, idx, cmp;

                int active = 0;

                if (offsetRead < fileSize) {

                    // active read ////////////////////
                    AsyncFileIO.ReadAsync(hSrc, active, offsetRead);
                    offsetRead += BufferSize;
                }

                hDst = Ext.CreateFile(DstName, FailIfExists ? System.IO.FileMode.CreateNew : System.IO.FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, FileOptions.Asynchronous | FileOptions.SequentialScan, new Ext.OpenBusyDelegate(Ext.OpenBusyDefault));
                dstCorrupt = true;
                long allocSize = fileSize;
                if (API.SetFilePointer(hDst, allocSize, System.IO.SeekOrigin.Begin) != allocSize || !(API.SetEndOfFile(hDst))) {
                    API.ThrowLastWin32Error(string.Format("Set file length error of file \"{0}\".", DstName));
                }

                while (true) {
                    idx = AsyncFileIO.GetFreeIdx();
                    cmp = (idx >= 0 && offsetRead < fileSize) ? 0 : 1;
                    AsyncFileIO.WaitInProgress(hSrc, hDst, (cmp != 0), out active, out oper, out offset, out nBytes);

                    if (active < 0) {
                        if (cmp != 0) {
                            Always.Assert(fileSize == 0);
                            break;
                        }
                        active = idx;
                        if (offsetRead < fileSize) {

                            // active read ////////////////////
                            AsyncFileIO.ReadAsync(hSrc, active, offsetRead);
                            offsetRead += BufferSize;
                        }
                    } else {
                        if (oper == AsyncFileIOOper.Read) {

                            if (offset + nBytes == fileSize) {

                                // active write ////////////////////
                                AsyncFileIO.WriteAsync(hDst, active, nBytes, offset);
                                continue;
                            } else if (nBytes == BufferSize) {

                                // active write ////////////////////
                                AsyncFileIO.WriteAsync(hDst, active, nBytes, offset);
                                continue;

                            }
                            throw new System.IO.IOException("Incomplete file read.");

                        } else if (oper == AsyncFileIOOper.Write) {

                            if (offset + nBytes == fileSize) {
                                break;

                            } else if (nBytes == BufferSize) {

                                // new active read ////////////////////
                                if (offsetRead < fileSize) {
                                    AsyncFileIO.ReadAsync(hSrc, active, offsetRead);
                                    offsetRead += BufferSize;
                                }

                            } else {
                                throw new System.IO.IOException("Incomplete file write.");
                            }
                        } else {
                            throw new InternalException();
                        }
                    }
                } // while (true)

                hSrc.Close();
                hSrc = null;

                if (!API.SetFileTime(hDst, &CreationTimeSrc, null, &WriteTimeSrc)) {
                    API.ThrowLastWin32Error(string.Format("Set file time error of \"{0}\".", DstName));
                }
                hDst.Close();
                hDst = null;
                dstCorrupt = false;
                API.SetFileAttrib(DstName, API.GetFileAttrib(SrcName));
            } catch {
                if (hSrc != null && !(hSrc.IsInvalid)) {
                    API.CancelIo(hSrc);
                    hSrc.Close();
                }
                if (hDst != null && !(hDst.IsInvalid)) {
                    API.CancelIo(hDst);
                    hDst.Close();
                }
                if (dstCorrupt) {
                    API.DelFileSilent(DstName);
                }
                throw;
            }
        }

        public static void CopyDirAll(string PathSrc, string PathDst, bool FailIfExists) {
            AsynchronousFileIO afio = null;
            try {
                afio = new AsynchronousFileIO(4);
                CopyDirAll(PathSrc, PathDst, FailIfExists, afio);
            } finally {
                if (afio!=null) afio.Dispose();
            }
        }

        public static void CopyDirAll(string PathSrc, string PathDst, bool FailIfExists, AsynchronousFileIO AsyncFileIO) {
            if (FailIfExists) {
                API.CreateDirectory(PathDst);
            } else {
                if (!Ext.Exist(PathDst, true, false, false)) {
                    FailIfExists = true;
                    API.CreateDirectory(PathDst);
                }
            }
            var dirs = new System.Collections.Generic.List<string>(256);
            string pathSrc = PathSrc + "\\";
            string pathDst = PathDst + "\\";
            using (var ff = new FindFile(pathSrc + "*")) {
                foreach (var dat in ff) {
                    if ((dat.Attributes & FileAttributes.Directory) != 0) {
                        dirs.Add(dat.Name);
                    } else {
                        CopyFile(pathSrc + dat.Name, pathDst + dat.Name, FailIfExists, AsyncFileIO);
                    }
                }
            }
            dirs.TrimExcess();
            foreach (var dir in dirs) {
                CopyDirAll(pathSrc + dir, pathDst + dir, FailIfExists, AsyncFileIO);
            }
        }

        // /////////////////////////////////////////////////////////
        // 
        // Asynchronous I/O
        // 
        public enum AsyncFileIOOper {
            Free,
            Read,
            Write,
        }

        public class AsyncFileIOData {
            public IntPtr IntPtrBuffer;
            public IntPtr IntPtrOverlap;
            public SafeWaitHandle WaitHandle;
            public IntPtr IntPtrWaitHandle;
            public AsyncFileIOOper Operation;
            public uint Transaction;
            public bool Pending;
            public long FileOffset;
            public int NumBytes;
        }

        public class AsynchronousFileIO : IDisposable {
            public const int BufferSize = 32768; // 32K
            public const int AlignMask = 4095;
            public bool Abort;
            private int NumberOfBuffers;
            private IntPtr AllocAddress;
            private AsyncFileIOData[] AsyncData;
            private uint ReadTransaction;
            private uint WriteTransaction;
            private int ReadIdx;
            private int WriteIdx;

            public int NumberOfBuffersAndIO {
                get { return NumberOfBuffers; }
            }

            public AsynchronousFileIO(int NumberOfBuffersAndConcurrentIO) {

                AllocAddress = IntPtr.Zero;
                int SizeO = Marshal.SizeOf(typeof(API.WIN32_OVERLAPPED));
                Always.Assert(SizeO>=20 && SizeO<=128, "SizeOf(OVERLAPPED)");
                SizeO = (SizeO + 31) & (~31);

                Always.Assert(NumberOfBuffersAndConcurrentIO >= 1 && NumberOfBuffersAndConcurrentIO <= 64, "NumberOfBuffersAndConcurrentIO");
                NumberOfBuffers = NumberOfBuffersAndConcurrentIO;
                const int BufferSize = AsynchronousFileIO.BufferSize;

                AsyncData = new AsyncFileIOData[NumberOfBuffers];

                AllocAddress = API.VirtualAlloc(NumberOfBuffers * (BufferSize + SizeO));
                IntPtr ptr = AllocAddress;
                for (int idx = 0; idx < NumberOfBuffers; idx++) {
                    AsyncData[idx] = new AsyncFileIOData();
                    AsyncData[idx].IntPtrBuffer = ptr;
                    ptr = new IntPtr(ptr.ToInt64() + BufferSize);
                }
                for (int idx = 0; idx < NumberOfBuffers; idx++) {
                    AsyncData[idx].IntPtrOverlap = ptr;
                    ptr = new IntPtr(ptr.ToInt64() + SizeO);
                }
                for (int idx = 0; idx < NumberOfBuffers; idx++) {
                    AsyncData[idx].WaitHandle = API.CreateEventW(IntPtr.Zero, true, false, null);
                    AsyncData[idx].IntPtrWaitHandle = AsyncData[idx].WaitHandle.DangerousGetHandle();
                }
            }

            public void Start() {
                Abort = false;
                ReadIdx = -1;
                WriteIdx = -1;
                for (int idx = 0; idx < NumberOfBuffers; idx++) {
                    var p = AsyncData[idx];
                    p.Operation = AsyncFileIOOper.Free;
                    if (!(API.ResetEvent(p.IntPtrWaitHandle))) {
                        API.ThrowLastWin32Error("Reset file event error.");
                    }
                }
            }

            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing) {
                if (AllocAddress != IntPtr.Zero) {
                    API.VirtualFree(AllocAddress);
                    AllocAddress = IntPtr.Zero;
                }
                if (AsyncData != null) {
                    for (int idx = 0; idx < AsyncData.Length; idx++) {
                        var ad = AsyncData[idx];
                        if (ad != null && ad.WaitHandle != null) {
                            ad.WaitHandle.Dispose();
                        }
                    }
                    AsyncData = null;
                }
            }

            ~AsynchronousFileIO() {
                Dispose(false);
            }

            private void PrepareOverlapped(AsyncFileIOData Async, long Offset) {
                IntPtr x = Async.IntPtrOverlap;
                API.WIN32_OVERLAPPED overlapped;
                overlapped.InternalLow = IntPtr.Zero;
                overlapped.InternalHigh = IntPtr.Zero;
                overlapped.OffsetLow = (uint)(Offset);
                overlapped.OffsetHigh = (uint)(Offset >> 32);
                overlapped.EventHandle = Async.IntPtrWaitHandle;
                Marshal.StructureToPtr(overlapped, x, false);
            }

            public void ReadAsync(SafeFileHandle hFile, int Idx, long Offset) {
                var p = AsyncData[Idx];
                PrepareOverlapped(p, Offset);
                int nBytes;
                if (API.ReadFile(hFile, p.IntPtrBuffer, BufferSize, out nBytes, p.IntPtrOverlap)) {
                    if (!(API.SetEvent(p.IntPtrWaitHandle))) {
                        API.ThrowLastWin32Error("Set file event error.");
                    }
                    p.Pending = false;
                    p.NumBytes = nBytes;
                } else {
                    int err = Marshal.GetLastWin32Error();
                    if (err != API.ERROR_IO_PENDING) {
                        API.ThrowWin32Error(err, "File read error.");
                    }
                    p.Pending = true;
                }
                p.FileOffset = Offset;
                p.Operation = AsyncFileIOOper.Read;
                p.Transaction = ReadTransaction;
                ReadTransaction++;
                if (ReadIdx < 0) {
                    ReadIdx = Idx;
                }
            }

            public void WriteAsync(SafeFileHandle hFile, int Idx, int NumberOfBytesToWrite, long Offset) {
                var p = AsyncData[Idx];
                PrepareOverlapped(p, Offset);
                int nBytes;
                if (API.WriteFile(hFile, p.IntPtrBuffer, NumberOfBytesToWrite, out nBytes, p.IntPtrOverlap)) {
                    if (!(API.SetEvent(p.IntPtrWaitHandle))) {
                        API.ThrowLastWin32Error("Set file event error.");
                    }
                    p.Pending = false;
                    p.NumBytes = nBytes;
                } else {
                    int err = Marshal.GetLastWin32Error();
                    if (err != API.ERROR_IO_PENDING) {
                        API.ThrowWin32Error(err, "File write error.");
                    }
                    p.Pending = true;
                }
                p.FileOffset = Offset;
                p.Operation = AsyncFileIOOper.Write;
                p.Transaction = WriteTransaction;
                WriteTransaction++;
                if (WriteIdx < 0) {
                    WriteIdx = Idx;
                }
            }

            public int GetFreeIdx() {
                for (int idx = 0; idx < NumberOfBuffers; idx++) {
                    if (AsyncData[idx].Operation == AsyncFileIOOper.Free) {
                        return idx;
                    }
                }
                return -1;
            }

            private void UpdateReadIdx(uint NextTransaction) {
                ReadIdx = -1;
                for (int idx = 0; idx < NumberOfBuffers; idx++) {
                    if (AsyncData[idx].Operation == AsyncFileIOOper.Read && AsyncData[idx].Transaction == NextTransaction) { 
                        ReadIdx = idx;
                        break;
                    }
                }
            }

            private void UpdateWriteIdx(uint NextTransaction) {
                WriteIdx = -1;
                for (int idx = 0; idx < NumberOfBuffers; idx++) {
                    if (AsyncData[idx].Operation == AsyncFileIOOper.Write && AsyncData[idx].Transaction == NextTransaction) { 
                        WriteIdx = idx;
                        break;
                    }
                }
            }

            public void WaitInProgress(SafeFileHandle hFileRead, SafeFileHandle hFileWrite, bool Wait, out int Idx, out AsyncFileIOOper Oper, out long Offset, out int NumberOfBytes) {
                Oper = AsyncFileIOOper.Free;
                Offset = 0;
                NumberOfBytes = 0;
                API.SetLastError(0);
                const long TimeOut = 3600 * TimeSpan.TicksPerSecond;
                long now = DateTime.UtcNow.Ticks;

                while (true) {
                    if (Abort) throw new TerminateException();

                    if (WriteIdx >= 0) {
                        Idx = API.WaitForSingleObject(AsyncData[WriteIdx].IntPtrWaitHandle, 0);
                        if (Idx == API.WAIT_OBJECT_0) {
                            Idx = WriteIdx;
                            var p = AsyncData[Idx];
                            Oper = AsyncFileIOOper.Write;
                            Offset = p.FileOffset;
                            if (!(p.Pending)) {
                                NumberOfBytes = p.NumBytes;
                            } else if (!(API.GetOverlappedResult(hFileWrite, p.IntPtrOverlap, out NumberOfBytes, true))) {
                                API.ThrowLastWin32Error("Asynchronous file write error.");
                            }
                            if (!(API.ResetEvent(p.IntPtrWaitHandle))) {
                                API.ThrowLastWin32Error("Reset file event error.");
                            }
                            p.Operation = AsyncFileIOOper.Free;
                            UpdateWriteIdx(p.Transaction + 1);
                            break;
                        } else if (Idx != API.WAIT_TIMEOUT) {
                            API.ThrowLastWin32Error("Asynchronous file write error.");
                        }
                    }

                    if (ReadIdx >= 0) {
                        Idx = API.WaitForSingleObject(AsyncData[ReadIdx].IntPtrWaitHandle, 0);
                        if (Idx == API.WAIT_OBJECT_0) {
                            Idx = ReadIdx;
                            var p = AsyncData[Idx];
                            Oper = AsyncFileIOOper.Read;
                            Offset = p.FileOffset;
                            if (!(p.Pending)) {
                                NumberOfBytes = p.NumBytes;
                            } else if (!(API.GetOverlappedResult(hFileRead, p.IntPtrOverlap, out NumberOfBytes, true))) {
                                API.ThrowLastWin32Error("Asynchronous file read error.");
                            }
                            if (!(API.ResetEvent(p.IntPtrWaitHandle))) {
                                API.ThrowLastWin32Error("Reset file event error.");
                            }
                            p.Operation = AsyncFileIOOper.Free;
                            UpdateReadIdx(p.Transaction + 1);
                            break;
                        } else if (Idx != API.WAIT_TIMEOUT) {
                            API.ThrowLastWin32Error("Asynchronous file read error.");
                        }
                    }

                    Idx = -1;
                    if (!(Wait)) break;
                    if (WriteIdx < 0 && ReadIdx < 0) break;
                    long elapsed = DateTime.UtcNow.Ticks - now;
                    if (elapsed > TimeOut) {
                        API.SetLastError(API.WAIT_TIMEOUT);
                        API.ThrowLastWin32Error("Asynchronous file operation error.");
                    }
                    System.Threading.Thread.Sleep(1);
                } // while(true)
            } // WaitInProgress()
        } // AsynchronousFileIO
    } // Cpy
}
