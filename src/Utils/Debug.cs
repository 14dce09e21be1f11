/*
 * Mirrors Always.Assert, but Conditional("DEBUG") makes the compiler drop each call, including
 * evaluation of its arguments, from builds without the DEBUG symbol.
 */
using System.Diagnostics;

namespace Teltavan
{
	public static class Debug
	{
		[Conditional("DEBUG")]
		public static void Assert(bool MustBeTrue)
		{
			if (!MustBeTrue)
				throw new InternalException();
		}

		[Conditional("DEBUG")]
		public static void Assert(bool MustBeTrue, string message)
		{
			if (!MustBeTrue)
				throw new InternalException(message);
		}
	}

}	// Teltavan
