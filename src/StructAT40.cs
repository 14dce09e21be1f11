using System;

namespace JALRILOR
{
public static class StructAT40
{
public class PcComBlockID
	{
	public int Vers; public string Type; public uint SerialNo; public int Status; public uint Capability; public double BatteryLevel; public DateTime CurrentTime;
	public int Flags; public int Channels; public int RegIntIdx; public DateTime RegStartTime; public int RegNum; public bool AvgMinMax; public int RegSample;
	public PcComBlockID(byte[] Block) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
	}
public class PcComBlockHeader
	{
	public int Channels; public int RegIntIdx; public DateTime RegStartTime; public int RegNum; public bool AvgMinMax; public int RegSample;
	public PcComBlockHeader(byte[] Block) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
	}
public class PcComBlockChannel
	{
	public int Channel; public int SensorType; public int RegStart; public string Quantity; public string Unit; public double Offset, Gain; public bool AvgMinMax;
	public int ProbeId; public uint SerialNo; public int Start, Stop; public DateTime BirthDate;
	public PcComBlockChannel(byte[] Block, int ProtVers) { throw new NotImplementedException("Download from the logger: SerialStream, StructAT40, the Communicate window and the logger stand-in"); }
	}
}
}
