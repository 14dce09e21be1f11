/*
 * Holds process-wide state: the application identity read from assembly attributes, the program
 * and data directories, the file paths and the loaded configuration. StartUp must run first,
 * because ConfigLoad reads ExeAsm. ConfigLoad sets CfgFile, and ConfigSave needs it. ConfigLoad
 * takes the data directory from the command line or creates one under the user's personal folder.
 * On first creation it seeds the directory with the .new template, then reads and verifies the
 * config file or falls back to defaults. ConfigSave writes the file back, passing the template
 * along when the stored version differs from AppVersion.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Teltavan;
using Teltavan.File;
using Zalvolio;
using JALRILOR.Properties;

namespace JALRILOR
{
public static class Global
{
//--------------------------------------------------------------------------------
// Version
//--------------------------------------------------------------------------------

public const string NL = "\r\n";

//--------------------------------------------------------------------------------
// Config
//--------------------------------------------------------------------------------

public const string CfgDefault = "JALRILOR.cfg";
/// <summary>
/// The template sits beside the executable. It is copied into a newly created data directory and
/// passed to Write when the versions differ.
/// </summary>
public const string CfgNewFile = CfgDefault + ".new";

#pragma warning disable 1591 // missing XML comment
public const string ErrDefault = "JALRILOR.err";
public const string LogDefault = "JALRILOR.log";
public const string OutDefault = "JALRILOR.txt";
#pragma warning restore 1591

public const string DefDateFormat = "yyyy'-'MM'-'dd";
public const string DefTimeFormat = "HH':'mm':'ss";
public static CultureInfo DefaultCulture;		//startup culture
public static Assembly    ExeAsm;
public static string      AppTitle;
public static string      AppVersion;
public static string      AppHttpLink;
public static string      CodeBaseDir;			//path dir of program file without ending "\"
public static string      DataHomeDir;			//home data path dir without ending "\"
public static Config      Cfg;
public static RemovedConfig RemovedCfg;
public static string      CfgErrFile;			//config error file
public static string      CfgLogFile;
public static string      CfgFile;				//config file

//--------------------------------------------------------------------------------
// Sample values
//--------------------------------------------------------------------------------

public static DateTime DateTimeSample;

public static void SetDateTimeSample()
{
// Integer division drops the fraction of a second. The next line adds a fixed 721 ms, so a time of
// 12:00:05.398 becomes 12:00:05.721.
long Ticks = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
Ticks = Ticks * TimeSpan.TicksPerSecond + 721L * TimeSpan.TicksPerMillisecond;
DateTimeSample = new DateTime(Ticks, DateTimeKind.Local);
}

//--------------------------------------------------------------------------------
// Global Startup
//--------------------------------------------------------------------------------

public static void StartUp()
{
// This is only a startup value; ConfigLoad replaces it with Cfg.WindowsFormSize.
FormEx.FontSizeStd = DrawUtil.GetWindowsFormSizeDefault();
DefaultCulture = Thread.CurrentThread.CurrentCulture;
ExeAsm = Assembly.GetExecutingAssembly();
AssemblyTitleAttribute Title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(ExeAsm, typeof(AssemblyTitleAttribute));
AssemblyFileVersionAttribute Version = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(ExeAsm, typeof(AssemblyFileVersionAttribute));
AssemblyCopyrightAttribute Copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(ExeAsm, typeof(AssemblyCopyrightAttribute));
AssemblyDescriptionAttribute Description = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(ExeAsm, typeof(AssemblyDescriptionAttribute));
AppVersion = Version.Version;
AppHttpLink = Description.Description;
AppTitle = Title.Title + " Version " + AppVersion + NL + Copyright.Copyright + NL + AppHttpLink;
}

//--------------------------------------------------------------------------------
// Configuration
//--------------------------------------------------------------------------------

public static bool ConfigLoad()
{
CmdLineArgs Args;
string s;

try
	{
	// Fresh objects on each call, so values from an earlier load are not kept.
	Cfg = new Config();
	RemovedCfg = new RemovedConfig();

	CodeBaseDir = ExeAsm.CodeBase;
	if (!Parse.CheckPathForRootDirName(ref CodeBaseDir, false, false, out s))
		throw new UserException("Illegal program path \"" + CodeBaseDir + "\".");
	// From here on, CodeBaseDir ends with a backslash, and file names are appended directly.
	CodeBaseDir += "\\";

	Args = new CmdLineArgs();
	// The first argument is discarded. The second becomes the data home dir, and any further
	// argument aborts the load.
	Args.GetNext();
	DataHomeDir = Args.GetNext();
	if (Args.IsMore())
		throw new UserException("Unknown command line arguments: " + Args.GetToEnd(null));

	// Data home dir

	if (!string.IsNullOrEmpty(DataHomeDir))
		{
		// Use given command line argument
		if (!Parse.CheckPathForRootDirName(ref DataHomeDir, false, false, out s))
			throw new UserException("Illegal configuration file path \"" + DataHomeDir + "\".");
		}
	else
		{
		// Use home dir of Windows user
		DataHomeDir = API.GetFolderPersonal();			//without ending "\"
		if (!Parse.CheckPathForRootName(ref DataHomeDir, true, false))
			throw new UserException("Illegal user personal path \"" + DataHomeDir + "\".");
			
		// s is reused as the config file name at 267. On the command-line branch it holds whatever
		// CheckPathForRootDirName wrote to its out parameter.
		s = CfgDefault;
		DataHomeDir += "\\Bririria";
		if (!Ext.Exist(DataHomeDir, true, false, false)) API.CreateDirectory(DataHomeDir);
		DataHomeDir += "\\JALRILOR";
		// The template is copied only when the JALRILOR directory itself is missing. An existing
		// directory without a config file falls through to the defaults at 271.
		if (!Ext.Exist(DataHomeDir, true, false, false))
			{
			string SrcFile = CodeBaseDir + CfgNewFile;
			string DstFile = DataHomeDir + "\\" + s;

			try
				{
				// Create dirs
				API.CreateDirectory(DataHomeDir);
				// Copy missing config file
				Cpy.CopyFile(SrcFile, DstFile, true);
				}
			catch (Exception ex)
				{
				// Returns directly, so the outer catch shows no second message.
				Program.MsgBoxError(null, "File copy error of \"" + SrcFile + "\" to \"" + DstFile + "\".", ex);
				return false;
				}
			}

		}

	// DataHomeDir also ends with a backslash from here on.
	DataHomeDir += "\\";

	CfgFile = DataHomeDir + s;
	CfgErrFile = DataHomeDir + ErrDefault;
	CfgLogFile = DataHomeDir + LogDefault;
	
	// No file exists yet, so defaults are used. ConfigSave creates the file later, because CfgFile
	// is already set.
	if (!Ext.Exist(CfgFile, false, true, true))
		{
		Cfg.Defaults();
		Program.MsgBoxError(null, "The configuration file \"" + CfgFile + "\" does not exists.\r\n" + "\r\n" + "Will use default settings and later create the file.", null);
		}
	else
		{
		// Config file read, verify and defaults
		try
			{
			// The reader fills both Cfg and RemovedCfg, so keys read into RemovedCfg are available
			// for the migration below.
			Cfg cfg = new Cfg(Cfg, RemovedCfg);
			cfg.Read(CfgFile);
			// An empty output culture name causes these output settings to be copied from
			// RemovedCfg, with the time format set to DefTimeFormat.
			if (string.IsNullOrEmpty(Cfg.OutputCulture.Name))
				{
				Cfg.OutputCulture.Name			= RemovedCfg.Culture;
				Cfg.OutputCulture.Calendar		= RemovedCfg.Calendar;
				Cfg.OutputCulture.DateFormat	= RemovedCfg.DateFormat;
				Cfg.OutputCulture.TimeSeparator	= RemovedCfg.TimeSeparator;
				Cfg.OutputCulture.TimeFormat	= DefTimeFormat;
				Cfg.OutputCulture.ValueSeparator	= RemovedCfg.ValueSeparator;
				Cfg.OutputCulture.DecimalSymbol	= RemovedCfg.DecimalSymbol;
				}
			Cfg.Defaults();
			// Only keys that appeared in the file are verified. The first bad key throws, and the
			// whole load fails.
			foreach (string CfgKey in cfg.GetUsedConfigKeys())
				if (!Cfg.Verify(CfgKey)) throw new UserException("Illegal value of key \"" + CfgKey + "\".");
			}
		catch (Exception ex)
			{
			Program.MsgBoxError(null, "Error reading configuration from \"" + CfgFile + "\".", ex);
			return false;
			}
		}

	FormEx.FontSizeStd = Cfg.WindowsFormSize;
	// Configured paths override the defaults set at 268–269. The output file default is stored
	// back into Cfg itself.
	if (!string.IsNullOrEmpty(Cfg.ErrFile)) CfgErrFile = Cfg.ErrFile;
	if (!string.IsNullOrEmpty(Cfg.LogFile)) CfgLogFile = Cfg.LogFile;
	if (string.IsNullOrEmpty(Cfg.OutputFile)) Cfg.OutputFile = DataHomeDir + OutDefault;
	}
catch (Exception ex)
	{
	Program.MsgBoxError(null, "Startup error.", ex);
	return false;
	}

return true;
}

//--------------------------------------------------------------------------------

public static bool ConfigSave()
{
// Nothing is saved if ConfigLoad never got as far as setting the path.
if (string.IsNullOrEmpty(CfgFile)) return false;

// When the versions match, the file is written without a template. Otherwise the version is
// stamped first and the program-dir template is passed to Write.
if (Cfg.Version == AppVersion)
	{
	try
		{
		Cfg cfg = new Cfg(Cfg, RemovedCfg);
		cfg.Write(CfgFile, null);
		}
	catch (Exception ex)
		{
		Program.MsgBoxError(null, "Error writing configuration to \"" + CfgFile + "\".", ex);
		return false;
		}
	}
else
	{
	// Update version
	Cfg.Version = AppVersion;

	string NewFile = CodeBaseDir + CfgNewFile;
	try
		{
		Cfg cfg = new Cfg(Cfg, RemovedCfg);
		cfg.Write(CfgFile, NewFile);
		}
	catch (Exception ex)
		{
		Program.MsgBoxError(null, "Error updating configuration from \"" + NewFile + "\" to \"" + CfgFile + "\".", ex);
		return false;
		}
	}

return true;
}

}	// End of class Global
}	// End of namespace
