using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Teltavan
{
	public static class PowerState
	{
		// Keep the system or the display awake and active during long operations
		public static void RequestBegin(Resource Resources)
		{
			// Note: The OS generally ignores the resource setting, as documented
			uint		u = (uint)Resources;
			API.SetThreadExecutionState(u);
			API.SetThreadExecutionState(u | API.ES_CONTINUOUS);
		}
		
		// Allow the system or the display to turn off if not used for a long time period
		public static void RequestEndAll(Resource Resources)
		{
			API.SetThreadExecutionState((uint)Resources);
			API.SetThreadExecutionState(API.ES_CONTINUOUS);
		}
		
		[Flags]
		public enum Resource : uint
		{
			System = API.ES_SYSTEM_REQUIRED,
			Display = API.ES_DISPLAY_REQUIRED
		}
	
		[SuppressUnmanagedCodeSecurity]
		public static class API
		{
			private const string		kernel32dll = "kernel32.dll";
			
			public const uint			ES_CONTINUOUS = 0x80000000;
			public const uint			ES_SYSTEM_REQUIRED = 0x00000001;
			public const uint			ES_DISPLAY_REQUIRED = 0x00000002;
			
			[DllImport(kernel32dll, ExactSpelling = true, SetLastError = true)]
			public static extern uint SetThreadExecutionState(uint esFlags);
		}
	}

}	// Teltavan
