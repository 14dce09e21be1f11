/*
 * Subclass of Win32ErrorException with no added members, so callers can catch this case apart from
 * other Win32 errors.
 */
namespace Teltavan
{
	public class Win32OpenBusyException : Win32ErrorException
	{
		public Win32OpenBusyException(string message, int hresult)
			: base(message, hresult)
		{
		}
	}

}	// Teltavan
