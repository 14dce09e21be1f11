/*
 * Builds a CultureInfo and three matching date-time patterns from a serializable settings record,
 * then formats, parses and compares strings with them. In CultureCfg an empty field means the
 * default. The CultureUse constructor resolves the base culture, then the calendar, writes the
 * effective values back into the given CultureCfg and applies them to its culture. The format,
 * parse and compare methods read only that culture and the patterns set at construction.
 */
namespace Teltavan
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;

	[Serializable]
	public class CultureCfg
	{
		public string Name;
		public Teltavan.Time.CalOpt.CalTypes Calendar;
		public string DateFormat;
		public string TimeSeparator;
		public string TimeFormat;
		public string ValueSeparator;
		public string DecimalSymbol;

		/// <summary>
		/// A shallow copy is enough, because every field is a string or an enum.
		/// </summary>
		public CultureCfg Clone()
		{
			return (CultureCfg)this.MemberwiseClone();
		}
	}

	public class CultureUse : IComparer<string>
	{
		public CultureInfo CultInfo;
		public string DateTimeSeparator;
		public string DateTimeFormat;
		public string DateTimeNewLine;
		public string DateTimeInteract;

		/// <summary>Use values from CultureToUse.</summary>
		public CultureUse(CultureInfo CultureToUse)
		{
			this.CultInfo = CultureToUse;

			this.DateTimeSeparator = "\u00A0";
			// The separator is escaped so it is copied literally. With "M/d/yyyy" and "h:mm:ss
			// tt", the result is the date, a backslash, U+00A0, then the time.
			this.DateTimeFormat = CultInfo.DateTimeFormat.ShortDatePattern +
				EscapeAllCharacters(this.DateTimeSeparator) + CultInfo.DateTimeFormat.LongTimePattern;
			this.DateTimeNewLine = CultInfo.DateTimeFormat.ShortDatePattern + "\\\r\\\n" +
				CultInfo.DateTimeFormat.LongTimePattern;
			// U+00A0 and other controls become spaces and the leftover backslash is removed, so
			// M/d/yyyy\<U+00A0>h:mm:ss tt becomes "M/d/yyyy h:mm:ss tt" before the grouping pass.
			this.DateTimeInteract = Teltavan.Str.StringReplGroupCharType(
				Teltavan.Str.StringReplaceCharType(this.DateTimeFormat, Teltavan.Chr.IsWhiteOrCtrlExS, ' ').Replace("\\ ", " "),
				Teltavan.Chr.IsWhiteOrCtrl, ' ');
		}

		public CultureUse(CultureCfg Cfg, CultureInfo DefaultCulture)
		{
			// Cfg is changed in place, so the caller's record ends up holding the settings
			// actually in use.
			bool emptyregional = string.IsNullOrEmpty(Cfg.Name);

			if (emptyregional)
			{
				// Clearing the overrides makes every field below refill from the default culture.
				Cfg.Name = ".";
				Cfg.DateFormat = null;
				Cfg.TimeSeparator = null;
				Cfg.TimeFormat = null;
				Cfg.ValueSeparator = null;
				Cfg.DecimalSymbol = null;
			}

			this.CultInfo = CreateBaseCulture(Cfg.Name, DefaultCulture);

			if (emptyregional)
			{
				Teltavan.Time.CalOpt.GetCalendarEnum(CultInfo.Calendar, out Cfg.Calendar);
			}

			this.CreateCalendar(Cfg);

			if (string.IsNullOrEmpty(Cfg.DateFormat))
			{
				Cfg.DateFormat = CultInfo.DateTimeFormat.ShortDatePattern;
			}
			if (string.IsNullOrEmpty(Cfg.TimeSeparator))
			{
				Cfg.TimeSeparator = "\u00A0";
			}
			if (string.IsNullOrEmpty(Cfg.TimeFormat))
			{
				Cfg.TimeFormat = CultInfo.DateTimeFormat.LongTimePattern;
			}
			if (string.IsNullOrEmpty(Cfg.ValueSeparator))
			{
				Cfg.ValueSeparator = CultInfo.TextInfo.ListSeparator;
			}
			if (string.IsNullOrEmpty(Cfg.DecimalSymbol))
			{
				Cfg.DecimalSymbol = CultInfo.NumberFormat.NumberDecimalSeparator;
			}

			// These setters work because CreateBaseCulture returns a clone or a new culture, never
			// a read-only shared instance.
			CultInfo.DateTimeFormat.ShortDatePattern = Cfg.DateFormat;
			CultInfo.DateTimeFormat.LongTimePattern = Cfg.TimeFormat;
			CultInfo.TextInfo.ListSeparator = Cfg.ValueSeparator;
			CultInfo.NumberFormat.NumberDecimalSeparator = Cfg.DecimalSymbol;

			this.DateTimeSeparator = Cfg.TimeSeparator;
			this.DateTimeFormat = Cfg.DateFormat + EscapeAllCharacters(this.DateTimeSeparator) + Cfg.TimeFormat;
			this.DateTimeNewLine = Cfg.DateFormat + "\\\r\\\n" + Cfg.TimeFormat;
			this.DateTimeInteract = Teltavan.Str.StringReplGroupCharType(
				Teltavan.Str.StringReplaceCharType(this.DateTimeFormat, Teltavan.Chr.IsWhiteOrCtrlExS, ' ').Replace("\\ ", " "),
				Teltavan.Chr.IsWhiteOrCtrl, ' ');
		}

		public int Compare(string x, string y)
		{
			// Strings the culture ranks equal but that differ in code units still get an ordinal,
			// nonzero order.
			int n = string.Compare(x, y, this.CultInfo, CompareOptions.StringSort);

			if (n == 0)
			{
				n = string.CompareOrdinal(x, y);
			}

			return n;
		}

		public CultureUse Clone()
		{
			CultureUse clone = (CultureUse)this.MemberwiseClone();
			// Cloning the culture lets the copy change format settings without touching this
			// instance.
			clone.CultInfo = (CultureInfo)this.CultInfo.Clone();
			return clone;
		}

		public string FormatDateTime(DateTime dt)
		{
			return dt.ToString(this.DateTimeFormat, CultInfo);
		}

		public string NewLineDateTime(DateTime dt)
		{
			return dt.ToString(this.DateTimeNewLine, CultInfo);
		}

		public string InteractDateTime(DateTime dt)
		{
			return dt.ToString(this.DateTimeInteract, CultInfo);
		}

		public bool ParseDateTime(string str, out DateTime dt)
		{
			// The text is treated as UTC and the result has DateTimeKind.Utc.
			return DateTime.TryParseExact(str, this.DateTimeInteract, CultInfo,
				DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dt);
		}

		private static CultureInfo CreateBaseCulture(string Name, CultureInfo DefaultCulture)
		{
			if (Name == "-")
			{
				return (CultureInfo)CultureInfo.InvariantCulture.Clone();
			}
			else if (Name == ".")
			{
				return (CultureInfo)DefaultCulture.Clone();
			}
			else
			{
				// Passing false ignores the user's regional overrides; an unknown name makes this
				// constructor throw.
				return new CultureInfo(Name, false);
			}
		}

		private void CreateCalendar(CultureCfg Cfg)
		{
			Calendar[] calendarArray = this.CultInfo.OptionalCalendars;
			int calendarCount = calendarArray.Length;
			int calix = 0;

			// Keeps the last optional calendar whose type equals Cfg.Calendar; if none matches,
			// index 0 is used and Cfg.Calendar is overwritten with its type.
			for (int i = 0; i < calendarCount; i++)
			{
				Teltavan.Time.CalOpt.CalTypes calType;

				if (Teltavan.Time.CalOpt.GetCalendarEnum(calendarArray[i], out calType))
				{
					if (Cfg.Calendar == calType)
					{
						calix = i;
					}
				}
			}

			if (!Teltavan.Time.CalOpt.GetCalendarEnum(calendarArray[calix], out Cfg.Calendar))
			{
				throw new InternalException();
			}
			CultInfo.DateTimeFormat.Calendar = calendarArray[calix];
		}

		private static string EscapeAllCharacters(string Str)
		{
			// For example, "ab" becomes \a\b; an empty string yields an empty string.
			int len = Str.Length;
			StringBuilder sb = new StringBuilder(len * 2);

			for (int i = 0; i < len; i++)
			{
				sb.Append('\\');
				sb.Append(Str[i]);
			}

			return sb.ToString();
		}

	}

}
