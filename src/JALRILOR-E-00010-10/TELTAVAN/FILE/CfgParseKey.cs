using System;

namespace Teltavan.File {
    public partial class Cfg {
        private partial class Parse {
            public void ParseKey(WalkClassFields.Record Rec) { throw new NotImplementedException("Configuration file: read, verify, save on exit, first run and template"); }
        }
    }
}
