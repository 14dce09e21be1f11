using System;
using System.Collections;
using System.Globalization;

namespace Zalvolio {
public static class DrawUtil {
	//Tahoma pixel sizes of the zoom steps, largest first (the up button zooms in)
	private static readonly int[] Sizes = { 24, 20, 18, 16, 14, 13, 12, 11, 10, 9 };

	public static int GetWindowsFormSizeDefault() {
		return 12;
	}
	//Zoom texts (Format gets the percent of the default size); FontSizeStd is set to the nearest step
	public static ICollection SetWindowsFormSizeSel(string Format, ref int FontSizeStd, out int Index, bool b) {
		string[] Items = new string[Sizes.Length];
		Index = 0;
		for (int i = 0;i < Sizes.Length;++i) {
			Items[i] = string.Format(CultureInfo.InvariantCulture, Format, Sizes[i] * 100.0 / GetWindowsFormSizeDefault());
			if (Math.Abs(Sizes[i] - FontSizeStd) < Math.Abs(Sizes[Index] - FontSizeStd)) Index = i;
		}
		FontSizeStd = Sizes[Index];
		return Items;
	}
	public static int GetWindowsFormSizeSel(int Index, bool b) {
		return Sizes[Index];
	}
}
}
