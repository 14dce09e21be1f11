using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;

namespace Teltavan.Serial
{
public enum Parity { None, Odd, Even, Mark, Space }
public enum StopBits { One, OnePointFive, Two }
public enum RtsCtrl { Disable, Enable, Handshake, Toggle }
public enum DtrCtrl { Disable, Enable, Handshake }
public enum SerialType { None, Tcp, ComNet, ComAlt }

public class SerialStream : Stream
{
public SerialStream(int RecBufSize, int TraBufSize) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
// Serial port names COMn of this computer, sorted by number
public static string[] GetParsedPortNames()
{
var Ports = new List<int>();
foreach (var Name in System.IO.Ports.SerialPort.GetPortNames())
{	var Port = Teltavan.File.Parse.SerialPortName(Name);
	if (Port > 0 && !Ports.Contains(Port)) Ports.Add(Port);
}
Ports.Sort();
return Ports.ConvertAll(Port => "COM" + Port.ToString(CultureInfo.InvariantCulture)).ToArray();
}
public void StartSerialTcp(Socket s, string HostName) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public void SetTcpUdpTimeout(int TraTimeout, int RecTimeout) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public void StartSerialComm(bool Alternative, int Port, bool HalfDuplex, int Baud, int DataBits, Parity Par, StopBits Stop, bool CtsFlow, bool DsrFlow, RtsCtrl Rts, DtrCtrl Dtr, int x, int RecTimeout, int RecQueue, int TraQueue) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public void UpdateStatus(bool b) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public void ClearComErr() { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public Teltavan.File.API.CommErr GetComErrAndClear() { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public int FlushTraDevTimeout;
public bool SilentRecTimeout;
public SerialType Type;
public int RecAvailable;
public bool Finished;
public void PurgeRec() { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public void FlushRec(int ByteTimeout, int TotalTimeout, bool b) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public override bool CanRead { get { return true; } }
public override bool CanSeek { get { return false; } }
public override bool CanWrite { get { return true; } }
public override long Length { get { throw new NotSupportedException(); } }
public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
public override void Flush() { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public override int Read(byte[] buffer, int offset, int count) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
public override void SetLength(long value) { throw new NotSupportedException(); }
public override void Write(byte[] buffer, int offset, int count) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
}
}
