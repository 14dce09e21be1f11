/*
 * Shared form helpers: caret escaping of text, appending lines to a log text box with trimming,
 * and two list item types bound to ListControls. Escaping and unescaping go through Str with '^'
 * as the escape character, and the softspace flag picks which character test decides what gets
 * escaped. Both DataSource types compare and equate by Name alone, so AddReplace and AddMissing
 * treat items with the same name as duplicates whatever their values.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using Teltavan;

namespace Zalvolio {
////////////////////////////////////////////////////////////////////////////////
public
static class FormUtil {
	//--------------------------------------------------------------------------
	//空白も制御文字として扱う
	public static bool IsEscapeText(char c) {
		// Up to 0xFF, printable characters (0x21–0x7E and 0xA1–0xFF) are escaped only if they are
		// '^'. Everything else in that range is escaped: control codes, the space 0x20, 0x7F, C1
		// codes and 0xA0. Above 0xFF, the Unicode category decides.
		uint code = c;
		if (code <= 0xff) {	//ASCII+C1
			if (code > 0x20 && (code < 0x7f || code > 0xa0)) {
				return (c == '^');
			}
			return true;
		}
		//制御文字、行区切り文字、段落区切り文字、空白区切り文字
		switch (CharUnicodeInfo.GetUnicodeCategory(c)) {
		case UnicodeCategory.Control:
		case UnicodeCategory.LineSeparator:
		case UnicodeCategory.ParagraphSeparator:
		case UnicodeCategory.SpaceSeparator:
			return true;
		}
		return false;
	}
	//--------------------------------------------------------------------------
	//半角空白を文字として扱う
	public static bool IsEscapeTextExS(char c) {
		uint code = c;
		if (code <= 0xff) {	//ASCII+C1
			// The only difference from IsEscapeText is the lower bound of 0x20, so an ASCII space
			// stays literal while other spaces are still escaped.
			if (code >= 0x20 && (code < 0x7f || code > 0xa0)) {
				return (c == '^');
			}
			return true;
		}
		//制御文字、行区切り文字、段落区切り文字、空白区切り文字
		switch (CharUnicodeInfo.GetUnicodeCategory(c)) {
		case UnicodeCategory.Control:
		case UnicodeCategory.LineSeparator:
		case UnicodeCategory.ParagraphSeparator:
		case UnicodeCategory.SpaceSeparator:
			return true;
		}
		return false;
	}
	//--------------------------------------------------------------------------
	public static string TextEscape(string str, bool softspace) {
		// With softspace true, ASCII spaces are escaped as well; with false, they are kept as
		// typed.
		if (softspace) {
			return Str.StringEscape(str, IsEscapeText, '^', true);
		} else {
			return Str.StringEscape(str, IsEscapeTextExS, '^', true);
		}
	}
	//--------------------------------------------------------------------------
	public static string TextUnescape(string str) {
		return Str.StringUnescape(str, '^', true);
	}
	//--------------------------------------------------------------------------
	//ログ追加用
	public static void TextBoxAppendLine(TextBox tbx, string str) {
		if (str == null) {
			return;
		}
		// An empty box gets str with no leading line break; otherwise CRLF separates the new line
		// from the text already there.
		int TextLength = tbx.TextLength;
		if (TextLength <= 0) {	//== 0
			tbx.AppendText(str);
			return;
		}
		if (TextLength < 65536) {
			tbx.AppendText("\r\n" + str);
			return;
		}
		//65536=2^16文字を越した場合は
		//手動で切り詰め直し
		string s = tbx.Text.Substring(TextLength / 5);
		int idx = s.IndexOf('\n');
		if (idx >= 0) {
			s = s.Substring(idx + 1);
		}
		tbx.Clear();
		tbx.AppendText(s + "\r\n" + str);
	}
	//--------------------------------------------------------------------------
	public class DataSourceString : IEquatable<DataSourceString>,
														IComparable<DataSourceString> {
		/// <summary>
		/// Name is both the display text and the value through CtrlName and CtrlValue, which
		/// CtrlInitDataSource binds by these exact property names.
		/// </summary>
		public string Name;
		public string CtrlName {
			get { return Name; }
		}
		public string CtrlValue {
			get { return Name; }
		}
		public override string ToString() { return Name; }

		public DataSourceString(string Name) {
			this.Name = Name;
		}

		/// <summary>
		/// List.IndexOf uses this method, so two items with the same Name count as the same item.
		/// </summary>
		public bool Equals(DataSourceString Other) {
			if (Other == null) {
				return false;
			}
			return (Name == Other.Name);
		}
		/// <summary>
		/// Ordinal comparison; any instance sorts after null.
		/// </summary>
		public int CompareTo(DataSourceString Other) {
			if (Other == null) {
				return 1;
			}
			return string.CompareOrdinal(Name, Other.Name);
		}
		//----------------------------------------------------------------------
		//同名の項目を重複させないこと
		public static void CtrlInitDataSource(ListControl Ctrl,
													List<DataSourceString> DataSourceList) {
			// The control is unbound first so that both member names are set before the list is
			// bound again.
			Ctrl.DataSource = null;
			Ctrl.ValueMember = "CtrlValue";
			Ctrl.DisplayMember = "CtrlName";
			Ctrl.DataSource = DataSourceList;
		}
		//同値の前項目の削除を優先
		public static void AddReplace(List<DataSourceString> DataSourceList,
																DataSourceString Item) {
			// Only the first item with the same name is removed, and the new item goes at the end,
			// so a re-added name moves last.
			int pos = DataSourceList.IndexOf(Item);
			if (pos >= 0) {
				DataSourceList.RemoveAt(pos);
			}
			DataSourceList.Add(Item);
		}
		public static bool AddMissing(List<DataSourceString> DataSourceList,
																DataSourceString Item) {
			// Returns false and adds nothing if an item with the same name is already present.
			if (DataSourceList.IndexOf(Item) >= 0) {
				return false;
			}
			DataSourceList.Add(Item);
			return true;
		}
		//----------------------------------------------------------------------
		public static void AddList(List<DataSourceString> DataSourceList,
															string[] StringList) {
			// Adds every string in order without checking for duplicates.
			int sncLs = StringList.Length;
			for (int i = 0;i < sncLs;++i) {
				DataSourceList.Add(new DataSourceString(StringList[i]));
			}
		}
		public static bool EqualList(List<DataSourceString> DataSourceList,
															string[] StringList) {
			// True only when the counts match and every name matches in the same order.
			int sncLs = StringList.Length;
			if (sncLs != DataSourceList.Count) {
				return false;
			}
			for (int i = 0;i < sncLs;++i) {
				if (StringList[i] != DataSourceList[i].Name) {
					return false;
				}
			}
			return true;
		}
		//----------------------------------------------------------------------
		public static void AddReplaceStandardTextEscapes(
													List<DataSourceString> DataSourceList) {
			// Each sequence is added, or moved to the end if already present, leaving these five
			// last in this order.
			AddReplace(DataSourceList, new DataSourceString("^t"));
			AddReplace(DataSourceList, new DataSourceString("^s"));
			AddReplace(DataSourceList, new DataSourceString("^h"));
			AddReplace(DataSourceList, new DataSourceString("^n"));
			AddReplace(DataSourceList, new DataSourceString("^^"));
		}
	}
	//--------------------------------------------------------------------------
	public class DataSource<T> : IEquatable<DataSource<T>>,
													IComparable<DataSource<T>> {
		/// <summary>
		/// Value is what the control binds as its value, and Name is what it displays; Value plays
		/// no part in equality or ordering.
		/// </summary>
		public string Name;
		public T Value;

		public string CtrlName {
			get { return Name; }
		}
		public T CtrlValue {
			get { return Value; }
		}
		public override string ToString() { return Name; }

		public DataSource(string Name, T Value) {
			this.Name = Name;
			this.Value = Value;
		}
		public bool Equals(DataSource<T> Other) {
			if (Other == null) {
				return false;
			}
			return (Name == Other.Name);
		}
		public int CompareTo(DataSource<T> Other) {
			if (Other == null) {
				return 1;
			}
			return string.CompareOrdinal(Name, Other.Name);
		}
		public static void CtrlInitDataSource(ListControl Ctrl,
														List<DataSource<T>> DataSourceList) {
			Ctrl.DataSource = null;
			Ctrl.ValueMember = "CtrlValue";
			Ctrl.DisplayMember = "CtrlName";
			Ctrl.DataSource = DataSourceList;
		}
		public static void AddReplace(List<DataSource<T>> DataSourceList,
																	DataSource<T> Item) {
			// Same replacement rule as the string version: the first same-name item is removed and
			// the new one is appended.
			int pos = DataSourceList.IndexOf(Item);
			if (pos >= 0) {
				DataSourceList.RemoveAt(pos);
			}
			DataSourceList.Add(Item);
		}
		public static bool AddMissing(List<DataSource<T>> DataSourceList,
																	DataSource<T> Item) {
			if (DataSourceList.IndexOf(Item) >= 0) {
				return false;
			}
			DataSourceList.Add(Item);
			return true;
		}
	}
}
////////////////////////////////////////////////////////////////////////////////
}
