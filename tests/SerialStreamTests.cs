using System;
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
SerialStream ss = new SerialStream(4096, 4096);
Socket Peer;

public SerialStreamTests()
{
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
}
