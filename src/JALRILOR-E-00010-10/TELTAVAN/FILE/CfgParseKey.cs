/*
 * Writes the values of one configuration key into the field or collection items that a
 * WalkClassFields.Record describes. ParseKey works out how many items the key covers and how many
 * values each item takes, and checks the value count. It then calls ParseValue once per item,
 * passing the offset of that item's first value, and stores the result according to the parent's
 * kind. ParseValue converts by type and calls itself for the parts of chars, form states and flag
 * enums. Any value that can't be parsed goes to ThrowIllegal.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;
using Teltavan.Structs;

namespace Teltavan.File {
    public partial class Cfg {
        private partial class Parse {

            // The inverse of WriteKey: ValueList into the record's field, array or list items
            public void ParseKey(WalkClassFields.Record Rec) {
                Type type = Rec.Typ;
                // A bounded record covers items Index to UpperBound: Index 2 and UpperBound 4 give
                // n = 3.
                int n = (Rec.UpperBound < int.MaxValue) ? Rec.UpperBound - Rec.Index + 1 : 1;
                // Form states take several values each, so two FormStateFix items need 6 values.
                int per = (type == typeof(FormStateFix)) ? 3 : (type == typeof(FormStateSize)) ? 5 : 1;
                if (ValueList.Count != n * per) {
                    throw new UserException(string.Format(TeltavanRes.IllegalKeyCount, Key));
                }
                for (int i = 0; i < n; i++) {
                    object v = ParseValue(type, i * per);
                    if (Rec.ParentType == WalkClassFields.ParentTypes.Array) {
                        ((Array)Rec.Parent).SetValue(v, Rec.Index + i);
                    } else if (Rec.ParentType == WalkClassFields.ParentTypes.List) {
                        ((IList)Rec.Parent)[Rec.Index + i] = v;
                    } else if (Rec.Nested != null) {
                        // Nested holds the path to a field inside a struct held by Parent, and the
                        // value is set through that path.
                        Rec.Field.SetValueDirect(TypedReference.MakeTypedReference(Rec.Parent, Rec.Nested), v);
                    } else {
                        Rec.Field.SetValue(Rec.Parent, v);
                    }
                }
            }

            private object ParseValue(Type Typ, int Idx) {
                string s = ValueList[Idx];
                object v = null;
                if (Typ == typeof(string) || Typ == typeof(StringBuilder)) {
                    s = Str.StringUnescapeCaret(s);
                    // The length limit applies to the text after unescaping.
                    if (s.Length > StringMaxLengthData) { ThrowIllegal(); }
                    return (Typ == typeof(string)) ? (object)s : new StringBuilder(s);
                } else if (Typ == typeof(bool)) {
                    // Only "0" and "1" are accepted; anything else leaves v null, which throws
                    // below.
                    if (s == "0" || s == "1") { v = (s == "1"); }
                } else if (Typ == typeof(char)) {
                    // A char is stored as its numeric code and parsed as a ushort.
                    v = (char)(ushort)ParseValue(typeof(ushort), Idx);
                } else if (Typ == typeof(FormStateFix)) {
                    // Maximized, X and Y are three consecutive values starting at Idx.
                    v = new FormStateFix { Maximized = (bool)ParseValue(typeof(bool), Idx),
                        Location = new Point((int)ParseValue(typeof(int), Idx + 1), (int)ParseValue(typeof(int), Idx + 2)) };
                } else if (Typ == typeof(FormStateSize)) {
                    v = new FormStateSize { Maximized = (bool)ParseValue(typeof(bool), Idx),
                        Rectangle = new Rectangle((int)ParseValue(typeof(int), Idx + 1), (int)ParseValue(typeof(int), Idx + 2), (int)ParseValue(typeof(int), Idx + 3), (int)ParseValue(typeof(int), Idx + 4)) };
                } else if (Typ.IsEnum) {
                    // Flags enums are stored as a number so that combined bits survive; other
                    // enums must match a defined name.
                    if (Typ.IsDefined(typeof(FlagsAttribute), false)) {
                        v = Enum.ToObject(Typ, (ulong)ParseValue(typeof(ulong), Idx));
                    } else if (Enum.IsDefined(Typ, s)) {
                        v = Enum.Parse(Typ, s);
                    }
                } else {
                    // integer types (decimal or 0x hex), double and float: their TryParse
                    NumberStyles ns = (Typ == typeof(double) || Typ == typeof(float)) ? NumberStyles.Float : CheckOptHex(ref s);
                    // The last slot receives TryParse's out value.
                    object[] args = { s, ns, CultureInfo.InvariantCulture, null };
                    // Every remaining type must have a static TryParse(string, NumberStyles,
                    // IFormatProvider, out T); the invariant culture keeps '.' as the decimal
                    // point whatever the user's settings are.
                    if ((bool)Typ.GetMethod("TryParse", new Type[] { typeof(string), typeof(NumberStyles), typeof(IFormatProvider), Typ.MakeByRefType() }).Invoke(null, args)) {
                        v = args[3];
                    }
                }
                if (v == null) { ThrowIllegal(); }
                return v;
            }
        }
    }
}
