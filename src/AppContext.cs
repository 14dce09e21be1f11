using System;
using System.Windows.Forms;
using Teltavan;

namespace JALRILOR
{
class AppContext : ApplicationContext
{
private Form ActiveForm;

//--------------------------------------------------------------------------------
// Main window creation
//--------------------------------------------------------------------------------

public AppContext()
{
// Main form direct termination
// Possible later use of Restart, ZoomOut/In and other special actions
Program.ZoomRestart = false;		

// Initialize and show first Form
ActiveForm = new StartMain();
ActiveForm.Disposed += new EventHandler(OnFormDisposed);
ActiveForm.Show();
}

//--------------------------------------------------------------------------------
// On form disposed event handler
//--------------------------------------------------------------------------------

private void OnFormDisposed(object sender, EventArgs e)
{
ActiveForm = null;

// Restart Application instead of hibernating
switch (Program.MainForm)
	{
	case MainForms.Start:
		ActiveForm = new StartMain();
		break;
	case MainForms.Comm:
		ActiveForm = new Communicate();
		break;
	case MainForms.End:
		AppExit(); return;
	case MainForms.Exit:
		this.ExitThread(); return;
	default:
		throw new InternalException();
	}

ActiveForm.Disposed += new EventHandler(OnFormDisposed);
ActiveForm.Show();
}

//--------------------------------------------------------------------------------

private void AppExit()
{
Global.ConfigSave();
this.ExitThread();
}

}	// End of class AppContext
}	// End of namespace
