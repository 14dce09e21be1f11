/*
 * Connects one CultureCfg to the combo boxes that edit it. Each CtrlInit method fills a box and
 * selects the current value. Each CtrlChanged method writes the box's value back and returns
 * whether it differed. Changing the culture or the calendar clears the settings derived from it
 * and calls Update, which rebuilds CultInfo and Def from the new choice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Teltavan;
using Teltavan.Time;
using static Zalvolio.FormUtil;

namespace JALRILOR {
    /// <summary>
    /// Edits a CultureCfg in place through the culture combo boxes of the main window
    /// </summary>
    public class CultureEdit {
        public CultureInfo CultInfo;
        private CultureCfg Cfg;
        private CultureCfg Def;     // the values of the culture and calendar alone

        public CultureEdit(CultureCfg Cfg) {
            this.Cfg = Cfg;
            Update();
        }

        // CultureUse fills the empty values of Cfg from its culture
        private void Update() {
            // CultInfo supplies the date samples and the optional calendars for the other boxes.
            CultInfo = new CultureUse(Cfg, Global.DefaultCulture).CultInfo;
            // Def gets only the name and calendar, so CultureUse fills every other value from the
            // culture; these are offered as suggestions even after the user has changed Cfg.
            Def = new CultureCfg { Name = Cfg.Name, Calendar = Cfg.Calendar };
            new CultureUse(Def, Global.DefaultCulture);
        }

        private static bool Set<T>(ref T Field, T Value) {
            // object.Equals also treats two nulls as equal.
            if (Equals(Field, Value)) return false;
            Field = Value;
            return true;
        }

        // Fills a drop down list and selects Value, added as Name if missing
        private static void Init<T>(ComboBox cbx, List<DataSource<T>> List, T Value, string Name) {
            // A value absent from the list, such as a saved calendar the culture doesn't offer, is
            // appended under Name so it stays selected.
            int i = List.FindIndex(d => Equals(d.Value, Value));
            if (i < 0) {
                i = List.Count;
                List.Add(new DataSource<T>(Name, Value));
            }
            DataSource<T>.CtrlInitDataSource(cbx, List);
            cbx.SelectedIndex = i;
        }

        // Fills an editable combo box with the escaped Texts and the standard escapes, and shows Value escaped
        private static void InitText(ComboBox cbx, string Value, params string[] Texts) {
            List<DataSourceString> List = new List<DataSourceString>();
            foreach (string s in Texts)
                DataSourceString.AddMissing(List, new DataSourceString(TextEscape(s, true)));
            DataSourceString.AddReplaceStandardTextEscapes(List);
            DataSourceString.CtrlInitDataSource(cbx, List);
            // Clearing the selection first lets Text show the value even when it matches no item.
            cbx.SelectedIndex = -1;
            cbx.Text = TextEscape(Value, true);
        }

        // The culture's date or time patterns and the ISO one, shown as samples (one pattern per sample)
        private void InitFormat(ComboBox cbx, char Kind, string Iso, string Value) {
            List<DataSource<string>> List = new List<DataSource<string>>();
            // The ISO pattern follows the culture's own patterns, and each entry shows the sample
            // time formatted with its pattern.
            foreach (string f in new List<string>(CultInfo.DateTimeFormat.GetAllDateTimePatterns(Kind)) { Iso })
                DataSource<string>.AddMissing(List, new DataSource<string>(Global.DateTimeSample.ToString(f, CultInfo), f));
            // A saved pattern that isn't in the list is shown by its own sample.
            Init(cbx, List, Value, Global.DateTimeSample.ToString(Value, CultInfo));
        }

        public void CtrlInitCulture(ComboBox cbx) {
            List<DataSource<string>> List = new List<DataSource<string>>();
            foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                List.Add(new DataSource<string>(c.Name + "  " + c.EnglishName, c.Name));
            // The list is sorted before the two fixed entries are inserted, so those two stay
            // first.
            List.Sort();
            List.InsertRange(0, new[] { new DataSource<string>("Invariant", "-"),
                new DataSource<string>("User default  " + Global.DefaultCulture.Name, ".") });
            Init(cbx, List, Cfg.Name, Cfg.Name);
        }

        public bool CtrlChangedCulture(ComboBox cbx) {
            // An unchanged selection returns false and keeps the user's other values.
            if (!Set(ref Cfg.Name, (string)cbx.SelectedValue)) return false;
            // Setting these to null makes Update's CultureUse refill them from the new culture.
            Cfg.DateFormat = Cfg.TimeFormat = Cfg.ValueSeparator = Cfg.DecimalSymbol = null;
            Update();
            return true;
        }

        public void CtrlInitCalendar(ComboBox cbx) {
            List<DataSource<CalOpt.CalTypes>> List = new List<DataSource<CalOpt.CalTypes>>();
            CalOpt.CalTypes Type;
            foreach (Calendar c in CultInfo.OptionalCalendars)
                if (CalOpt.GetCalendarEnum(c, out Type))
                    List.Add(new DataSource<CalOpt.CalTypes>(CalOpt.GetCalendarName(Type), Type));
            Init(cbx, List, Cfg.Calendar, CalOpt.GetCalendarName(Cfg.Calendar));
        }

        public bool CtrlChangedCalendar(ComboBox cbx) {
            if (!Set(ref Cfg.Calendar, (CalOpt.CalTypes)cbx.SelectedValue)) return false;
            // Of the derived values, only the date format is cleared when the calendar changes.
            Cfg.DateFormat = null;
            Update();
            return true;
        }

        public void CtrlInitDateFormat(ComboBox cbx) {
            InitFormat(cbx, 'd', Global.DefDateFormat, Cfg.DateFormat);
        }

        public bool CtrlChangedDateFormat(ComboBox cbx) {
            return Set(ref Cfg.DateFormat, (string)cbx.SelectedValue);
        }

        public void CtrlInitTimeFormat(ComboBox cbx) {
            InitFormat(cbx, 'T', Global.DefTimeFormat, Cfg.TimeFormat);
        }

        public bool CtrlChangedTimeFormat(ComboBox cbx) {
            return Set(ref Cfg.TimeFormat, (string)cbx.SelectedValue);
        }

        public void CtrlInitTimeSeparator(ComboBox cbx) {
            InitText(cbx, Cfg.TimeSeparator);
        }

        public bool CtrlChangedTimeSeparator(ComboBox cbx) {
            // Text is read instead of SelectedValue because the user may type, and typed escapes
            // are turned back into characters.
            return Set(ref Cfg.TimeSeparator, TextUnescape(cbx.Text));
        }

        public void CtrlInitValueSeparator(ComboBox cbx) {
            // The culture's own separator is suggested along with comma and semicolon.
            InitText(cbx, Cfg.ValueSeparator, Def.ValueSeparator, ",", ";");
        }

        public bool CtrlChangedValueSeparator(ComboBox cbx) {
            return Set(ref Cfg.ValueSeparator, TextUnescape(cbx.Text));
        }

        public void CtrlInitDecimalSymbol(ComboBox cbx) {
            InitText(cbx, Cfg.DecimalSymbol, Def.DecimalSymbol, ".", ",");
        }

        public bool CtrlChangedDecimalSymbol(ComboBox cbx) {
            return Set(ref Cfg.DecimalSymbol, TextUnescape(cbx.Text));
        }
    }
}
