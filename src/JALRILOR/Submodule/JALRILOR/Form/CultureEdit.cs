using System;
using System.Globalization;
using System.Windows.Forms;
using Teltavan;

namespace JALRILOR {
    public class CultureEdit {
        public CultureInfo CultInfo;
        public CultureEdit(CultureCfg Cfg) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public void CtrlInitCulture(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public bool CtrlChangedCulture(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public void CtrlInitCalendar(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public bool CtrlChangedCalendar(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public void CtrlInitDateFormat(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public bool CtrlChangedDateFormat(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public void CtrlInitTimeFormat(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public bool CtrlChangedTimeFormat(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public void CtrlInitTimeSeparator(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public bool CtrlChangedTimeSeparator(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public void CtrlInitValueSeparator(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public bool CtrlChangedValueSeparator(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public void CtrlInitDecimalSymbol(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public bool CtrlChangedDecimalSymbol(ComboBox cbx) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
    }
}
