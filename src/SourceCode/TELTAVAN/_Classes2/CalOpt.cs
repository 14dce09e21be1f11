/*
 * Translates a .NET Calendar object into the CalTypes enum and turns each CalTypes value into a
 * display name. GetCalendarEnum matches the calendar's exact runtime type, and for
 * GregorianCalendar also its CalendarType, so a successful result can be passed straight to
 * GetCalendarName.
 */
using System.Globalization;

namespace Teltavan.Time
{ //=========================================================`Teltavan.Time.CalOpt`=====
public static class CalOpt
{ //+++++++++~~~~~~~~~~Enums+++++++++~~~~~~~~~~Enums+++++++++~~~~~~~~~~Enums+++++++
/// <summary>
/// The six Greg members split GregorianCalendar by its GregorianCalendarTypes value; the other
/// eight each match one calendar class.
/// </summary>
public enum CalTypes { GregLoc, GregUSEng, GregMEFrench, GregArabic, GregTransEng,
  GregTransFrench, Hebrew, Hijri, Japanese, Korean, Persian, Taiwan, ThaiBuddhist,
  UmAlQura }

//++++++++++~~~~~~~~~~Methods+++++++++~~~~~~~~~~Methods+++++++++~~~~~~~~~~Methods
public static bool GetCalendarEnum(Calendar Cal, out CalTypes CalType)
{
// Types are compared by identity, so a class derived from one of these calendars matches none of
// them and falls through to false; a null Cal throws here.
var tCal = Cal.GetType();
if (ReferenceEquals(tCal, typeof(HebrewCalendar)))
{	CalType = CalTypes.Hebrew;
	return true;
}
if (ReferenceEquals(tCal, typeof(HijriCalendar)))
{	CalType = CalTypes.Hijri;
	return true;
}
if (ReferenceEquals(tCal, typeof(JapaneseCalendar)))
{	CalType = CalTypes.Japanese;
	return true;
}
if (ReferenceEquals(tCal, typeof(KoreanCalendar)))
{	CalType = CalTypes.Korean;
	return true;
}
if (ReferenceEquals(tCal, typeof(PersianCalendar)))
{	CalType = CalTypes.Persian;
	return true;
}
if (ReferenceEquals(tCal, typeof(TaiwanCalendar)))
{	CalType = CalTypes.Taiwan;
	return true;
}
if (ReferenceEquals(tCal, typeof(ThaiBuddhistCalendar)))
{	CalType = CalTypes.ThaiBuddhist;
	return true;
}
if (ReferenceEquals(tCal, typeof(UmAlQuraCalendar)))
{	CalType = CalTypes.UmAlQura;
	return true;
}
// Only the Gregorian class needs a second step, since one class covers six language variants; an
// unlisted CalendarType value hits default and drops to the false return.
if (ReferenceEquals(tCal, typeof(GregorianCalendar)))
{	switch (((GregorianCalendar)Cal).CalendarType)
	{
	case GregorianCalendarTypes.Localized:
		CalType = CalTypes.GregLoc;
		return true;
	case GregorianCalendarTypes.USEnglish:
		CalType = CalTypes.GregUSEng;
		return true;
	case GregorianCalendarTypes.MiddleEastFrench:
		CalType = CalTypes.GregMEFrench;
		return true;
	case GregorianCalendarTypes.Arabic:
		CalType = CalTypes.GregArabic;
		return true;
	case GregorianCalendarTypes.TransliteratedEnglish:
		CalType = CalTypes.GregTransEng;
		return true;
	case GregorianCalendarTypes.TransliteratedFrench:
		CalType = CalTypes.GregTransFrench;
		return true;
	default: break;
	}
}//--if
// The out parameter must be assigned on every path, so a false result still carries GregLoc;
// callers must check the return value before using it.
CalType = CalTypes.GregLoc;	//Set to something.
return false;
}//--GetCalendarEnum

public static string GetCalendarName(CalTypes CalType)
{
switch (CalType)
{
case CalTypes.Hebrew:		return "Hebrew";
case CalTypes.Hijri:		return "Hijri";
case CalTypes.Japanese:		return "Japanese";
case CalTypes.Korean:		return "Korean";
case CalTypes.Persian:		return "Persian";
case CalTypes.Taiwan:		return "Taiwan";
case CalTypes.ThaiBuddhist:	return "Thai Buddhist";
case CalTypes.UmAlQura:		return "Um Al Qura";

case CalTypes.GregLoc:		return "Gregorian (Localized)";
case CalTypes.GregUSEng:	return "Gregorian (US English)";
case CalTypes.GregMEFrench:	return "Gregorian (ME French)";
case CalTypes.GregArabic:	return "Gregorian (Arabic)";
case CalTypes.GregTransEng:	return "Gregorian (Trans English)";
case CalTypes.GregTransFrench:return"Gregorian (Trans French)";
// Reached only by a value outside the declared members, for example an int cast to CalTypes.
default: throw new InternalException();
}
}//--GetCalendarName

} //=====================================================================CalOpt-----
} //=========================================================`Teltavan.Time.CalOpt`=====
