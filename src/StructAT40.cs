using System;
using Teltavan;

namespace JALRILOR
{
//--------------------------------------------------------------------------------
// Blocks the AT40/AT31 logger sends: 66 bytes, each followed by one Crc8R byte.
// Little-endian; times are seconds since 2000-01-01 00:00 logger time (u32);
// texts are Latin-1, padded with 0; bytes not listed are 0.
//
// ID block                 Header block (protocol 1)   Channel block (both versions)
//  0 Vers         u8 1, 2   18 Channels     u8 mask     0 Channel     u8 0-7
//  1 Type         4 chars   19 RegIntIdx    u8          1 SensorType  u8 0-3
//  5 SerialNo     u32       20 RegStartTime u32         2 AvgMinMax   u8 1 = yes
//  9 Status       u8        24 RegNum       i32         3 RegStart    u32
// 10 Capability   u8        28 AvgMinMax    u8          7 Quantity    16 chars
// 11 BatteryLevel u16 mV    29 RegSample    u8         23 Unit        8 chars
// 13 CurrentTime  u32                                  31 Gain        f64
// 17 Flags        u8        The ID block holds          39 Offset      f64
// 18-29 as the header       the header's fields too.   47 ProbeId     u16
//                                                      49 SerialNo    u32
// Data blocks: 33 u16 values (11 registrations of      53 Start       i16
// Avg, Min, Max), above 65000 sensor error codes;      55 Stop        i16
// status: 264 2-bit values, from bit 0 up.             57 BirthDate   u32
//--------------------------------------------------------------------------------

public static unsafe class StructAT40
{
private static readonly DateTime Epoch = new DateTime(2000, 1, 1);
private static DateTime ReadTime(MemBuf m) { return Epoch.AddSeconds(m.ReadUInt32()); }
private static string ReadText(MemBuf m, int n) { return m.ReadString(b => (char)b, n, '\0'); }

public class PcComBlockHeader
	{
	public byte Channels, RegIntIdx, RegSample; public DateTime RegStartTime; public int RegNum; public bool AvgMinMax;
	public PcComBlockHeader(byte[] Block)
		{
		fixed (byte* p = Block)
			{
			MemBuf m = new MemBuf(p + 18);
			Channels = m.ReadByte(); RegIntIdx = m.ReadByte(); RegStartTime = ReadTime(m);
			RegNum = m.ReadInt32(); AvgMinMax = m.ReadByte() != 0; RegSample = m.ReadByte();
			}
		}
	}

public class PcComBlockID : PcComBlockHeader
	{
	public byte Vers, Status, Capability, Flags; public string Type; public uint SerialNo; public double BatteryLevel; public DateTime CurrentTime;
	public PcComBlockID(byte[] Block) : base(Block)
		{
		fixed (byte* p = Block)
			{
			MemBuf m = new MemBuf(p);
			Vers = m.ReadByte(); Type = ReadText(m, 4); SerialNo = m.ReadUInt32(); Status = m.ReadByte(); Capability = m.ReadByte();
			BatteryLevel = m.ReadUInt16() / 1000.0; CurrentTime = ReadTime(m); Flags = m.ReadByte();
			}
		}
	}

public class PcComBlockChannel
	{
	public byte Channel, SensorType; public bool AvgMinMax; public uint RegStart, SerialNo; public string Quantity, Unit; public double Offset, Gain;
	public ushort ProbeId; public short Start, Stop; public DateTime BirthDate;
	public PcComBlockChannel(byte[] Block, int ProtVers)
		{
		fixed (byte* p = Block)
			{
			MemBuf m = new MemBuf(p);
			Channel = m.ReadByte(); SensorType = m.ReadByte(); AvgMinMax = m.ReadByte() != 0; RegStart = m.ReadUInt32();
			Quantity = ReadText(m, 16); Unit = ReadText(m, 8); Gain = m.ReadDouble(); Offset = m.ReadDouble();
			ProbeId = m.ReadUInt16(); SerialNo = m.ReadUInt32(); Start = (short)m.ReadUInt16(); Stop = (short)m.ReadUInt16(); BirthDate = ReadTime(m);
			}
		}
	}
}
}
