using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Teltavan;

namespace Teltavan.File {

    public partial class Cfg {

        // /////////////////////////////////////////////////////////
        //
        // Fields and constructor
        // 
        private List<WalkClassFields.Record> Recs;

        public Cfg(object UsedConfig, object RemovedConfig) {
            Recs = new List<WalkClassFields.Record>(256);
            WalkClassFields walk = new WalkClassFields(Recs);
            walk.Start(UsedConfig.GetType(), UsedConfig, false);
            if (RemovedConfig != null) {
                walk.Start(RemovedConfig.GetType(), RemovedConfig, true);
            }
            Recs.TrimExcess();
        }

        // /////////////////////////////////////////////////////////
        //
        // Get
        // 
        public List<string> GetUsedConfigKeys() {
            int n = Recs.Count;
            List<string> used = new List<string>(n);
            for (int idx = 0; idx < n; idx++) {
                if (!(Recs[idx].Flag)) {
                    used.Add(Recs[idx].Key);
                }
            }
            used.TrimExcess();
            return used;
        }

        // /////////////////////////////////////////////////////////
        //
        // Parsing the config file
        // 
        public void Read(string CfgFile) {
            Read(CfgFile, new Ext.OpenBusyDelegate(Ext.OpenBusyDefault));
        }
    
        public void Read(string CfgFile, Ext.OpenBusyDelegate OpenBusyMethod) {
            int ii;
            Strm strm = null;
            Txt txt = null;
            Parse x = new Parse();
            int n = Recs.Count;
            try {
                strm = Ext.Open(CfgFile, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, FileOptions.SequentialScan, OpenBusyMethod);
                Ext.LimitFileSizeInt(strm.Length);
                txt = new Txt(strm);
                Txt.BomCode bom = txt.BomRead(false);
                txt.SetEncoding(Txt.BomCreateEncoding(bom, Ext.SystemANSICodePage));
                txt.StartRead();
                while ((x.Line = txt.ReadLine(new Txt.IsCharTypeDelegate(Chr.IsWhiteOrCtrl))) != null) {
                    if (x.ProcLine()) {
                        ii = Recs.BinarySearch(new WalkClassFields.Record(x.Key));
                        if (ii<0) {
                            throw new UserException(string.Format("Unknown key \"{0}\".", x.Key));
                        }
                        x.ParseKey(Recs[ii]);
                    }
                }
                strm.Close();
            } finally {
                if (txt != null) { txt.Dispose();  }
                if (strm != null) { strm.Dispose(); }
            }
        }

        public void Write(string UserCfgFile, string TemplateFile) {
            Write(UserCfgFile, TemplateFile, new Ext.OpenBusyDelegate(Ext.OpenBusyDefault));
        }

        public void Write(string UserCfgFile, string TemplateFile, Ext.OpenBusyDelegate OpenBusyMethod) {
            Strm strm = null;
            Txt txt = null;
            Parse x = new Parse();
            x.Out = new StringBuilder(16384);
            int n = Recs.Count;
            int ii;
            for (ii = 0; ii < n; ii++) { Recs[ii].Used = false; }
            try {
                if (!(string.IsNullOrEmpty(TemplateFile))) {
                    strm = Ext.Open(TemplateFile, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, FileOptions.SequentialScan, OpenBusyMethod);
                } else {
                    strm = Ext.Open(UserCfgFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, 65536, FileOptions.SequentialScan, OpenBusyMethod);
                }
                Ext.LimitFileSizeInt(strm.Length);
                txt = new Txt(strm);
                Txt.BomCode bomr = txt.BomRead(false);
                txt.SetEncoding(Txt.BomCreateEncoding(bomr, Ext.SystemANSICodePage));
                txt.StartRead();
                while ((x.Line = txt.ReadLine(new Txt.IsCharTypeDelegate(Chr.IsWhiteOrCtrl))) != null) {
                    if (x.ProcLine()) {
                        ii = Recs.BinarySearch(new WalkClassFields.Record(x.Key));
                        if (ii < 0) {
                            x.WriteBackLine();
                        } else {
                            x.WriteKey(Recs[ii]);
                            Recs[ii].Used = true;
                        }
                    } else {
                        x.WriteBackLine();
                    }
                }
                x.Comment = string.Empty;
                for (ii = 0; ii < n; ii++) {
                    if (!(Recs[ii].Used) && !(Recs[ii].Flag)) {
                        x.Key = Recs[ii].Key;
                        x.WriteKey(Recs[ii]);
                    }
                }
                string str = x.Out.ToString();
                x.Out = null;
                if (!string.IsNullOrEmpty(TemplateFile)) {
                    txt.Dispose();
                    txt = null;
                    strm.Close();
                    strm.Dispose();
                    strm = null;
                    strm = Ext.Open(UserCfgFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None, 65536, FileOptions.SequentialScan, OpenBusyMethod);
                    txt = new Txt(strm);
                }
                txt.SetEncoding(Txt.BomCreateEncoding(Txt.BomCode.UTF8, 0));
                strm.SetLength(0);
                txt.BomWrite(Txt.BomCode.UTF8);
                txt.StartWrite();
                txt.Write(str);
                txt.Dispose();
                txt = null;
                strm.Close();
                strm.Dispose();
                strm = null;
            } finally {
                if (txt != null) { txt.Dispose(); }
                if (strm != null) { strm.Dispose(); }
            }
        }

        private partial class Parse {

            public const int StringMaxLengthData = short.MaxValue; // 32767;
            public string Line;
            public string Key;
            public List<string> ValueList;
            public string Comment;
            public StringBuilder Out;

            public Parse() {
                ValueList = new List<string>(8);
            }

            public unsafe bool ProcLine() {
                Key = null;
                Comment = null;
                ValueList.Clear();
                fixed (char* buf = Line) {
                    char* end = buf + Line.Length;
                    char* ptr = buf;
                    while (Chr.IsWhiteOrCtrl(*ptr)) {
                        ptr++; if (ptr >= end) { return false; }
                    }
                    char* start = ptr;
                    while (!Chr.IsNotUnicodeLabel(*ptr) || *ptr=='.') { ptr++; }
                    int count = (int)(ptr - start);
                    if (count <= 0) {
                        return false;
                    }
                    Key = new string(start, 0, count);
                    while (Chr.IsWhiteOrCtrl(*ptr)) {
                        ptr++; if (ptr >= end) { return false; }
                    }
                    if (*ptr != '=') {
                        return false;
                    }
                    ptr++;
                    while (Chr.IsWhiteOrCtrl(*ptr)) {
                        ptr++; if (ptr >= end) { return false; }
                    }
                    do {
                        if (*ptr == '\"') {
                            ptr++;
                            start = ptr;
                            while (*ptr != '\"' && ptr < end) {
                                if (Chr.IsWhiteOrCtrl(*ptr)) { *ptr = ' '; }
                                ptr++;
                            }
                            count = (int)(ptr - start);
                            if (*ptr == '\"') {
                                ptr++;
                            }
                        } else {
                            start = ptr;
                            while (*ptr != ',' && !Chr.IsWhiteOrCtrl(*ptr)) { ptr++; }
                            count = (int)(ptr - start);
                            if (count <= 0) {
                                return false;
                            }
                        }
                        ValueList.Add(new string(start, 0, count));
                        start = ptr;
                        while (ptr < end && Chr.IsWhiteOrCtrl(*ptr)) { ptr++; }
                    } while (*(ptr++) == ',');
                    count = (int)(end - start);
                    Comment = new string(start, 0, count);
                    return true;
                }
            }

            public void ThrowIllegal() {
                throw new UserException(string.Format("Illegal value of key \"{0}\".", Key));
            }

            private System.Globalization.NumberStyles CheckOptHex(ref string Str) {
                System.Globalization.NumberStyles styles = System.Globalization.NumberStyles.AllowLeadingSign;
                if (Str.Length > 2 && Str[0]=='0') {
                    if (Str[1] == 'x' || Str[1] == 'X') {
                        Str = Str.Substring(2);
                        styles = System.Globalization.NumberStyles.AllowHexSpecifier;
                    }
                }
                return styles;
            }

            public void WriteKey(WalkClassFields.Record Rec) {
                bool array = (Rec.UpperBound < int.MaxValue) ? true : false;
                object obj = Rec.Obj;
                Type type = Rec.Typ;
                Out.Append(Key);
                Out.Append('=');
                int end;
                int idx;
                if (array) {
                    end = Rec.UpperBound;
                } else {
                    end = Rec.Index;
                }
                for (idx = Rec.Index; idx <= end; idx++) {
                    if (array) {
                        if (Rec.ParentType == WalkClassFields.ParentTypes.Array) {
                            obj = ((Array)Rec.Parent).GetValue(idx);
                        } else if (Rec.ParentType == WalkClassFields.ParentTypes.List) {
                            obj = ((System.Collections.IList)Rec.Parent)[idx];
                        } else {
                            throw new InternalException();
                        }
                        if (idx != Rec.Index) {
                            Out.Append(',');
                        }
                    }
                    if (type == typeof(bool)) {
                        Out.Append((Convert.ToBoolean(obj, System.Globalization.CultureInfo.InvariantCulture)) ? '1' : '0');
                    } else if (type == typeof(byte)) {
                        Out.Append("0x");
                        Out.Append(Convert.ToByte(obj, System.Globalization.CultureInfo.InvariantCulture).ToString("X2", System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(sbyte)) {
                        Out.Append(Convert.ToSByte(obj, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(short)) {
                        Out.Append(Convert.ToInt16(obj, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(ushort)) {
                        Out.Append("0x");
                        Out.Append(Convert.ToUInt16(obj, System.Globalization.CultureInfo.InvariantCulture).ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(int)) {
                        Out.Append(Convert.ToInt32(obj, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(uint)) {
                        Out.Append("0x");
                        Out.Append(Convert.ToUInt32(obj, System.Globalization.CultureInfo.InvariantCulture).ToString("X8", System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(long)) {
                        Out.Append(Convert.ToInt64(obj, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(ulong)) {
                        Out.Append("0x");
                        Out.Append(Convert.ToUInt64(obj, System.Globalization.CultureInfo.InvariantCulture).ToString("X16", System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(char)) {
                        Out.Append("0x");
                        Out.Append(Convert.ToUInt16(Convert.ToChar(obj, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture).ToString("X4", System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(double)) {
                        Out.Append(Convert.ToDouble(obj, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(float)) {
                        Out.Append(Convert.ToSingle(obj, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(string)) {
                        Out.Append('"');
                        if (obj != null) {
                            Out.Append(Str.StringEscapeCaret(Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture)));
                        }
                        Out.Append('"');
                    } else if (type == typeof(StringBuilder)) {
                        Out.Append('"');
                        if (obj != null) {
                            StringBuilder q = (StringBuilder)obj;
                            Out.Append(Str.StringEscapeCaret(q.ToString()));
                        }
                        Out.Append('"');
                    } else if (type == typeof(Teltavan.Structs.FormStateFix)) {
                        Teltavan.Structs.FormStateFix q = (Teltavan.Structs.FormStateFix)obj;
                        Out.Append(q.Maximized ? '1' : '0');
                        Out.Append(',');
                        Out.Append(q.Location.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Out.Append(',');
                        Out.Append(q.Location.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type == typeof(Teltavan.Structs.FormStateSize)) {
                        Teltavan.Structs.FormStateSize q = (Teltavan.Structs.FormStateSize)obj;
                        Out.Append(q.Maximized ? '1' : '0');
                        Out.Append(',');
                        Out.Append(q.Rectangle.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Out.Append(',');
                        Out.Append(q.Rectangle.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Out.Append(',');
                        Out.Append(q.Rectangle.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        Out.Append(',');
                        Out.Append(q.Rectangle.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    } else if (type.IsEnum) {
                        if (type.IsDefined(typeof(FlagsAttribute), false)) {
                            Out.Append("0x");
                            int q = Marshal.SizeOf(Enum.GetUnderlyingType(type));
                            Always.Assert(q>=1 && q<=8);
                            q *= 2;
                            Out.Append(Convert.ToUInt64(obj, System.Globalization.CultureInfo.InvariantCulture).ToString("X" + q.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture));
                        } else {
                            Out.Append(Enum.GetName(type, obj));
                        }
                    } else {
                        throw new InternalException();
                    }
                }
                Out.AppendLine(Comment);
            }

            public void WriteBackLine() {
                Out.AppendLine(Line);
            }
        }
    }
}
