/*
 * Exception for errors caused by input, reported through its message; SockExt raises it for failed
 * lookups and bad NTP replies.
 */
using System;

namespace Teltavan
{
	public class UserException : Exception
	{
		public UserException()
			: base("User input error.")
		{
		}
	    
		public UserException(string message)
			: base(message)
		{
		}

		public UserException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

}	// Teltavan
