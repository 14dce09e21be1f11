/*
 * Exception carrying the fixed message "Terminate." and no other state.
 */
using System;

namespace Teltavan
{
	public class TerminateException : Exception
	{
		public TerminateException()
			: base("Terminate.")
		{
		}
	}

}	// Teltavan
