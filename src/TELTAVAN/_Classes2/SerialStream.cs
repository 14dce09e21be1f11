/*
 * A Stream over one of three links: a TCP socket, a System.IO.Ports.SerialPort (ComNet) or a Win32
 * COM handle (ComAlt), chosen by Type, which each operation switches on. A Start method opens the
 * link and must run before any reading or writing. Write collects bytes in TraBuf and sends them
 * when the buffer is full or on Flush. Read hands out RecBuf, which Receive refills only once it
 * is empty. Line errors from event handlers and ClearCommError accumulate in ComErr, and
 * UpdateStatus tracks the bytes available and any loss of connection or carrier.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Teltavan.Serial
{
/// <summary>
/// The members' order is their number: it is cast to System.IO.Ports.Parity and written into the
/// DCB.
/// </summary>
public enum Parity { None, Odd, Even, Mark, Space }
public enum StopBits { One, OnePointFive, Two }
/// <summary>
/// The value is shifted into bits 12-13 of the DCB flags, so the order must stay Disable, Enable,
/// Handshake, Toggle; DtrCtrl likewise goes into bits 4-5.
/// </summary>
public enum RtsCtrl { Disable, Enable, Handshake, Toggle }
public enum DtrCtrl { Disable, Enable, Handshake }
public enum SerialType { None, Tcp, ComNet, ComAlt }

public class SerialStream : Stream
{
/// <summary>
/// Finished stays true until a Start method opens a link.
/// </summary>
public SerialStream(int RecBufSize, int TraBufSize)
{
RecBuf = new byte[RecBufSize];
TraBuf = new byte[TraBufSize];
Finished = true;
}
// Serial port names COMn of this computer, sorted by number
public static string[] GetParsedPortNames()
{
var Ports = new List<int>();
foreach (var Name in System.IO.Ports.SerialPort.GetPortNames())
{	var Port = Teltavan.File.Parse.SerialPortName(Name);
	// Names the parser can't turn into a positive number are dropped, and a port listed twice
	// appears once.
	if (Port > 0 && !Ports.Contains(Port)) Ports.Add(Port);
}
Ports.Sort();
// Sorting numbers rather than names puts COM2 before COM10.
return Ports.ConvertAll(Port => "COM" + Port.ToString(CultureInfo.InvariantCulture)).ToArray();
}
public void StartSerialTcp(Socket s, string HostName)
{
Sock = s;
Name = HostName;
Type = SerialType.Tcp;
// The socket belongs to this stream from here on, and Dispose closes it.
Finished = false;
}
public void SetTcpUdpTimeout(int TraTimeout, int RecTimeout)
{
// StartSerialTcp must run first, since Sock is null before it.
Sock.SendTimeout = TraTimeout;
Sock.ReceiveTimeout = RecTimeout;
}
public void StartSerialComm(bool Alternative, int Port, bool HalfDuplex, int Baud, int DataBits, Parity Par, StopBits Stop, bool CtsFlow, bool DsrFlow, RtsCtrl Rts, DtrCtrl Dtr, int TraTimeout, int RecTimeout, int RecQueue, int TraQueue)
{
Name = "COM" + Port.ToString(CultureInfo.InvariantCulture);
if (!Alternative)
{	Com = new System.IO.Ports.SerialPort(Name, Baud, (System.IO.Ports.Parity)Par, DataBits,
	  new[] { System.IO.Ports.StopBits.One, System.IO.Ports.StopBits.OnePointFive, System.IO.Ports.StopBits.Two }[(int)Stop]);
	// With RTS handshaking the port drives RTS itself and setting RtsEnable would throw, so Rts
	// applies only without CtsFlow.
	Com.Handshake = CtsFlow ? System.IO.Ports.Handshake.RequestToSend : System.IO.Ports.Handshake.None;
	if (!CtsFlow) Com.RtsEnable = Rts != RtsCtrl.Disable;
	Com.DtrEnable = Dtr != DtrCtrl.Disable;
	Com.ReadTimeout = RecTimeout;
	// A transmit timeout of 0 or less means waiting without limit.
	Com.WriteTimeout = TraTimeout > 0 ? TraTimeout : System.IO.Ports.SerialPort.InfiniteTimeout;
	Com.ReadBufferSize = RecQueue;
	Com.WriteBufferSize = TraQueue;
	// The library's error types use the same bits as the Win32 CE_ flags decoded in
	// GetComErrAndClear; the handlers run on another thread, hence AddErr's lock.
	Com.ErrorReceived += (o, e) => AddErr((int)e.EventType);
	// A break arrives as a pin change and is stored as CE_BREAK, so it joins the same error mask.
	Com.PinChanged += (o, e) => { if (e.EventType == System.IO.Ports.SerialPinChange.Break) AddErr(API.CE_BREAK); };
	try { Com.Open(); }
	catch (Exception ex) { throw new IOException(string.Format(TeltavanRes.SerialOpenPortError, Name), ex); }
	Type = SerialType.ComNet;
}
else
{	var h = API.CreateFileW(@"\\.\" + Name, API.GENERIC_READ | API.GENERIC_WRITE, 0, IntPtr.Zero, API.OPEN_EXISTING, 0, IntPtr.Zero);
	Check(h != API.INVALID_HANDLE_VALUE, TeltavanRes.SerialOpenPortError);
	// The handle is stored before the remaining checks, so Dispose closes it if one of them
	// throws.
	Handle = h;
	Type = SerialType.ComAlt;
	Check(API.SetupComm(h, RecQueue, TraQueue), TeltavanRes.SerialSetupQueueSizeError);
	var d = new API.DCB();
	// SetCommState needs DCBlength set to the size of the structure.
	d.DCBlength = Marshal.SizeOf(d);
	// Reading the current state first keeps every field not set below as the driver had it.
	Check(API.GetCommState(h, ref d), TeltavanRes.SerialGetCommParamError);
	d.BaudRate = Baud;
	// Bit 0 is binary mode, bit 1 the parity check, and bits 2 and 3 CTS and DSR output flow; for
	// example, Dtr Handshake (2) adds 2 << 4 = 0x20.
	d.Flags = 1 | (Par != Parity.None ? 2 : 0) | (CtsFlow ? 4 : 0) | (DsrFlow ? 8 : 0) | (int)Dtr << 4 | (int)Rts << 12;
	d.ByteSize = (byte)DataBits;
	d.Parity = (byte)Par;
	d.StopBits = (byte)Stop;
	Check(API.SetCommState(h, ref d), TeltavanRes.SerialSetCommParamError);
	var t = new API.COMMTIMEOUTS();
	// With both set to -1 (MAXDWORD), ReadFile returns at once with any waiting bytes, or waits up
	// to RecTimeout ms for the first byte and returns 0 bytes if none comes.
	t.ReadIntervalTimeout = t.ReadTotalTimeoutMultiplier = -1;
	t.ReadTotalTimeoutConstant = RecTimeout;
	t.WriteTotalTimeoutConstant = TraTimeout;
	Check(API.SetCommTimeouts(h, ref t), TeltavanRes.SerialSetCommTimeoutsError);
}
Finished = false;
}
// Receive count, comm errors and carrier; ThrowLost throws when the connection or carrier is lost and nothing is left to read
public void UpdateStatus(bool ThrowLost)
{
int n = 0;
switch (Type)
{
case SerialType.Tcp:
	// A socket that is readable with nothing available has been closed by the peer; once Lost is
	// set, it stays set.
	Lost |= Sock.Poll(0, SelectMode.SelectRead) && Sock.Available == 0;
	n = Sock.Available;
	break;
case SerialType.ComNet:
	n = Com.BytesToRead;
	SetCarrier(Com.CDHolding);
	break;
case SerialType.ComAlt:
	n = ComStat().cbInQue;
	int s;
	Check(API.GetCommModemStatus(Handle, out s), TeltavanRes.SerialStatusError);
	SetCarrier((s & API.MS_RLSD_ON) != 0);
	break;
}
// Counts the bytes still unread in RecBuf plus those waiting in the driver or socket.
RecAvailable = RecEnd - RecPos + n;
// Data already received can still be read after the link is lost; the exception comes only once
// that data is used up.
if (ThrowLost && Lost && RecAvailable == 0)
	throw new IOException(Type == SerialType.Tcp ? TeltavanRes.SerialTcpClosed : TeltavanRes.SerialNoCarrier);
}
public void ClearComErr()
{
// ClearCommError also clears the driver's error state, so its errors are folded in before the mask
// is zeroed.
if (Type == SerialType.ComAlt) ComStat();
lock (ErrLock) ComErr = 0;
}
public Teltavan.File.API.CommErr GetComErrAndClear()
{
int e;
// Reading and clearing happen together under the lock, so an error an event adds in between isn't
// lost.
lock (ErrLock) { e = ComErr; ComErr = 0; }
var c = new Teltavan.File.API.CommErr();
c.RxOver = (e & 1) != 0;
c.Overrun = (e & 2) != 0;
c.RxParity = (e & 4) != 0;
c.Frame = (e & 8) != 0;
c.Break = (e & API.CE_BREAK) != 0;
// 0x1F covers the four bits above plus CE_BREAK.
c.IsAnyError = (e & 0x1F) != 0;
return c;
}
/// <summary>
/// Given in ms; Flush throws once the device queue stays non-empty longer than this.
/// </summary>
public int FlushTraDevTimeout;
public bool SilentRecTimeout;
public SerialType Type;
public int RecAvailable;
public bool Finished;
public void PurgeRec()
{
// Bytes still in RecBuf are dropped along with the driver's queue.
RecPos = RecEnd = 0;
switch (Type)
{
case SerialType.Tcp:
	while (Sock.Available > 0) Sock.Receive(RecBuf, Math.Min(Sock.Available, RecBuf.Length), SocketFlags.None);
	break;
case SerialType.ComNet:
	Com.DiscardInBuffer();
	break;
case SerialType.ComAlt:
	Check(API.PurgeComm(Handle, API.PURGE_RXABORT | API.PURGE_RXCLEAR), TeltavanRes.SerialPurgeRecError);
	break;
}
}
// Discard the input until it is silent for ByteTimeout ms (or the connection is lost), at most TotalTimeout ms
public void FlushRec(int ByteTimeout, int TotalTimeout, bool ThrowLost)
{
// tb marks the last time data was seen: with ByteTimeout 50 and TotalTimeout 1000, input every 20
// ms keeps the loop running for the full 1000 ms, while 50 ms of silence ends it sooner.
int t0 = Environment.TickCount, tb = t0;
for (; ; )
{	UpdateStatus(ThrowLost);
	if (RecAvailable > 0)
	{	PurgeRec();
		tb = Environment.TickCount;
	}
	else if (Lost || Environment.TickCount - tb >= ByteTimeout)
		return;
	if (Environment.TickCount - t0 >= TotalTimeout)
		return;
	Thread.Sleep(10);
}
}
public override bool CanRead { get { return true; } }
public override bool CanSeek { get { return false; } }
public override bool CanWrite { get { return true; } }
public override long Length { get { throw new NotSupportedException(); } }
public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
// Send the written bytes and wait until the device has sent them
public override void Flush()
{
TraSend();
int t0 = Environment.TickCount;
// TCP has no device queue to drain, so it counts as 0 and the loop ends at once.
while ((Type == SerialType.ComNet ? Com.BytesToWrite : Type == SerialType.ComAlt ? ComStat().cbOutQue : 0) > 0)
{	if (Environment.TickCount - t0 > FlushTraDevTimeout)
		throw new TimeoutException(TeltavanRes.SerialTransmitTimeout);
	Thread.Sleep(1);
}
}
// Returns 0 on a receive timeout when SilentRecTimeout, else it throws
public override int Read(byte[] buffer, int offset, int count)
{
// Receive runs only once every buffered byte has been handed out.
if (RecPos == RecEnd)
{	RecPos = 0;
	RecEnd = Receive();
	if (RecEnd == 0)
	{	if (SilentRecTimeout) return 0;
		throw new TimeoutException(TeltavanRes.SerialReceiveTimeout);
	}
}
// This may return fewer bytes than count, never more than one Receive brought in.
var n = Math.Min(count, RecEnd - RecPos);
Buffer.BlockCopy(RecBuf, RecPos, buffer, offset, n);
RecPos += n;
return n;
}
public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
public override void SetLength(long value) { throw new NotSupportedException(); }
// Written bytes are kept until Flush (or a full buffer)
public override void Write(byte[] buffer, int offset, int count)
{
while (count > 0)
{	if (TraLen == TraBuf.Length) TraSend();
	var n = Math.Min(count, TraBuf.Length - TraLen);
	Buffer.BlockCopy(buffer, offset, TraBuf, TraLen, n);
	TraLen += n;
	offset += n;
	count -= n;
}
}
protected override void Dispose(bool disposing)
{
Finished = true;
// The fields are cleared after closing, so a second Dispose closes nothing twice.
if (Sock != null) Sock.Close();
if (Com != null) Com.Close();
if (Handle != IntPtr.Zero) API.CloseHandle(Handle);
Sock = null;
Com = null;
Handle = IntPtr.Zero;
base.Dispose(disposing);
}

// Into RecBuf; 0 on a receive timeout
private int Receive()
{
int n = 0;
switch (Type)
{
case SerialType.Tcp:
	try { n = Sock.Receive(RecBuf); }
	catch (SocketException ex) when (IsTimeout(ex)) { return 0; }
	// Zero bytes without an exception means the peer closed the connection, and that is an error
	// here, not a timeout.
	if (n == 0) throw new IOException(TeltavanRes.SerialTcpClosed);
	break;
case SerialType.ComNet:
	try { n = Com.Read(RecBuf, 0, RecBuf.Length); }
	catch (TimeoutException) { }
	break;
case SerialType.ComAlt:
	Check(API.ReadFile(Handle, RecBuf, RecBuf.Length, out n, IntPtr.Zero), TeltavanRes.SerialReceiveError);
	break;
}
return n;
}
private void TraSend()
{
int n = 0, l = TraLen;
// TraLen is reset before sending, so the bytes of a failed send are discarded and not sent again.
TraLen = 0;
switch (Type)
{
case SerialType.Tcp:
	try { n = Sock.Send(TraBuf, l, SocketFlags.None); }
	catch (SocketException ex) when (IsTimeout(ex)) { }
	break;
case SerialType.ComNet:
	try { Com.Write(TraBuf, 0, l); n = l; }
	catch (TimeoutException) { }
	break;
case SerialType.ComAlt:
	Check(API.WriteFile(Handle, TraBuf, l, out n, IntPtr.Zero), TeltavanRes.SerialTransmitError);
	break;
}
// A send that timed out or sent only part of the buffer throws.
if (n < l) throw new TimeoutException(TeltavanRes.SerialTransmitTimeout);
}
private static bool IsTimeout(SocketException ex)
{
return ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.WouldBlock;
}
private API.COMSTAT ComStat()
{
int e;
API.COMSTAT s;
// ClearCommError returns the line errors and resets them; they are kept in ComErr until read.
Check(API.ClearCommError(Handle, out e, out s), TeltavanRes.SerialStatusError);
AddErr(e);
return s;
}
private void SetCarrier(bool On)
{
// Only a carrier going from on to off counts as loss; a line whose carrier was never on is not
// lost.
Lost |= Carrier && !On;
Carrier = On;
}
private void AddErr(int e) { lock (ErrLock) ComErr |= e; }
private void Check(bool Ok, string Msg)
{
if (!Ok) Teltavan.File.API.ThrowLastWin32Error(string.Format(Msg, Name));
}

private readonly byte[] RecBuf, TraBuf;
private int RecPos, RecEnd, TraLen, ComErr;
/// <summary>
/// ComErr is written from the port's event threads, so every access takes this lock.
/// </summary>
private readonly object ErrLock = new object();
private bool Carrier, Lost;
private string Name;
private Socket Sock;
private System.IO.Ports.SerialPort Com;
private IntPtr Handle;

[System.Security.SuppressUnmanagedCodeSecurity] //###########################
private static class API
{
private const string kernel32dll = "kernel32.dll";

	public const uint GENERIC_READ = 0x80000000, GENERIC_WRITE = 0x40000000;
	public const int OPEN_EXISTING = 3, CE_BREAK = 0x10, MS_RLSD_ON = 0x80;
	public const int PURGE_RXABORT = 2, PURGE_RXCLEAR = 8;
	public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

	/// <summary>
	/// The field order and sizes follow the Win32 DCB layout that GetCommState and SetCommState
	/// use, with the bit fields packed into Flags.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)] public struct DCB
	{ public int DCBlength, BaudRate, Flags; public short wReserved, XonLim, XoffLim;
	  public byte ByteSize, Parity, StopBits, XonChar, XoffChar, ErrorChar, EofChar, EvtChar; public short wReserved1; }
	[StructLayout(LayoutKind.Sequential)] public struct COMMTIMEOUTS
	{ public int ReadIntervalTimeout, ReadTotalTimeoutMultiplier, ReadTotalTimeoutConstant,
	  WriteTotalTimeoutMultiplier, WriteTotalTimeoutConstant; }
	[StructLayout(LayoutKind.Sequential)] public struct COMSTAT { public int Flags, cbInQue, cbOutQue; }

	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  IntPtr CreateFileW([MarshalAs(UnmanagedType.LPWStr)] string lpFileName, uint dwDesiredAccess,
	  int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition,
	  int dwFlagsAndAttributes, IntPtr hTemplateFile);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool CloseHandle(IntPtr hObject);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool ReadFile(IntPtr hFile, [Out] byte[] lpBuffer, int nNumberOfBytesToRead,
	  out int lpNumberOfBytesRead, IntPtr lpOverlapped);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool WriteFile(IntPtr hFile, byte[] lpBuffer, int nNumberOfBytesToWrite,
	  out int lpNumberOfBytesWritten, IntPtr lpOverlapped);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool SetupComm(IntPtr hFile, int dwInQueue, int dwOutQueue);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool GetCommState(IntPtr hFile, ref DCB lpDCB);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool SetCommState(IntPtr hFile, ref DCB lpDCB);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool SetCommTimeouts(IntPtr hFile, ref COMMTIMEOUTS lpCommTimeouts);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool PurgeComm(IntPtr hFile, int dwFlags);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool ClearCommError(IntPtr hFile, out int lpErrors, out COMSTAT lpStat);
	[DllImport(kernel32dll, ExactSpelling=true, SetLastError=true)] public static extern
	  bool GetCommModemStatus(IntPtr hFile, out int lpModemStat);
}
}
}
