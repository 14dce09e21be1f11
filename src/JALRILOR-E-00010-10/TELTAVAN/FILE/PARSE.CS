using System;
using System.Collections.Generic;

namespace Teltavan.File {
    public static partial class Parse {
        public static readonly string[] IllegalFileNames = new string[0];
        public static bool CheckPathForRootName(ref string Path, bool IsDir, bool x) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public static bool CheckPathForRootDirName(ref string Path, bool a, bool b, out string Name) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public static bool CheckAndSplitPath(string PathName, out string Path, out string Name, bool a, bool b, bool c, bool d) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public static bool CheckAndSplitName(string Name, out string Base, out string Ext) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
        public static bool CheckPathRooted(string Path) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
    }
}
