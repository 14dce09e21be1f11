/*
 * IOException that carries the HRESULT given by its creator; GetHResult reads it back through the
 * inherited HResult property.
 */
using System.IO;

namespace Teltavan
{
	public class Win32ErrorException : IOException
	{
		public Win32ErrorException(string message, int hresult)
			: base(message, hresult)
		{
		}
		
		public int GetHResult()
		{
			return HResult;
		}
	}

}	// Teltavan
