using System;
using System.Collections;

namespace Zalvolio {
public static class DrawUtil {
	public static int GetWindowsFormSizeDefault() { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
	public static ICollection SetWindowsFormSizeSel(string Format, ref int FontSizeStd, out int Index, bool b) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
	public static int GetWindowsFormSizeSel(int Index, bool b) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
}
}
