/*
 * Exception for broken program invariants, thrown by the Assert helpers and by MemBuf. The
 * parameterless and message constructors prefix a fixed "Internal program error" text, while the
 * constructor with an inner exception passes its message through unchanged.
 */
using System;
using System.Diagnostics;

namespace Teltavan
{
	public class InternalException : Exception
	{
		public InternalException()
			: base("Internal program error.")
		{
		}
	    
		public InternalException(string message)
			: base(String.Format("Internal program error: {0}", message))
		{
		}

		public InternalException(string message, Exception inner)
			: base(message, inner)
		{
		}
		
		/// <summary>
		/// Same check as Debug.Assert; calls vanish from builds without DEBUG.
		/// </summary>
		[Conditional("DEBUG")]
		public static void DebugAssert(bool MustBeTrue)
		{
			if (!MustBeTrue)
				throw new InternalException();
		}

		[Conditional("DEBUG")]
		public static void DebugAssert(bool MustBeTrue, string message)
		{
			if (!MustBeTrue)
				throw new InternalException(message);
		}
	}

}	// Teltavan
