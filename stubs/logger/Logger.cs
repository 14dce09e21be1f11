// Stand-in for the AT40/AT31 data logger, a device this machine lacks. It listens on
// 127.0.0.1:PORT (0: a free port; the port is printed) and plays the logger's side of the
// protocol (shared/DESIGN.md), versions 1 and 2, sending the blocks laid out in
// src/StructAT40.cs with the registrations of DATAFILE.
//   mono Logger.exe PORT DATAFILE [-crc N] [-silent] [-cps N]
//   -crc N   the Nth block sent goes out once with a wrong CRC
//   -silent  the logger never answers
//   -cps N   send about N bytes per second, as a slow serial line does
// DATAFILE, UTF-8 text, one key and its values a line, # starts a comment:
//   type AT40 / serial 4711 / protocol 2 / capability 5 / status 3 / flags 1 / battery 3.6 (V)
//   time 2024-05-01T12:00:00 (logger clock) / interval 5 (index) / sample 0
//   start 2024-05-01T10:00:00 (first registration)
//   channel NUMBER(1-8) SENSOR(0-3) QUANTITY UNIT GAIN OFFSET AVGMINMAX(0/1) PROBEID PROBESERIAL START STOP BIRTHDATE
//   reg VALUES   a line per registration: the raw values of the channels in order (three for an
//                analog Avg/Min/Max channel); 16-bit, above 65000 error codes; status 0-3
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Logger
{
	static readonly Dictionary<string, string> Keys = new Dictionary<string, string>();
	static readonly List<string[]> Channels = new List<string[]>(), Regs = new List<string[]>();
	static readonly Teltavan.Crc.Crc8R Crc = new Teltavan.Crc.Crc8R();
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
	static int CrcFault, Cps, Sent;
	static bool Silent;
	static Stream S;

	static int Main(string[] Args)
	{
		foreach (string Line in File.ReadAllLines(Args[1]))
		{
			string[] t = Line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (t.Length == 0) continue;
			if (t[0] == "channel") Channels.Add(t);
			else if (t[0] == "reg") Regs.Add(t);
			else Keys[t[0]] = t[1];
		}
		Channels.Sort((a, b) => int.Parse(a[1]) - int.Parse(b[1]));
		for (int i = 2; i < Args.Length; i++)
			if (Args[i] == "-silent") Silent = true;
			else if (Args[i] == "-crc") CrcFault = int.Parse(Args[++i]);
			else if (Args[i] == "-cps") Cps = int.Parse(Args[++i]);
		TcpListener l = new TcpListener(IPAddress.Loopback, int.Parse(Args[0]));
		l.Start();
		Console.WriteLine("Listening on 127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port);
		for (; ; )
			using (TcpClient c = l.AcceptTcpClient())
			{
				S = c.GetStream();
				try { Serve(); }
				catch (IOException) { }
				Console.Error.WriteLine("Disconnected");
			}
	}

	static int Int(string Key) { return int.Parse(Keys[Key]); }

	static uint Seconds(string Time) { return (uint)(DateTime.Parse(Time, CultureInfo.InvariantCulture) - new DateTime(2000, 1, 1)).TotalSeconds; }

	static int Read()
	{
		int b = S.ReadByte();
		if (b < 0) throw new EndOfStreamException();
		return b;
	}

	// Commands: protocol 1 single bytes, protocol 2 blocks; the end command and ESC leave the logger idle
	static void Serve()
	{
		for (; ; )
		{
			int b = Read(), Cmd = -1;
			uint Arg = 0;
			if (Silent) continue;
			if (Int("protocol") < 2)
			{
				if (b == 0xAD) S.WriteByte(0x15);	// a wake-up or poll it does not know
				Cmd = b == '(' ? 'a' : b == 0x14 ? 0x72 : -1;
			}
			else if (b == 0xAD)
				Cmd = ReadCommand(out Arg);
			if (Cmd >= 0) Console.Error.WriteLine("Command 0x{0:X2} {1}", b == 0xAD ? Cmd : b, Arg);
			if (Cmd == 'P') S.WriteByte(0xB4);
			else if (Cmd == 'a') SendGroup(IdBlock(false));
			else if (Cmd == 0x72 || Cmd == 0xD8) Transfer(Arg, Cmd == 0xD8 ? 15 : 1);
		}
	}

	// After 0xAD: five base-48 digits of the argument (+ 0x20, least significant first), check byte, command
	static int ReadCommand(out uint Arg)
	{
		int[] t = new int[7];
		for (int i = 0; i < 7; )
			if ((t[i++] = Read()) == 0xAD) i = 0;
		Arg = 0;
		for (int i = 4; i >= 0; i--)
			Arg = Arg * 48 + (uint)(t[i] - 0x20);
		return t.Take(5).All(x => x >= 0x20 && x < 0x50) && t.Take(5).Sum() % 48 + 0x20 == t[5] ? t[6] : -1;
	}

	// Sends the blocks, each with its Crc8R, until the PC acknowledges them; false when it breaks off
	static bool SendGroup(params byte[][] Blocks)
	{
		for (; ; )
		{
			foreach (byte[] B in Blocks)
			{
				Crc.Start();
				Crc.Add(B, 0, 66);
				S.Write(B, 0, 66);
				S.WriteByte((byte)(Crc.Crc() ^ (++Sent == CrcFault ? 0xFF : 0)));
				if (Cps > 0) Thread.Sleep(67000 / Cps);
			}
			int r = Read();
			if (r == 0x06) return true;
			if (r != 0x15) return false;
			Console.Error.WriteLine("NAK: sending again");
		}
	}

	static void Transfer(uint RegStart, int Group)
	{
		if (Int("protocol") < 2 && !SendGroup(IdBlock(true))) return;
		for (int Ch = 0; Ch < Channels.Count; Ch++)
		{
			if (!SendGroup(ChannelBlock(Channels[Ch], RegStart))) return;
			byte[][] Blocks = DataBlocks(Ch, RegStart);
			for (int i = 0; i < Blocks.Length; i += Group)
				if (!SendGroup(Blocks.Skip(i).Take(Group).ToArray())) return;
		}
	}

	static BinaryWriter Block(out byte[] B)
	{
		B = new byte[66];
		return new BinaryWriter(new MemoryStream(B), Latin1);
	}

	static void Text(BinaryWriter w, string s, int n) { w.Write(Latin1.GetBytes(s.PadRight(n, '\0').Substring(0, n))); }

	// The ID block, or with Header the header block of protocol 1
	static byte[] IdBlock(bool Header)
	{
		BinaryWriter w = Block(out byte[] B);
		if (!Header)
		{
			w.Write((byte)Int("protocol")); Text(w, Keys["type"], 4); w.Write(uint.Parse(Keys["serial"]));
			w.Write((byte)Int("status")); w.Write((byte)Int("capability"));
			w.Write((ushort)Math.Round(double.Parse(Keys["battery"], CultureInfo.InvariantCulture) * 1000));
			w.Write(Seconds(Keys["time"])); w.Write((byte)Int("flags"));
		}
		w.Seek(18, SeekOrigin.Begin);
		w.Write((byte)Channels.Aggregate(0, (m, c) => m | 1 << int.Parse(c[1]) - 1)); w.Write((byte)Int("interval"));
		w.Write(Seconds(Keys["start"])); w.Write(Regs.Count); w.Write(Channels.Any(c => c[7] == "1")); w.Write((byte)Int("sample"));
		return B;
	}

	static byte[] ChannelBlock(string[] c, uint RegStart)
	{
		BinaryWriter w = Block(out byte[] B);
		w.Write((byte)(int.Parse(c[1]) - 1)); w.Write(byte.Parse(c[2])); w.Write(c[7] == "1"); w.Write(RegStart);
		Text(w, c[3], 16); Text(w, c[4], 8);
		w.Write(double.Parse(c[5], CultureInfo.InvariantCulture)); w.Write(double.Parse(c[6], CultureInfo.InvariantCulture));
		w.Write(ushort.Parse(c[8])); w.Write(uint.Parse(c[9])); w.Write(short.Parse(c[10])); w.Write(short.Parse(c[11])); w.Write(Seconds(c[12]));
		return B;
	}

	static int Width(string[] c) { return c[2] == "0" && c[7] == "1" ? 3 : 1; }

	// A channel's values from RegStart on: 16-bit little-endian, or 2-bit status values from bit 0 up
	static byte[][] DataBlocks(int Ch, uint RegStart)
	{
		int Col = 1 + Channels.Take(Ch).Sum(Width), Bits = int.Parse(Channels[Ch][2]) >= 3 ? 2 : 16;
		int[] v = Regs.Skip((int)RegStart).SelectMany(r => r.Skip(Col).Take(Width(Channels[Ch]))).Select(int.Parse).ToArray();
		byte[] Buf = new byte[((v.Length * Bits + 7) / 8 + 65) / 66 * 66];
		for (int i = 0; i < v.Length; i++)
			if (Bits == 2) Buf[i / 4] |= (byte)(v[i] << i % 4 * 2);
			else { Buf[2 * i] = (byte)v[i]; Buf[2 * i + 1] = (byte)(v[i] >> 8); }
		return Enumerable.Range(0, Buf.Length / 66).Select(i => Buf.Skip(i * 66).Take(66).ToArray()).ToArray();
	}
}
