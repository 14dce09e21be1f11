using System;
using Zalvolio;

namespace JALRILOR
{
// Base of the application's main windows
public class FormApp : FormEx
{
public void MsgBoxError(string UserMsg, Exception ex)
{
Program.MsgBoxError(this, UserMsg, ex);
}

}	// End of class FormApp
}	// End of namespace
