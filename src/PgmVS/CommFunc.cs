/*
 * Classifies single UTF-16 characters as whitespace or control, as word (label) characters, or as
 * characters to escape or keep out of names. Every predicate in Chr tests one char on its own and
 * keeps no state, so they can be called in any order. Codes up to 255 (up to 160 for the label
 * tests) are judged by fixed numeric ranges, and higher codes by their UnicodeCategory. The
 * suffixes follow one pattern in the code: ExS leaves out the plain space, T the tab, N the line
 * feed and R the carriage return. The Other variants also match the format, surrogate, private-use
 * and combining-mark categories.
 */
namespace Teltavan
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;

	public static class Chr
	{
		/// <param name="c">Unicode BMP codepoint; from '\x00' to '\uFFFF'.</param>
		public static bool IsAnsiWhiteOrCtrlExS(char c)
		{
			unchecked
			{
				int x = (int)c;

				// Matches only codes 0–31 and 127; there is no 128–160 range and no category
				// lookup, so no-break space (160) and U+2028 both return false. A char widened to
				// int is never negative, so the uint cast changes no result.
				return (
					(uint)x < 32 || // control, (space)
					(uint)x == 127 // CTL2, DEL // IsNotAnsiText
				);
			}
		}

		/// <param name="c">Unicode BMP codepoint; from '\x00' to '\uFFFF'.</param>
		public static bool IsAnsiWhiteOrCtrlExST(char c)
		{
			unchecked
			{
				int x = (int)c;

				// Same set as IsAnsiWhiteOrCtrlExS minus the tab: '\t' returns false, while the
				// other codes below 32 and 127 still return true.
				return (
					x != 9 && (
						(uint)x < 32 || // control, (space)
						(uint)x == 127 // CTL2, DEL // IsNotAnsiText
				)); // ^ t
			}
		}

		/// <summary>Comctl32 whitespace and control characters.</summary>
		/// <param name="c">Unicode BMP codepoint; from '\x00' to '\uFFFF'.</param>
		public static bool IsWhiteOrCtrl(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				// The Latin-1 range is judged by number: 0–32 covers the controls and space, and
				// 127–160 covers DEL, the C1 controls and the no-break space. Codes 161–255, such
				// as U+00A1, return false without a category lookup.
				if (x <= 255)
				{
					return (
						x <= 32 || // control, (space)
						(x >= 127 && x <= 160)
					);
				}
				else
				{
					// Above 255 only the Control, LineSeparator, ParagraphSeparator and
					// SpaceSeparator categories match, so U+2028 and U+3000 return true.
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator
					);
				}
			}
		}

		/// <summary>Comctl32 whitespace and control characters.</summary>
		/// <param name="c">Unicode BMP codepoint; from '\x00' to '\uFFFF'.</param>
		public static bool IsWhiteOrCtrlExS(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					// Identical to IsWhiteOrCtrl except that the bound is x < 32, so the plain
					// space (32) returns false while 160 and the Unicode space separators still
					// return true.
					return (
						x < 32 || // control, (space)
						(x >= 127 && x <= 160)
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator
					);
				}
			}
		}

		/// <summary>Comctl32 whitespace and control characters, not including tab.</summary>
		/// <param name="c">Unicode BMP codepoint; from '\x00' to '\uFFFF'.</param>
		public static bool IsWhiteOrCtrlExST(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					// The tab is removed only in this branch, which is enough because 9 never
					// reaches the category branch; both '\t' and ' ' return false here.
					return (
						x != 9 && (
						x < 32 || // control, (space)
						(x >= 127 && x <= 160)
					)); // ^ t
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator
					);
				}
			}
		}

		/// <summary>
		/// Uses the same low-range rule as IsWhiteOrCtrl, but above 255 it also matches Format,
		/// Surrogate, PrivateUse and the three mark categories. A combining accent such as U+0301
		/// and each half of a surrogate pair return true. The soft hyphen U+00AD returns false,
		/// because codes up to 255 skip the category lookup.
		/// </summary>
		public static bool IsWhiteOrOther(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x <= 32 || // control, (space)
						(x >= 127 && x <= 160)
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		/// <summary>
		/// Same as IsWhiteOrOther but with x &lt; 32, so the plain space returns false.
		/// </summary>
		public static bool IsWhiteOrOtherExS(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x < 32 || // control, (space)
						(x >= 127 && x <= 160)
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		/// <summary>
		/// Same as IsWhiteOrOther but the line feed (10) returns false; carriage return (13) and
		/// space still return true.
		/// </summary>
		public static bool IsWhiteOrOtherExN(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x != 10 && ( // \n
						x <= 32 || // control, (space)
						(x >= 127 && x <= 160)
					)); // ^ n
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		/// <summary>
		/// Leaves out both space and line feed: '\n' gives false, '\r' gives true, and U+0085 gives
		/// true because it lies in 127–160.
		/// </summary>
		public static bool IsWhiteOrOtherExSN(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x != 10 && ( // \n
						x < 32 || // control, (space)
						(x >= 127 && x <= 160)
					)); // ^ n
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		/// <summary>
		/// Leaves out space, tab and line feed, so '\r' and the other C0 codes still match.
		/// </summary>
		public static bool IsWhiteOrOtherExSTN(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x != 9 && // \t
						x != 10 && ( // \n
						x < 32 || // control, (space)
						(x >= 127 && x <= 160)
					)); // ^ nt
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		/// <summary>
		/// Leaves out space, tab, line feed and carriage return, so only the other 29 codes below
		/// 32 plus 127–160 match in the low range.
		/// </summary>
		public static bool IsWhiteOrOtherExSTNR(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x != 9 && // \t
						x != 10 && // \n
						x != 13 && ( // \r
						x < 32 || // control, (space)
						(x >= 127 && x <= 160)
					)); // ^ ntr
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		/// <summary>
		/// Only '0' to '9'; digits of other scripts such as U+0660 return false here.
		/// </summary>
		public static bool IsAsciiDigit(char c)
		{
			return (c >= '0' && c <= '9');
		}

		public static bool IsNotAsciiDigit(char c)
		{
			return (c < '0' || c > '9');
		}

		/// <summary>
		/// ASCII word characters: digits, upper and lower case letters and the underscore (95).
		/// </summary>
		public static bool IsAsciiLabel(char c)
		{
			return ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || c == (char)95 || (c >= 'a' && c <= 'z'));
		}

		/// <summary>
		/// Exact negation of IsAsciiLabel, so every char above 'z' returns true.
		/// </summary>
		public static bool IsNotAsciiLabel(char c)
		{
			return ((c < '0' || c > '9') && (c < 'A' || c > 'Z') && c != (char)95 && (c < 'a' || c > 'z'));
		}

		public static bool IsUnicodeLabel(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				// The numeric test stops at 160, so Latin-1 letters from 161 up (for example
				// U+00E9, a LowercaseLetter) are classified by category and count as label
				// characters, while 127–160 are rejected.
				if (x <= 160)
				{
					return (
						(x >= '0' && x <= '9') || (x >= 'A' && x <= 'Z') || x == 95 || (x >= 'a' && x <= 'z')
					);
				}
				else // if (x > 160)
				{
					// Letters of every case, modifier letters, decimal digits and connector
					// punctuation match; combining marks do not, so U+0301 after a letter returns
					// false.
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.LowercaseLetter ||
						cat == UnicodeCategory.UppercaseLetter ||
						cat == UnicodeCategory.TitlecaseLetter ||
						cat == UnicodeCategory.OtherLetter ||
						cat == UnicodeCategory.DecimalDigitNumber ||
						cat == UnicodeCategory.ConnectorPunctuation ||
						cat == UnicodeCategory.ModifierLetter
					);

					// http://msdn.microsoft.com/en-us/library/system.globalization.unicodecategory.aspx
					// Category                Value   Includes
					// LowercaseLetter          Ll     Lowercase letter
					// UppercaseLetter          Lu     Uppercase letter
					// TitlecaseLetter          Lt     Titlecase letter
					// ModifierLetter           Lm     Modifier letter
					// OtherLetter              Lo     Other letter
					// DecimalDigitNumber       Nd     Decimal digit
					// ConnectorPunctuation     Pc     Connector punctuation
				}
			}
		}

		/// <summary>
		/// Returns the exact negation of IsUnicodeLabel for every char.
		/// </summary>
		public static bool IsNotUnicodeLabel(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 160)
				{
					return (
						(x < '0' || x > '9') &&
						(x < 'A' || x > 'Z') &&
						x != 95 &&
						(x < 'a' || x > 'z')
					);
				}
				else // if (x > 160)
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat != UnicodeCategory.LowercaseLetter &&
						cat != UnicodeCategory.UppercaseLetter &&
						cat != UnicodeCategory.TitlecaseLetter &&
						cat != UnicodeCategory.OtherLetter &&
						cat != UnicodeCategory.DecimalDigitNumber &&
						cat != UnicodeCategory.ConnectorPunctuation &&
						cat != UnicodeCategory.ModifierLetter
					);
				}
			}
		}

		public static bool IsNotUnicodeLabelExS(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 160)
				{
					// Same as IsNotUnicodeLabel except that the space (32) also returns false,
					// grouping it with the label characters.
					return (
						x != 32 && // return false for space
						(x < '0' || x > '9') &&
						(x < 'A' || x > 'Z') &&
						x != 95 &&
						(x < 'a' || x > 'z')
					);
				}
				else // if (x > 160)
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat != UnicodeCategory.LowercaseLetter &&
						cat != UnicodeCategory.UppercaseLetter &&
						cat != UnicodeCategory.TitlecaseLetter &&
						cat != UnicodeCategory.OtherLetter &&
						cat != UnicodeCategory.DecimalDigitNumber &&
						cat != UnicodeCategory.ConnectorPunctuation &&
						cat != UnicodeCategory.ModifierLetter
					);
				}
			}
		}

		public static bool IsUnicodeLabelNotAsciiDigit(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 160)
				{
					// ASCII digits are dropped only in this branch; above 160 DecimalDigitNumber
					// still matches, so U+0660 returns true while '5' returns false.
					return ((x >= 'A' && x <= 'Z') || x == 95 || (x >= 'a' && x <= 'z'));
				}
				else // if (x > 160)
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.LowercaseLetter ||
						cat == UnicodeCategory.UppercaseLetter ||
						cat == UnicodeCategory.TitlecaseLetter ||
						cat == UnicodeCategory.OtherLetter ||
						cat == UnicodeCategory.DecimalDigitNumber ||
						cat == UnicodeCategory.ConnectorPunctuation ||
						cat == UnicodeCategory.ModifierLetter
					);
				}
			}
		}

		public static bool IsAltNewLineChr(char c)
		{
			unchecked
			{
				// Each range test subtracts the lower bound as uint, so codes below the bound wrap
				// to huge values and fail. '\r' gives 13 − 12 = 1 ≤ 1, which is true; '\n' gives
				// 10 − 12, which wraps to 4294967294, so it is false. The range is therefore only
				// '\f', '\r', U+2028 and U+2029. unchecked keeps the wrap from throwing in a
				// checked build.
				return ((uint)c - (uint)'\f' <= (uint)('\r' - '\f') || (uint)c - (uint)('\u2028') <= (uint)('\u2029' - '\u2028'));
			}
		}

		/// <summary>
		/// Matches the IsWhiteOrCtrl set plus the double quote and the caret; above 255 it is
		/// exactly IsWhiteOrCtrl.
		/// </summary>
		public static bool IsEscapeCaret(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x <= 32 || // control, (space)
						(x >= 127 && x <= 160) ||
						c == '"' ||
						c == '^'
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator
					);
				}
			}
		}

		/// <summary>
		/// Same as IsEscapeCaret but the plain space returns false.
		/// </summary>
		public static bool IsEscapeCaretExS(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x < 32 || // control, (space)
						(x >= 127 && x <= 160) ||
						c == '"' ||
						c == '^'
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator
					);
				}
			}
		}

		/// <summary>
		/// Same as IsEscapeCaretExS with '#' in place of '^'.
		/// </summary>
		public static bool IsEscapeNumberSignExS(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					return (
						x < 32 || // control, (space)
						(x >= 127 && x <= 160) ||
						c == '"' ||
						c == '#'
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator
					);
				}
			}
		}

		public static bool IsEscapeNumberSignName(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					// Matches space and controls, the two slashes, '#', ':', ',', '.', '*', '?'
					// and the characters " < > |. Above 255 it uses the wider Other category set.
					return (
						x <= 32 || // control, (space)
						(x >= 127 && x <= 160) ||
						(c == '/' || c == '\\' || c == '#') ||
						(c == ':' || c == ',') ||
						(c == '.' || c == '*' || c == '?') ||
						(c == '"' || c == '<' || c == '>' || c == '|')
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		public static bool IsIllegalFileName(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					// Space and '.' pass, but controls, 127–160 and the nine characters \ / : " <
					// > | * ? are matched.
					return (
						x < 32 || // control, (space)
						(x >= 127 && x <= 160) ||
						(c == '\\' || c == '/' || c == ':' || c == '"') ||
						(c == '<' || c == '>' || c == '|') ||
						(c == '*' || c == '?')
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		public static bool IsIllegalFileNameOrComma(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					// The IsIllegalFileName set plus the comma.
					return (
						x < 32 || // control, (space)
						(x >= 127 && x <= 160) ||
						(c == '\\' || c == '/' || c == ':' || c == '"') ||
						(c == '<' || c == '>' || c == '|') ||
						(c == '*' || c == '?') ||
						c == ','
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		public static bool IsIllegalFileNameOrSpecials(char c)
		{
			unchecked
			{
				uint x = (uint)c;

				if (x <= 255)
				{
					// The IsIllegalFileName set plus the six characters ! $ , ; ^ ~.
					return (
						x < 32 || // control, (space)
						(x >= 127 && x <= 160) ||
						(c == '\\' || c == '/' || c == ':' || c == '"') ||
						(c == '<' || c == '>' || c == '|') ||
						(c == '*' || c == '?') ||
						(c == '!' || c == '$' || c == ',' || c == ';' || c == '^' || c == '~')
					);
				}
				else
				{
					UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);

					return (
						cat == UnicodeCategory.Control ||
						cat == UnicodeCategory.Format ||
						cat == UnicodeCategory.Surrogate ||
						cat == UnicodeCategory.PrivateUse ||
						cat == UnicodeCategory.LineSeparator ||
						cat == UnicodeCategory.ParagraphSeparator ||
						cat == UnicodeCategory.SpaceSeparator ||
						cat == UnicodeCategory.EnclosingMark ||
						cat == UnicodeCategory.NonSpacingMark ||
						cat == UnicodeCategory.SpacingCombiningMark
					);
				}
			}
		}

		/// <summary>
		/// Every predicate in Chr has this signature, so any of them can be passed as a method
		/// group where this delegate is expected.
		/// </summary>
		public delegate bool IsCharTypeDelegate(char c);
	}
}
