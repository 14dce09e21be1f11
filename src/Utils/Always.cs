/*
 * Checks a condition in every build and throws InternalException when it is false; the message
 * overload gets its text wrapped as "Internal program error: ...".
 */
namespace Teltavan
{
	public static class Always
	{
		public static void Assert(bool MustBeTrue)
		{
			if (!MustBeTrue)
				throw new InternalException();
		}

		public static void Assert(bool MustBeTrue, string message)
		{
			if (!MustBeTrue)
				throw new InternalException(message);
		}
	}

}	// Teltavan
