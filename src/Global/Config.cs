/*
 * Holds the program's settings as public fields with their starting values, plus nested classes
 * for window states and list view column widths. After loading, Defaults replaces a zero form size
 * and an undefined encoding. Verify checks the value of one key, given by name. RemovedConfig
 * keeps the fields of keys that are no longer written.
 */
using System;
using System.Drawing;
using Teltavan;
using Teltavan.Structs;
using Zalvolio;

namespace JALRILOR
{
//--------------------------------------------------------------------------------
// Configuration: each field is a key of JALRILOR.cfg (Teltavan.File.Cfg)
//--------------------------------------------------------------------------------

[Serializable]
public class Config
{
[Serializable]
public class FormStates
	{
	public FormStateFix StartMain = new FormStateFix { Location = new Point(int.MinValue, int.MinValue) };
	public FormStateFix Communicate = new FormStateFix { Location = new Point(int.MinValue, int.MinValue) };
	}

[Serializable]
public class ListViewWidths
	{
	public int[] Communicate = new int[2];
	}

public string Version = "";
public int WindowsFormSize;
public string ErrFile = "";
public string LogFile = "";
public string OutputFile = "";
public string SerialPort = "COM1";
public bool UseAlternativeSerialComm;
public int BaudRate = 9600;
public float TimeAdjust;
public Format.EncodeEnum Encode = Format.EncodeEnum.UTF8;
public bool TitleRow = true;
public bool IncludeUnits = true;
public bool InformationHeader = true;
public CultureCfg OutputCulture = new CultureCfg();
public FormStates FormState = new FormStates();
public ListViewWidths ListViewWidth = new ListViewWidths();

//--------------------------------------------------------------------------------

public void Defaults()
{
// Zero is the field's value when no key set it, and it becomes the DrawUtil default size.
if (WindowsFormSize == 0) WindowsFormSize = DrawUtil.GetWindowsFormSizeDefault();
// A number read into the enum that names no member is reset to UTF8.
if (!Enum.IsDefined(typeof(Format.EncodeEnum), Encode)) Encode = Format.EncodeEnum.UTF8;
}

//--------------------------------------------------------------------------------

public bool Verify(string CfgKey)
{
switch (CfgKey)
	{
	case "WindowsFormSize":	return Format.VerifyMinMax(WindowsFormSize, 6, 48);
	// Valid rates are 150 times a power of two: 9600 / 150 = 64 and 64 & 63 = 0, so 9600 passes;
	// 14400 / 150 = 96 and 96 & 95 = 64, so 14400 fails.
	case "BaudRate":	return Format.VerifyMinMax(BaudRate, 150, 38400) && (BaudRate % 150 == 0) && ((BaudRate / 150) & (BaudRate / 150 - 1)) == 0;
	case "TimeAdjust":	return Format.VerifyMinMax(TimeAdjust, -24f, 24f);
	case "OutputCulture.Name":
		// Empty, "-" and "." are accepted without building a culture; CultureEdit offers "-" and
		// "." as invariant and user default.
		if (string.IsNullOrEmpty(OutputCulture.Name) || OutputCulture.Name == "-" || OutputCulture.Name == ".") return true;
		// An unknown name makes the constructor throw CultureNotFoundException, which is an
		// ArgumentException, so the key fails.
		try { new System.Globalization.CultureInfo(OutputCulture.Name, false); } catch (ArgumentException) { return false; }
		return true;
	}
// Keys without a case here are not checked.
return true;
}

}	// End of class Config

//--------------------------------------------------------------------------------
// Keys of older versions, still read from old configuration files
//--------------------------------------------------------------------------------

[Serializable]
public class RemovedConfig
{
public string Culture;
public Teltavan.Time.CalOpt.CalTypes Calendar;
public string DateFormat;
public string TimeSeparator;
public string ValueSeparator;
public string DecimalSymbol;
}	// End of class RemovedConfig
}	// End of namespace
