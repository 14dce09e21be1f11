using System.Drawing;
using System.IO;

namespace JALRILOR.Properties
{
}	// End of namespace

namespace JALRILOR
{
// Application resources embedded in the program file
public static class Resources
{
private static Icon m_AppMain;

// Application icon (a blank placeholder)
public static Icon AppMain
{
get
	{
	if (m_AppMain == null)
		using (Stream strm = typeof(Resources).Assembly.GetManifestResourceStream("JALRILOR.Resources.AppMain.ico"))
			m_AppMain = new Icon(strm);
	return m_AppMain;
	}
}

}	// End of class Resources
}	// End of namespace
