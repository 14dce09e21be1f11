using System;

namespace Teltavan.Time
{ //===========================================================`Teltavan.Time.CS`=====
/// <summary>Provides most time constants.</summary>
public static class CS
{
public const long TicksPerMicrosecond = TimeSpan.TicksPerMillisecond / 1000L;
public const long TicksPerMillisecond = TimeSpan.TicksPerMillisecond;//10,000
public const long TicksPerSecond = TimeSpan.TicksPerSecond;		//10,000,000
public const long TicksPer2Seconds = TicksPerSecond * 2L;
public const long TicksPerMinute = TimeSpan.TicksPerMinute;	//600,000,000
public const long TicksPerHour = TimeSpan.TicksPerHour;		//36,000,000,000
public const long TicksPerDay = TimeSpan.TicksPerDay;		//864,000,000,000
public const long TicksPerWeek = TicksPerDay * 7L;			//6,048,000,000,000

//Note, not the inverse of UnixToTicks. Win32FileTime is 1601-01-01.
public const long Win32FileTimeOffset = 504911232000000000L;
public const long LimitTicks = 1261961855999999999L;
public const long MinTicks = 0L;
public const long MaxTicks = 3155378975999999999L;
public const long TimeZoneMinTicks = 864000000000L;
public const long TimeZoneMaxTicks = 3155378111999999999L;

public static long UnixToTicks(long Unix)
  { return (Unix * TicksPerSecond) + 621355968000000000L; }

public enum FileTimeResolution { FAT, UNIX, NTFS }
public static int CompareFileTime(DateTime dt1, DateTime dt2,
  FileTimeResolution Res)
{
var t1 = dt1.Ticks;
var t2 = dt2.Ticks;
switch (Res)
{case FileTimeResolution.NTFS:
	if (t1 > t2) return 1;
	if (t2 > t1) return -1;
	break;

case FileTimeResolution.UNIX:
//It is possible to run up against the .Net limit if TicksPerSecond where added
//  to a datetime at its Max. Therefore, we subtract to avoid this.
	if (t1 >= t2)	//control, test
	{	if (t1 - t2 >= TicksPerSecond)
			return 1;
	}
	else
	{	//Optimize sequential times, eg, 1 2.
		//There are a lot of them.
		if (t2 - t1 >= TicksPerSecond)
			return -1;
	}
	break;

case FileTimeResolution.FAT:
	//First time shifted one hour later.
	t1 += TicksPerHour;
	if (t1 >= t2)	//control, test
	{	if (t1 - t2 <= TicksPer2Seconds)
			return 0;
	}
	else
	{	if (t2 - t1 <= TicksPer2Seconds)
			return 0;
	}
	//Second time shifted one hour later.
	t1 -= TicksPerHour;
	t2 += TicksPerHour;
	if (t1 >= t2)	//control, test
	{	if (t1 - t2 <= TicksPer2Seconds)
			return 0;
	}
	else
	{	if (t2 - t1 <= TicksPer2Seconds)
			return 0;
	}
	//Both times unshifted.
	t2 -= TicksPerHour;
	if (t1 >= t2)	//control, test
	{	if (t1 - t2 <= TicksPer2Seconds)
			return 0;
		return 1;
	}
	if (t2 - t1 <= TicksPer2Seconds)
		return 0;
	return -1;

default:
	throw new InternalException();
}//--switch
return 0;
}//--CompareFileTime

/// <summary>Converts values to ticks.</summary>
public static long MakeTick(int Rdn, int Hour, int Minute, int Second)
{
Always.Assert(Rdn >= 0 && Rdn <= 1460603	//TheRdnMax in timer.h.
  && Hour >= 0 && Hour <= 23
  && Minute >= 0 && Minute <= 59
  && Second >= 0 && Second <= 59);
var dwTime = (Hour * 60 + Minute) * 60 + Second;
return ((long)Rdn) * CS.TicksPerDay + dwTime * CS.TicksPerSecond;
}

public static readonly DateTime DosMinDateTime = new DateTime(1980, 1, 1,
  0, 0, 0, 0, DateTimeKind.Utc);
public static readonly DateTime DosMaxDateTime = new DateTime(2107, 12, 31,
  0, 0, 0, 0, DateTimeKind.Utc);

public static readonly DateTime NtpDateTime = new DateTime(1900, 1, 1,
  0, 0, 0, 0, DateTimeKind.Utc);
public static readonly DateTime DateTime2000 = new DateTime(2000, 1, 1,
  0, 0, 0, 0, DateTimeKind.Utc);
public static readonly DateTime LimitDateTime = new DateTime(3999, 12, 31,
  23, 59, 59, 999, DateTimeKind.Utc);

} //-------------------------------------------------------------------------CS~~~
//===========================================================`Teltavan.Time.CS`=====
} //=========================================================`Teltavan.Time`=====
