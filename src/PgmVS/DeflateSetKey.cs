namespace Teltavan
{
	using System;

	public partial class DeflateResource
	{
		private void SetKeyValue(string Name, string Value) { throw new NotImplementedException("Build, README, .ci/run, and a working start to the main window (do this first)"); }
	}
}
