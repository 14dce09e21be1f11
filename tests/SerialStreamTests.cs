using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Teltavan;
using Teltavan.Serial;
using Xunit;

namespace JALRILOR.Tests
{
// SerialStream in TCP mode, as TaskWorkCommAT40 opens it, against a peer on 127.0.0.1
public class SerialStreamTests : IDisposable
{
TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
SerialStream ss;
Socket Peer;

// xunit runs a shadow copy of JALRILOR.exe, and Mono looks for the kernel32 stand-in beside it
// (before SerialStream's methods are compiled: Mono binds their DllImports then)
public static void CopyKernel32()
{
var Lib = Path.Combine(Path.GetDirectoryName(typeof(SerialStream).Assembly.Location), "libkernel32.so");
if (!File.Exists(Lib)) File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libkernel32.so"), Lib);
}
public SerialStreamTests()
{
CopyKernel32();
ss = new SerialStream(4096, 4096);
Listener.Start();
ss.StartSerialTcp(SockExt.TcpConnect("127.0.0.1", ((IPEndPoint)Listener.LocalEndpoint).Port), "127.0.0.1");
ss.SetTcpUdpTimeout(100, 300);
Peer = Listener.AcceptSocket();
}
public void Dispose()
{
ss.Dispose();
Peer.Close();
Listener.Stop();
}
void WaitAvailable(int n)
{
for (int i = 0; i < 200 && ss.RecAvailable != n; i++) { Thread.Sleep(10); ss.UpdateStatus(true); }
Assert.Equal(n, ss.RecAvailable);
}

// PcComTraBlock: write, purge the old input, flush; the reply must survive the purge
[Fact]
public void WriteWaitsForFlushAndPurgeDropsOnlyOldInput()
{
Peer.Send(new byte[] { 1, 2 });
WaitAvailable(2);
ss.WriteByte(0x41);
Thread.Sleep(50);
Assert.Equal(0, Peer.Available);
ss.PurgeRec();
ss.Flush();
var b = new byte[4];
Assert.Equal(1, Peer.Receive(b));
Assert.Equal(0x41, b[0]);
Peer.Send(new byte[] { 5, 6, 7 });
WaitAvailable(3);
Assert.Equal(5, ss.ReadByte());
ss.UpdateStatus(true);
Assert.Equal(2, ss.RecAvailable);
}

[Theory]
[InlineData(false)]
[InlineData(true)]
public void ReceiveTimeoutThrowsUnlessSilent(bool Silent)
{
ss.SilentRecTimeout = Silent;
if (Silent)
	Assert.Equal(-1, ss.ReadByte());
else
	Assert.Equal(TeltavanRes.SerialReceiveTimeout, Assert.Throws<TimeoutException>(() => ss.ReadByte()).Message);
}

[Fact]
public void FlushRecDrainsUntilSilent()
{
var t0 = Environment.TickCount;
var Sender = new Thread(() => { for (int i = 0; i < 6; i++) { Peer.Send(new byte[10]); Thread.Sleep(50); } });
Sender.Start();
ss.FlushRec(200, 5000, true);
Assert.True(Environment.TickCount - t0 >= 450);
Sender.Join();
ss.UpdateStatus(true);
Assert.Equal(0, ss.RecAvailable);
}

// A closed connection: the bytes before it are still read, FlushRec(false) ends at once, UpdateStatus(true) throws
[Fact]
public void ClosedConnection()
{
Peer.Send(new byte[] { 9 });
Peer.Close();
Thread.Sleep(100);
ss.UpdateStatus(true);
Assert.Equal(9, ss.ReadByte());
var t0 = Environment.TickCount;
ss.FlushRec(3000, 5000, false);
Assert.True(Environment.TickCount - t0 < 1000);
Assert.Equal(TeltavanRes.SerialTcpClosed, Assert.Throws<IOException>(() => ss.UpdateStatus(true)).Message);
}
}
// The alternative serial mode through the kernel32 stand-in on a socat pty COM7 in the working folder
public class SerialStreamComAltTests
{
[Fact]
public void AlternativeSerialOnPty()
{
SerialStreamTests.CopyKernel32();
var Listener = new TcpListener(IPAddress.Loopback, 0);
Listener.Start();
var Socat = Process.Start(new ProcessStartInfo("socat", "pty,link=COM7,raw,echo=0 tcp:127.0.0.1:"
  + ((IPEndPoint)Listener.LocalEndpoint).Port) { UseShellExecute = false });
var Peer = Listener.AcceptSocket();
var ss = new SerialStream(4096, 4096);
try
{
	ss.StartSerialComm(true, 7, false, 9600, 8, Parity.None, StopBits.One, false, false, RtsCtrl.Enable, DtrCtrl.Enable, 0, 300, 4096, 4096);
	ss.UpdateStatus(false);
	ss.ClearComErr();
	ss.FlushTraDevTimeout = 1000;
	ss.Write(new byte[] { 0xAD, 0x20, 0x0A }, 0, 3);
	ss.PurgeRec();
	ss.Flush();
	var b = new byte[8];
	var n = 0;
	while (n < 3) n += Peer.Receive(b, n, 8 - n, SocketFlags.None);
	Assert.Equal(new byte[] { 0xAD, 0x20, 0x0A }, new ArraySegment<byte>(b, 0, 3));
	Peer.Send(new byte[] { 0xB4, 0x0D, 0xFF });
	for (int i = 0; i < 200 && ss.RecAvailable < 3; i++) { Thread.Sleep(10); ss.UpdateStatus(true); }
	Assert.Equal(3, ss.RecAvailable);
	Assert.Equal(0xB4, ss.ReadByte());
	ss.UpdateStatus(true);
	Assert.Equal(2, ss.RecAvailable);
	Assert.False(ss.GetComErrAndClear().IsAnyError);
	ss.FlushRec(100, 1000, true);
	Assert.Equal(TeltavanRes.SerialReceiveTimeout, Assert.Throws<TimeoutException>(() => ss.ReadByte()).Message);
}
finally
{
	ss.Dispose();
	Peer.Close();
	if (!Socat.WaitForExit(3000)) Socat.Kill();
	Listener.Stop();
}
}
}
}
