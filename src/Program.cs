using System;
using System.Drawing;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using Teltavan;
using Teltavan.File;
using Zalvolio;
using JALRILOR.Properties;

namespace JALRILOR
{
static class Program
{
public static MainForms MainForm;
public static bool ZoomRestart = false;

private static bool WaitCursorStatus;
public static bool IsWaitCursor { get { return WaitCursorStatus; } }

public static void WaitCursorOn()
{
if (WaitCursorStatus) return;
WaitCursorStatus = true;
Cursor.Current = Cursors.AppStarting;
}

public static void WaitCursorOff()
{
if (!WaitCursorStatus) return;
WaitCursorStatus = false;
Cursor.Current = Cursors.Default;
}

//--------------------------------------------------------------------------------
// Main entry point for the application.
//--------------------------------------------------------------------------------

[STAThread]
static void Main()
{
// Mandatory: Catch AND handle all exceptions
Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
// Mandatory for unhandled exceptions in main thread or background thread
AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
// Called after Application.Run()
Application.ApplicationExit += new EventHandler(OnApplicationExit);

// Full initialization
Global.StartUp();

// Set invariant culture during startup
System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;

// Combined windows forms and other controls rendering style
Application.EnableVisualStyles();
// For rendering with GDI+ instead of GDI
Application.SetCompatibleTextRenderingDefault(false);

try
	{
	if (Global.ConfigLoad())
		Application.Run(new AppContext());
	}
catch (Exception ex)
	{
	MsgBoxError(null, @"Startup error.", ex);
	}
}

//--------------------------------------------------------------------------------
// Called by Application.Exit()
// Called after all open windows are closed
// Not called after an uncaught exception in a window or background thread
//--------------------------------------------------------------------------------

private static void OnApplicationExit(object sender, EventArgs e)
{
Application.ApplicationExit -= OnApplicationExit;
Application.ThreadException -= OnThreadException;
AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
}

//--------------------------------------------------------------------------------
// Not called after an uncaught exception in background thread
// Only called after an uncaught exception in user interface thread (and only called after Application.Run())
//--------------------------------------------------------------------------------

private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
{
MainForm = MainForms.Exit;

try
	{
	MsgBoxError(null, "Application error.", e.Exception);
	}
finally
	{
	Application.Exit();
	}
}

//--------------------------------------------------------------------------------
// Is called directly after an uncaught exception in background thread
// Similar to Msg.UnhandledException() but only called after Application.Run()
//--------------------------------------------------------------------------------

private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
{
MsgBoxError(null, "Unhandled error.", (System.Exception)e.ExceptionObject);
}

//--------------------------------------------------------------------------------
// Language exception and error message dialog
//--------------------------------------------------------------------------------

public static void MsgBoxError(IWin32Window Owner, string UserMsg, Exception ex)
{
try
	{
	ExceptionMessage ExMsg = new ExceptionMessage(ex);

	// Error log file
	// Must be called before possible internal form closes
	try
		{
		if (Global.Cfg != null)
			{
			if (Parse.CheckPathForRootName(ref Global.CfgErrFile, false, false))
				{
				WaitCursorOn();
				string Msg = Format.LogDateTime(DateTime.UtcNow) + " UTC\r\n\r\n" + UserMsg + "\r\n";
				if (!string.IsNullOrEmpty(ExMsg.AllInfo)) Msg += "\r\n" + ExMsg.AllInfo + "\r\n";
				Ext.WriteAllText(Global.CfgErrFile, Msg, Txt.BomCode.UTF8, 0);
				}
			}
		}
	catch {}

	try
		{
		WaitCursorOff();
		}
	catch {}

	if (!string.IsNullOrEmpty(ExMsg.MsgOnly)) UserMsg += "\r\n\r\n" + ExMsg.MsgOnly;
	MsgBox(Owner, "JALRILOR - Error", "Error", UserMsg, Zalvolio.MsgBox.But.OK, Zalvolio.MsgBox.IconError, Zalvolio.MsgBox.SoundError, Zalvolio.MsgBox.But.OK);
	}
catch {}
}

//--------------------------------------------------------------------------------

public static DialogResult MsgBox(IWin32Window Owner, string Caption, string Title,
	string Message, Zalvolio.MsgBox.But Buttons, Icon BoxIcon, SystemSound PlaySound,
	Zalvolio.MsgBox.But DefaultButton)
{
using (Zalvolio.MsgBox MsgBox = new Zalvolio.MsgBox(Owner, Resources.AppMain,
		Caption, Title, Message, Buttons, BoxIcon, PlaySound, DefaultButton, null))
	{
	return MsgBox.ShowDialog(Owner);
	}
}

//--------------------------------------------------------------------------------

}	// End of class Program
}	// End of namespace
