/*
 * Static helpers with no shared state: they format DateTime values to fixed invariant-culture
 * patterns, turn an encoding choice into a display name, check that a number lies within a closed
 * range, and parse an int that may be written as decimal or as 0x-prefixed hex.
 */
using System;
using System.Globalization;
using Teltavan;
using Teltavan.File;

namespace JALRILOR
{
public static class Format
{
//--------------------------------------------------------------------------------
// Convert date/time format
//--------------------------------------------------------------------------------

public static string LogDateTime(DateTime dt)
{
// The quoted separators stay fixed whatever the culture. HH is the 24-hour clock and fff always
// gives three digits, so 5 ms prints as ".005".
return dt.ToString("yyyy'-'MM'-'dd HH':'mm':'ss'.'fff", CultureInfo.InvariantCulture);
}

//--------------------------------------------------------------------------------

public static string StdDateTime(DateTime dt)
{
return dt.ToString("yyyy'-'MM'-'dd HH':'mm':'ss", CultureInfo.InvariantCulture);
}

//--------------------------------------------------------------------------------

public static string StdDateOnly(DateTime dt)
{
return dt.ToString("yyyy'-'MM'-'dd", CultureInfo.InvariantCulture);
}

//--------------------------------------------------------------------------------
// Enum string
//--------------------------------------------------------------------------------

public enum EncodeEnum
	{
	/// <summary>
	/// Numbering starts at 1, so 0 is not a member. A cast 0 reaches the default branch of
	/// GetEncodeName and throws.
	/// </summary>
	UTF8=1,
	UTF16LE,
	UTF16BE,
	UTF32LE,
	UTF32BE,
	ANSI,
	OEM
	}

//--------------------------------------------------------------------------------

public static string GetEncodeName(EncodeEnum Encode, CultureInfo CultInfo)
{
switch (Encode)
	{
	case EncodeEnum.UTF8:	return "UTF-8";
	case EncodeEnum.UTF16LE:	return "UTF-16LE (Windows)";
	case EncodeEnum.UTF16BE:	return "UTF-16BE (Unix)";
	case EncodeEnum.UTF32LE:	return "UTF-32LE (Windows)";
	case EncodeEnum.UTF32BE:	return "UTF-32BE (Unix)";
	// The code page comes from the culture that is passed in, not from the thread's current
	// culture, so the same enum value can produce different text.
	case EncodeEnum.ANSI:	return "Windows ANSI CP " + CultInfo.TextInfo.ANSICodePage.ToString();
	case EncodeEnum.OEM:	return "DOS OEM CP " + CultInfo.TextInfo.OEMCodePage.ToString();
	default:			throw new InternalException();
	}
}

//--------------------------------------------------------------------------------
// Verification functions
//--------------------------------------------------------------------------------

public static bool VerifyMinMax(int Val, int MinVal, int MaxVal)
{
// Both bounds are inclusive. If MinVal is greater than MaxVal, every value fails.
if ((Val < MinVal) || (Val > MaxVal)) return false;
return true;
}

//--------------------------------------------------------------------------------

public static bool VerifyMinMax(float Val, float MinVal, float MaxVal)
{
// NaN fails both comparisons below and would otherwise pass, so it is rejected here. Infinities
// are rejected even when a bound is itself infinite.
if (float.IsNaN(Val) || float.IsInfinity(Val)) return false;
if ((Val < MinVal) || (Val > MaxVal)) return false;
return true;
}

//--------------------------------------------------------------------------------

public static bool VerifyMinMax(double Val, double MinVal, double MaxVal)
{
if (double.IsNaN(Val) || double.IsInfinity(Val)) return false;
if ((Val < MinVal) || (Val > MaxVal)) return false;
return true;
}

//--------------------------------------------------------------------------------
// Integer32 string methods
//--------------------------------------------------------------------------------

public static bool Int32TryParseArgOptHex(string s, out int result)
{
// The decimal style allows only an optional leading sign, so inner spaces, group separators and a
// decimal point make the parse fail.
NumberStyles ns = NumberStyles.AllowLeadingSign;

s = Str.WCTrim(s);
// A length above 2 requires at least one digit after the prefix, so "0x" alone stays in decimal
// style and fails. "-0x10" is not seen as hex, because s[0] is '-'.
if ((s.Length > 2) && (s[0] == '0'))
	{
	if ((s[1] == 'x') || (s[1] == 'X'))
		{
		s = s.Substring(2);
		// The hex style allows no sign. "0xFFFFFFFF" parses to -1, because the hex digits are
		// taken as the raw 32-bit pattern.
		ns = NumberStyles.AllowHexSpecifier;
		}
	}

// On failure, result is 0.
return (int.TryParse(s, ns, CultureInfo.InvariantCulture, out result));
}

//--------------------------------------------------------------------------------

}	// End of class Format
}	// End of namespace
